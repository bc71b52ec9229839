/*
 * Fills the wanted-poster texts, setting the shared localization parameters before each lookup;
 * Item is first the wanted name, then the territory for the last two lines.
 */
using UnityEngine;
using TMPro;
using I2.Loc;
public class Edward : MonoBehaviour
{
    public TextMeshProUGUI TxtWanted, TxtDays, TxtPlace;
    // Start is called before the first frame update
    void Start()
    {
    }


    public void SetValues()
    {
        Standard.ins.LocParam.Item = GlobFunc.LocString("Bounty/Edward Thorne Wanted");

        TxtWanted.text = GlobFunc.LocString("Poster/for");

        Standard.ins.LocParam.Time = 5;
        Standard.ins.LocParam.Item = GlobFunc.LocString("Territory/Gran Pradera");
        TxtDays.text = GlobFunc.LocString("Poster/DaysToApprehend");
        TxtPlace.text = GlobFunc.LocString("Poster/LastSeenIn");
    }
}
