/*
 * Turns a character sprite toward one of eight compass directions, or a separate "dunno" pose,
 * each time the animator's enter trigger fires.
 */
using UnityEngine;
using TMPro;

public class FarmGuy : MonoBehaviour
{
    public Animator AC;
    public SpriteRenderer SR;
    public Sprite[] sprites;

    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// Directions run clockwise from North at index 1 to North West at 8, and "dunno" uses 10. Any
    /// other string fires the trigger but leaves the sprite unchanged.
    /// </summary>
    public void Dir(string str)
    {
        AC.SetTrigger("enter");
        if(str=="North")
        {
            SR.sprite = sprites[1];
        }
        if (str == "North East")
        {
            SR.sprite = sprites[2];
        }
        if (str == "East")
        {
            SR.sprite = sprites[3];
        }
        if (str == "South East")
        {
            SR.sprite = sprites[4];
        }
        if (str == "South")
        {
            SR.sprite = sprites[5];
        }
        if (str == "South West")
        {
            SR.sprite = sprites[6];
        }
        if (str == "West")
        {
            SR.sprite = sprites[7];
        }
        if (str == "North West")
        {
            SR.sprite = sprites[8];
        }
        if (str == "dunno") {
            SR.sprite = sprites[10];
        }
    }
}
