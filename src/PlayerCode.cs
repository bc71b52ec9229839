/*
 * Holds the player's travel flags and stats such as energy, aim and will.
 */
using UnityEngine;

public class PlayerCode : MonoBehaviour
{
    public SFCode SFC;
    public bool Traveling;
    public bool PlayerMoving;
    public float Energy;
    public float Aim;
    public float Perception;
    public float CoffeeBoost;
    public float Will;
}
