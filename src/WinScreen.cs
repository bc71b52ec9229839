/*
 * Builds the end-of-day results screen once in Start from values in Globals: XP and money
 * breakdowns, a header chosen by the ending state with an optional recovery line, a day advance on
 * three fixed days, and Steam achievement checks. Everything starts hidden. Update then reveals
 * the header, XP, money and wrap-up music over four seconds, and after 6.5 seconds shows the
 * continue button and menu cursor once.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WinScreen : MonoBehaviour 
{
    public TextMeshProUGUI HeaderTxt;

    public GameObject XP;
    public TextMeshProUGUI XPitems;
    public TextMeshProUGUI XPnums;
    public TextMeshProUGUI XPtotal;

    public GameObject Money;
    public TextMeshProUGUI Moneyitems;
    public TextMeshProUGUI Moneynums;
    public TextMeshProUGUI Moneytotal;

    public GameObject ContinueBtn;

    AudioSource WrapUpMusic;

    float timer;

    public GameObject MenuCursor;

    void Start()
    {
        WrapUpMusic = GameObject.Find("StingerWrapUp").GetComponent<AudioSource>();

        // Energy is day XP divided by 20 and rounded, so 145 XP gives 7.25 and then 7. The
        // LocParam values are assigned before the localized lookups below.
        Standard.ins.LocParam.Energy = Mathf.RoundToInt(Globals.GainXpDay / 20f);



        Standard.ins.LocParam.Num = Globals.GoldExchangeRate;

        XPitems.text = GlobFunc.LocString("EndScreen/GainedXP_items");
        Moneyitems.text = GlobFunc.LocString("EndScreen/GainedMoney_items");


        XPnums.text = Globals.GainXpBounty + "XP\n" + Globals.GainXpSpeed + "XP\n" + Globals.GainXpDay + "XP";
        XPtotal.text = Globals.GainXp + "XP";

        // The third money line is always the fixed text -$50.
        Moneynums.text = "$" + Globals.GainMoneyBounty + "\n$" + Globals.GainMoneyGold + "\n" + "-$50";

        string dollaSign = "$";

        // The sign goes before the dollar sign, so -30 shows as -$30 and 30 as $30.
        if (Globals.GainMoney < 0) { dollaSign = "-$"; }

        Moneytotal.text = dollaSign + Mathf.Abs(Globals.GainMoney);



        // The bounty name comes from the active bounty index into Globals.Bounties.
        Standard.ins.LocParam.Bounty = GlobFunc.Loc("Bounty/" + Globals.Bounties[Globals.ActiveBounty].Name);
        
        print("EndScreen for state: " + Globals.CurrentState);

        if (Globals.CurrentState == State.BountyCaught)
        {
            HeaderTxt.text = GlobFunc.LocString("EndScreen/ResultBountyCaught").ToUpper();
        }

        if (Globals.CurrentState == State.BountyShot)
        {
            HeaderTxt.text = GlobFunc.LocString("EndScreen/ResultBountyShot").ToUpper();
        }

        if (Globals.CurrentState == State.Lost)
        {
            HeaderTxt.text = GlobFunc.LocString("EndScreen/ResultLost").ToUpper();
        }

        // For being shot or beaten up, a PlayerAim below 4 selects the gold-stolen wording.
        if (Globals.CurrentState == State.GotShot)
        {
            if (Globals.PlayerAim < 4)
            {
                HeaderTxt.text = GlobFunc.LocString("EndScreen/ResultGotShotGoldStolen").ToUpper();
            }
            else
            {
                HeaderTxt.text = GlobFunc.LocString("EndScreen/ResultGotShot").ToUpper();
            }
        }

        if (Globals.CurrentState == State.GotBeatenUp)
        {
            if (Globals.PlayerAim < 4)
            {
                HeaderTxt.text = GlobFunc.LocString("EndScreen/ResultGotBeatenUpGoldStolen").ToUpper();
            }
            else
            {
                HeaderTxt.text = GlobFunc.LocString("EndScreen/ResultGotBeatenUp").ToUpper();
            }
        }
        if (Globals.CurrentState == State.GiveUp)
        {
            HeaderTxt.text = GlobFunc.LocString("EndScreen/ResultGiveUp").ToUpper();
        }

        // Time is set to the sick-day count. Exactly 1 picks the singular recovery text and more
        // picks the plural one, which is appended below the header.
        if (Globals.Sickdays > 0)
        {
            Standard.ins.LocParam.Time = Globals.Sickdays;
            if (Globals.Sickdays > 1)
            {
                HeaderTxt.text += "\r\n\r\n" + GlobFunc.LocString("EndScreen/ResultRecover").ToUpper();
            }
            else
            {
                HeaderTxt.text += "\r\n\r\n" + GlobFunc.LocString("EndScreen/ResultRecover1Day").ToUpper();
            }
        }

        // Days 30, 61 and 91 are the last days of months 1-3 in Standard.GetMonthFromDay. That day
        // and the next are both marked in DayHistory, DayNum moves to the next month's first day
        // (30 becomes 31), and the save is written.
        if (Globals.DayNum == 30 || Globals.DayNum == 61 || Globals.DayNum == 91)
        {
            Globals.DayHistory[Globals.DayNum] = 1;
            Globals.DayNum += 1;
            Globals.DayHistory[Globals.DayNum] = 1;
            Standard.ins.SC.Save();
        }

        // These are hidden here and revealed in stages by Update.
        HeaderTxt.gameObject.SetActive(false);

        XP.SetActive(false);
        Money.SetActive(false);
        ContinueBtn.SetActive(false);

        Standard.ins.MBP.ShowBtns("");

        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = false;

        MenuCursor.SetActive(false);


        // Each stat above its threshold requests its achievement, and Stats[6] counts in either
        // sign. UnlockSteamAchievement skips achievements that are already unlocked.
        if (Globals.Stats[1] > 400000) { Standard.ins.UnlockSteamAchievement("ach_WandrinStar"); }
        if (Globals.Stats[4] > 20) { Standard.ins.UnlockSteamAchievement("ach_WonDuels"); }
        if (Globals.Stats[5] > 200 || System.Math.Abs(Globals.Stats[6]) > 200) { Standard.ins.UnlockSteamAchievement("ach_Gambler"); }
        if (Globals.Stats[8] > 30) { Standard.ins.UnlockSteamAchievement("ach_Coffee"); }
        if (Globals.Stats[11] > 50000) { Standard.ins.UnlockSteamAchievement("ach_Dark"); }
        if (Globals.Stats[13] > 3) { Standard.ins.UnlockSteamAchievement("ach_GiveUp"); }

    }

    void Update()
    {
        // Uses scaled time, so the reveal follows the current game speed.
        if (timer < 6.5f)
        {
            timer += Time.deltaTime;
            if (timer > 1)
            {
                HeaderTxt.gameObject.SetActive(true);
            }

            if (timer > 2)
            {
                XP.SetActive(true);
            }
            if (timer > 3)
            {
                Money.SetActive(true);
            }

            // The isPlaying check stops a restart while the music is already sounding.
            if (timer > 4 && WrapUpMusic.isPlaying == false)
            {
                WrapUpMusic.Play();
            }
        }
        else if (timer < 20)
        {
            // Runs once after 6.5 s, because jumping timer to 21 skips both branches from then on.
            HeaderTxt.gameObject.SetActive(true);
            ContinueBtn.SetActive(true);
            MenuCursor.SetActive(true);
            timer = 21;
        }

    }
}
