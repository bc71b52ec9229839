/*
 * Stores one occurance's display text, buttons and reward settings as an editable asset.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Occurace")]
public class Occurace : ScriptableObject
{
    /// <summary>
    /// Reset to its list index when occurances are first set up.
    /// </summary>
    public int NumberInList;
    public Sprite Img;
    public string Name;
    [TextArea] public string Desc;
    public int Chapter;
    public string BtnYes;
    public string BtnNo;
    public string Type;
    public int Num;
    public int Min;
    public int Max;
    public bool ItemPickup;
    public bool MetPerson;
}
