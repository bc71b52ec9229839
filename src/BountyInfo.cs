/*
 * Defines the data asset for one bounty target: poster art, text keys, timing, reward, territory,
 * henchmen, combat and movement stats, sprites and sounds.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/BountyInfo", order = 1)]
public class BountyInfo : ScriptableObject
{
    //Info
    public int id, Status;
    public Sprite Img, Poster;
    public string Name, WantedFor, Pronoun;
    [TextArea]
    public string Desc;
    public string Trait;
    /// <summary>
    /// BountyMenu rolls Days inclusively between DaysMin and DaysMax. It derives Value and Henchmen
    /// from the Default fields and writes these results into the asset at runtime.
    /// </summary>
    public int DaysMin = 3, DaysMax = 7;
    public int DefaultValue, Value, Days;
    public string InfoFound;
    public int Territory;
    public int[] PossibleTerritories;
    public int HenchmenDefault, Henchmen;
    public float HenchRoamDist;
    public bool Agro;
    [Space(20)]
    public float Will = 1, Aim = 1;
    public int GunClip = 6; public int GunDmg = 25;
    public float XPgain = 1;
    [Space(20)]
    public float TravelSpeed = 0.1f, FleeSpeed = 0.35f;
    public float StaminaMax = 10;
    public float Perception = 1;
    public Sprite[] sprites;
    public Sprite Hat;
    public int CurrentAppearance, MaxAppearances;
    public AudioClip SoundStinger, SoundGunReload, SoundGunCock, SoundGunShoot, SoundHurt;
}
