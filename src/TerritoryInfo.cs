/*
 * Defines a ScriptableObject asset, created from the asset menu, that stores the settings of one
 * territory. These are display images and text, map size and start zoom, and counts of towns,
 * farms, debris and vantages with upper limits. It also holds terrain, road and loot numbers,
 * weather timing ranges, day and night ambient audio, and day and night colour and saturation for
 * the city image.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/TerritoryInfo", order = 1)]
public class TerritoryInfo : ScriptableObject
{
    public int id; // ID
    public Sprite Img; // Title image
    public Texture2D FogTex; // Title forgtexture
    public float FogTexScale = 2; // Title forgtexture scale
    public string Name; // Name
    public int Status; // 0 = Unknown / 1 = Scouted / 2 = Cleared
    [TextArea]
    public string Desc; // Short Description
    public Sprite Portrait; // Overview portrait

    public int SizeWidth;
    public int SizeHeight;
    public float StartZoom;

    public int Towns = 1;
    public int Farms = 2;
    public int FarmsMax = 8;
    public int Debris = 2;
    public int DebrisMax = 20;
    public int Vantages = 3;
    public int VantagesMax = 20;

    public int TerrainMin;
    public int DaysMin;
    public Material TerrainMat;
    public int OccuranceMax;

    public float TravelSpeed = 1;
    public float XPgain = 1;

    public int SpecialLoot = 1;
    public int RoadMin = 1;
    public int RoadMax = 4;
    public int TerrainMax = 3;

    /// <summary>
    /// Each Min and Max pair is stored as entered, and nothing here checks that Min stays below
    /// Max.
    /// </summary>
    public float WeatherDurationMin = 10;
    public float WeatherDurationMax = 30;
    public float WeatherIntervalMin = 200;
    public float WeatherIntervalMax = 720;

    //AUDIO

    public AudioClip Stinger;
    public AudioClip AmbianceDay;
    public AudioClip AmbianceNight;

    //CITY IMAGE
    public Color TintDay;
    public Color TintNight;
    public float SatDay;
    public float SatNight;
    public int WeatherType = 0;
}
