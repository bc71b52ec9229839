/*
 * Runs the monthly debt payment screen. OpenBankAndPayForMonth computes the amount due and the
 * total already paid, shows both, and destroys the buttons that do not apply. PayDebt then starts
 * a timer. Update uses that timer to animate the figures, deduct the money, save the checkpoint
 * and normal profiles, and move on to the next month, the final choice or the demo end. StartOver
 * and Quit reset progress instead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class Bank : MonoBehaviour
{
    public AgencyCode AC;
    public GameObject MainMenu;
    public MonthInterlude Month;
    public int MonthToPay;
    public float SumToPay;
    public float DebtPaid;
    public Transform Buttons;
    public TextMeshProUGUI Message;
    public bool EnoughMoney;
    public TextMeshProUGUI YourMoneyTxt, DebtTxt, DebtPaidTxt;
    /// <summary>
    /// The value 10 keeps Update idle. PayDebt sets it to 0 to start the payment sequence, and
    /// Update sets it back to 10 when done.
    /// </summary>
    private float Timer = 10;
    // Start is called before the first frame update
    void Start()
    {

    }
    public void OpenBankAndPayForMonth(int month)
    {
        MonthToPay = month;
        // Month n costs n*1000, and DebtPaid is the sum of the earlier months. Month 3 gives
        // SumToPay 3000 and DebtPaid 1000+2000 = 3000.
        SumToPay = MonthToPay * 1000;
        DebtPaid = 0;
        for (int i = 1; i < MonthToPay; i++)
        {
            DebtPaid += i * 1000;
        }

        YourMoneyTxt.text = "$" + Globals.TotalBudget.ToString("00");
        DebtTxt.text = "$" + SumToPay.ToString("00");
        DebtPaidTxt.text = "$" + DebtPaid.ToString("00");
        gameObject.SetActive(true);
        if(Globals.TotalBudget >= SumToPay)
        {
            EnoughMoney = true;
        }
        // Destroy is deferred to the end of the frame, so each GetChild index here still refers to
        // the original child order. With enough money only child 0 survives. Otherwise child 0 is
        // removed, along with child 2 in month 1 or child 1 in later months.
        if (EnoughMoney)
        {
            Destroy(Buttons.GetChild(3).gameObject);
            Destroy(Buttons.GetChild(2).gameObject);
            Destroy(Buttons.GetChild(1).gameObject);
            Message.text = GlobFunc.LocString("Agency/Bank_EnoughMoney");
        }
        else
        {
            Destroy(Buttons.GetChild(0).gameObject);
            if (MonthToPay == 1)
            {
                Destroy(Buttons.GetChild(2).gameObject);
            }
            else
            {
                Destroy(Buttons.GetChild(1).gameObject);
            }
            // The shortfall is passed to the localized message, so a budget of 1200 against 2000
            // due gives 800.
            Standard.ins.LocParam.Gold = SumToPay - Globals.TotalBudget;
            Message.text = GlobFunc.LocString("Agency/Bank_NotEnoughMoney");
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (Timer < 9)
        {
            Timer += Time.deltaTime;
            // The lerp factor reaches 1 after 2 seconds, so the figures settle at their final
            // values. TotalBudget itself is not reduced until Timer passes 6.
            YourMoneyTxt.text = "$" + Mathf.Lerp(Globals.TotalBudget, Globals.TotalBudget - SumToPay, Timer*0.5f).ToString("00");
            DebtTxt.text = "$" + Mathf.Lerp(SumToPay, 0, Timer * 0.5f).ToString("00");
            DebtPaidTxt.text = "$" + Mathf.Lerp(DebtPaid, DebtPaid + SumToPay, Timer * 0.5f).ToString("00");
            // Jumping Timer to 3 makes the sound play only once.
            if (Timer > 2 && Timer < 3)
            {
                GameObject.Find("Sounds").GetComponent<Sounds>().PlayAudioClip(4);
                Timer = 3;
            }
            if (Timer > 6)
            {
                // The payment is saved to the checkpoint slot (c suffix) and then to the normal
                // slot, and the normal slot is reloaded. As a result, ReloadCheckpoint restores
                // the state just after this payment.
                Globals.TotalBudget -= SumToPay;
                Globals.ProfString = "BountyData" + Globals.ProfNum.ToString("00") + "c";
                Standard.ins.SC.Save();
                Globals.ProfString = "BountyData" + Globals.ProfNum.ToString("00");
                Standard.ins.SC.Save();
                Standard.ins.SC.Load();
                AC.UpdateStats();
                // After day 120 the run moves to FinalChoice. The demo build ends with DemoEnd,
                // and otherwise the interlude for the following month is shown.
                if(Globals.DayNum > 120)
                {
                    Standard.ins.ChangeScene("FinalChoice");
                }
                else if(Globals.SpecialBuild == "demo")
                {
                    Standard.ins.ChangeScene("DemoEnd");
                }
                else
                {
                    gameObject.SetActive(false);
                    Month.SetDesc(MonthToPay + 1);
                }
                Timer = 10;
            }
        }
    }
    public void PayDebt()
    {
        // Checking whether the buttons are active stops a second press from restarting the timer.
        if (Buttons.gameObject.activeSelf)
        {
            Timer = 0;
            Buttons.gameObject.SetActive(false);
            GetComponent<MenuInteract>().SelectIndicator.SetActive(false);
        }
    }
    public void StartOver()
    {
        Standard.ins.SC.ResetProgress();
        Standard.ins.SC.Load();
        // Setting LastAgencyDay to DayNum makes AgencyCode.FinishStart open the main menu rather
        // than Menus[2].
        Globals.LastAgencyDay = Globals.DayNum;
        Standard.ins.ChangeScene("Agency");
    }
    public void Quit()
    {
        Standard.ins.SC.ResetProgress();
        Standard.ins.ChangeScene("Menu");
    }
}
