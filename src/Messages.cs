/*
 * Shows a tutorial popup whose text is looked up from its number and records it as seen in
 * Globals.Tut. Exit returns to the main menu after message 12 and otherwise calls
 * AgencyCode.FinishStart.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using InControl;
using TMPro;
public class Messages : MonoBehaviour
{
    public TextMeshProUGUI HeaderTxt, DescTxt;
    public GameObject MainMenu;
    public AgencyCode AC;

    public string[] Header;
    [TextArea] public string[] Desc;
    int msgnum;


    public void SetMsg(int i)
    {

        msgnum = i;

        // i is zero-padded to two digits, so 5 looks up Tutorial/Tut05.
        HeaderTxt.text = GlobFunc.Loc("Tutorial/Tut" + i.ToString("00"));
        DescTxt.text = GlobFunc.Loc("Tutorial/Tut" + i.ToString("00") + "Desc");
        gameObject.SetActive(true);
        Globals.Tut[i] = 1;


    }

    public void Exit()
    {
        
        gameObject.SetActive(false);
        if(msgnum == 12)
        {
            MainMenu.SetActive(true);
        }
        else
        {
            AC.FinishStart();
        }
        
    }
}
