/*
 * Data asset for one item, created from the ScriptableObjects/Item menu; Inventory displays its
 * Name, Desc, Img and Time, showing Time times six as minutes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Item", order = 1)]
public class Item : ScriptableObject
{
    public int id;
    public Sprite Img;
    public string Name;
    [TextArea]
    public string Desc;
    public float DefaultCost;
    public float Cost;
    public float Time;
    public int Count;
    public UnityEvent UE;
}
