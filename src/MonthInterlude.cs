/*
 * Opens a month intro panel with its theme music, fills the header and description by localization
 * key, and unlocks an achievement for months 2 to 4; Close hides the panel and fades the music
 * out.
 */
using UnityEngine;
using TMPro; 

public class MonthInterlude : MonoBehaviour
{
    public string[] MonthName;
    [TextArea]  public string[] MonthDesc;
    public TextMeshProUGUI Header,Desc;
    public void SetDesc(int i)
    {
        Open();
        // Month 3 reads Months/Month03 and Months/Month03_desc.
        Header.text = GlobFunc.Loc("Months/Month" + i.ToString("00"));
        Desc.text = GlobFunc.Loc("Months/Month" + i.ToString("00") + "_desc");

        Standard.ins.ShowBtns("Alright");

        if (i == 2)
        {
            Standard.ins.UnlockSteamAchievement("ach_October");
        }
        else if (i == 3)
        {
            Standard.ins.UnlockSteamAchievement("ach_November");
        }
        else if (i == 4)
        {
            Standard.ins.UnlockSteamAchievement("ach_December");
        }



    }

    public void Open()
    {
        gameObject.SetActive(true);
        GameObject.Find("EdwardTheme").GetComponent<AudioLoop>().Play();

    }



    public void Close()
    {
        gameObject.SetActive(false);
        GameObject.Find("EdwardTheme").GetComponent<AudioLoop>().FadeOut();

    }
}
