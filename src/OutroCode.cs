/*
 * Shows the localized ending text, unlocks the achievement for endings 1 to 4, then waits for a
 * skip, fades out and returns to the menu. quitTimer drives it all: it counts down from 25, stalls
 * just under 10 until a hold, then fades from 0.99 to 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class OutroCode : MonoBehaviour
{
    public TextMeshProUGUI[] OutroTxt;
    float quitTimer = 25f;
    float skipTimer = 0;
    GameObject HoldBtnTxt;
    Image Dim;
    AudioSource EndMusic;
    [TextArea]
    public string[] Txt01;
    [TextArea]
    public string[] Txt02;
    void Start()
    {
        HoldBtnTxt = GameObject.Find("HoldBtnTxt");
        Dim = GameObject.Find("Dim").GetComponent<Image>();
        EndMusic = GameObject.Find("EndMusic").GetComponent<AudioSource>();

        if (Globals.SpecialBuild != "demo")
        {
            OutroTxt[0].text = GlobFunc.Loc("Outro/Ending"+Globals.Ending.ToString("00")+"_01");
            OutroTxt[1].text = GlobFunc.Loc("Outro/Ending" + Globals.Ending.ToString("00") + "_02");
        }
        
        if (Globals.Ending == 1)
        {
            Standard.ins.UnlockSteamAchievement("ach_FinishPeacefully");
        }
        if (Globals.Ending == 2)
        {
            Standard.ins.UnlockSteamAchievement("ach_FinishHonorably");
        }
        if (Globals.Ending == 3)
        {
            Standard.ins.UnlockSteamAchievement("ach_DontFinish");
        }
        if (Globals.Ending == 4)
        {
            Standard.ins.UnlockSteamAchievement("ach_FinishDishonorably");
        }
    }

    void Update()
    {
        HoldBtnTxt.SetActive(false);
        // After about 15 seconds the countdown stops inside this window, so the outro stays up
        // until Go or Stop is held for 2 seconds; letting go resets the hold.
        if (quitTimer > 1f&&quitTimer<10f)
        {
            if (Globals.actions.Go.IsPressed || Globals.actions.Stop.IsPressed)
            {
                HoldBtnTxt.SetActive(true);
                if (skipTimer < 2f)
                {
                    skipTimer += Time.deltaTime;
                }
                else
                {
                    Quit();
                }
            }
            else
            {
                skipTimer = 0;
            }
        }
        else if (quitTimer > 0f)
        {
            quitTimer -= Time.deltaTime;
            // Over the last second the overlay's alpha rises as 1 − quitTimer while the music
            // falls, so at 0.5 both are half.
            if (quitTimer < 1f)
            {
                Dim.color = new Color(0.1294118f, 0.145098f, 0.1607843f, 1f - quitTimer);
                EndMusic.volume = quitTimer;
            }
        }
        else if(quitTimer != -10f)
        {
            Standard.ins.ChangeScene("Menu");
            // The value -10 marks the scene change as requested, so it happens only once.
            quitTimer = -10f;
        }
    }

    public void Quit()
    {
        // Just below 1, which skips the waiting window and starts the one-second fade.
        quitTimer = 0.99f;
    }

}
