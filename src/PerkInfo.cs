/*
 * Asset holding one perk's id, icon, name and description text.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/PerkInfo", order = 1)]
public class PerkInfo : ScriptableObject
{
    public int id;
    public Sprite Img;
    public string Name;
    [TextArea] public string Desc;
}
