using UnityEngine;

public class PlaceInfo : MonoBehaviour
{
    SFCode SFC;
    public int Type; //0=General, 1=Town, 2=Stage, 3=Place Details, 4=Bandit Hideout
    public string Name;//(1&3) English name for the place.
    public string Description;//(1) English description for the place.
    public bool Used;//(3) If this unit of the place was used already.
    public Item ObjectToFind;//(3) What to search for.
    public Sprite UsedSprite;//(3) New sprite when done.
    public int UsefulNum;//(1) Use to remember quests accepted, items traded, etc.

    private void Start()
    {
        // Needs a scene object named "Code" carrying SFCode; SFC stays null until Start.
        SFC = GameObject.Find("Code").GetComponent<SFCode>();
    }

    void Update()
    {
    }
}
