/*
 * Drives the calendar screen. It shows one month page at a time with a debt progress bar. When
 * days have passed since the calendar last ran, it plays an intro that ticks off each elapsed day
 * before it settles into normal browsing. Start picks the page that holds Globals.LastAgencyDay.
 * Update then advances Globals.LastAgencyDay one day at a time until it reaches Globals.DayNum,
 * turning pages with NextMonth at month ends. A days-remaining or payment-due banner follows, and
 * then the bank opens if a month ended, a tutorial message appears, or the calendar hides.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using InControl;
using System.Globalization;
public class Calendar : MonoBehaviour
{
    public AgencyCode Agency;
    public GameObject[] Months;
    /// <summary>
    /// MonthNum is the index into Months of the page on screen. MonthDebt is the amount owed for
    /// that page, MonthNum × 1000.
    /// </summary>
    int MonthNum, MonthDebt;
    Animator AC;
    public GameObject DaysRemain;
    public TextMeshProUGUI DaysRemainTxt;
    public TextMeshProUGUI TillPaymentTxt;
    Sounds Sounds;
    /// <summary>
    /// Set once the intro ticks onto the last day of a page, so the banner reads payment due and
    /// the bank opens afterwards.
    /// </summary>
    bool NewMonth;
    /// <summary>
    /// Month of the last day already marked when the calendar started; the bank is opened for this
    /// month.
    /// </summary>
    int MonthAtLastAgencyDay;
    /// <summary>
    /// Either "normal" or "intro"; while it is "intro", browsing input and CloseCalendar are
    /// ignored.
    /// </summary>
    string state = "normal";
    /// <summary>
    /// Accumulator reused for the intro's day ticks and for the banner delay; Start sets it to 0
    /// when an intro is needed.
    /// </summary>
    float IntroTimer = 10f;
    RectTransform DebtProg;
    TextMeshProUGUI DebtTxt;
    public Bank BankCode;
    // Start is called before the first frame update
    void Start()
    {
        AC = GetComponent<Animator>();
        Sounds = GameObject.Find("Sounds").GetComponent<Sounds>();
        DebtProg = GameObject.Find("DebtProg").GetComponent<RectTransform>();
        DebtTxt = GameObject.Find("DebtTxt").GetComponent<TextMeshProUGUI>();
        MonthAtLastAgencyDay = Standard.ins.GetMonthFromDay(Globals.LastAgencyDay);
        // Days have passed since the calendar last marked one, so the catch-up intro runs.
        if (Globals.LastAgencyDay < Globals.DayNum)
        {
            IntroTimer = 0;
            state = "intro";
        }
        if(I2.Loc.LocalizationManager.CurrentLanguage == "Chinese (Simplified)" || I2.Loc.LocalizationManager.CurrentLanguage == "Japanese" || I2.Loc.LocalizationManager.CurrentLanguage == "Korean")
        {
            //Asian languages
            DaysRemainTxt.rectTransform.anchoredPosition = new Vector2(0,-10);
            TillPaymentTxt.rectTransform.anchoredPosition = new Vector2(0,25);
        }
        // MonthNum starts at 0, so any other month found here passes SetMonth's change check and
        // draws the page.
        SetMonth(MonthAtLastAgencyDay);
        DaysRemain.SetActive(false);
    }
    public void PrevMonth()
    {
        // Clamping to 1 keeps index 0 of Months out of reach from browsing; the upper bound is the
        // last page.
        SetMonth(Mathf.Clamp(MonthNum - 1, 1, Months.Length - 1));


    }
    public void NextMonth()
    {
        SetMonth(Mathf.Clamp(MonthNum + 1, 1, Months.Length - 1));
       
    }
    public void SetMonth(int m)
    {
        // Reselecting the shown page does nothing, so RefreshMonth sets MonthNum to -1 first to
        // force a redraw.
        if (MonthNum != m)
        {
            MonthNum = m;
            MonthDebt = MonthNum * 1000;
            for (int i = 0; i < Months.Length; i++)
            {
                Months[i].SetActive(false);
            }
            Months[m].SetActive(true);
                Sounds.PlayAudioClip(1);

            float TotalDebt = 0;
            // Sums the debts of all earlier months, 1000 × (0 + 1 + … + (MonthNum − 1)); for
            // MonthNum 3 that is 0 + 1000 + 2000 = 3000.
            for (int i = 0; i < MonthNum; i++)
            {
                TotalDebt = TotalDebt + (i * 1000);
            }

            // Having paid more than the earlier months required counts this month as settled and
            // fills the bar to its full 400 width.
            if (Globals.DebtPaid > TotalDebt)
            {
                Standard.ins.LocParam.Num = MonthNum * 1000;
                DebtTxt.text = GlobFunc.LocString("Calendar/DebtPaid").ToUpper();
                DebtProg.sizeDelta = new Vector2(400, 30);
                return;
            }
           
            // A month later than Globals.Month has had nothing put toward it yet, so its bar is
            // empty.
            if (MonthNum > Globals.Month)
            {
                DebtTxt.text = GlobFunc.LocString("Calendar/Debt").ToUpper() + ": $0" + " / $" + (MonthNum * 1000).ToString();
                DebtProg.sizeDelta = new Vector2(0, 30);
            }
            else
            {
                float BudAmount = Globals.TotalBudget;
                // During the intro, pages after the starting month show only the budget left after
                // the earlier months' debts, kept within 0 to 100000.
                if (state == "intro" && MonthNum > MonthAtLastAgencyDay)  BudAmount = Mathf.Clamp(Globals.TotalBudget - TotalDebt,0,100000);

                DebtTxt.text = GlobFunc.LocString("Calendar/Debt").ToUpper() + ": $" + BudAmount.ToString() + " / $" + MonthDebt.ToString();
                // Bar width is the paid share of 400, clamped to that range: a budget of 1500
                // against a 2000 debt gives 0.75 × 400 = 300.
                DebtProg.sizeDelta = new Vector2(Mathf.Clamp((BudAmount / MonthDebt) * 400, 0, 400), 30);
            }
            
        }
    }

    public void RefreshMonth()
    {
        // DebtTxt is only assigned in Start, so this does nothing before Start has run.
        if (DebtTxt != null)
        {
            MonthNum = -1;
            SetMonth(Standard.ins.GetMonthFromDay(Globals.LastAgencyDay));
            DaysRemain.SetActive(false);
        }
        
    }
    // Update is called once per frame
    void Update()
    {
        // Waits until the current state on animator layer 0 has played through once, so nothing
        // happens while the calendar is still animating in.
        if (AC.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
        {
            if(state == "intro")
            {
                if(Globals.LastAgencyDay < Globals.DayNum)
                {
                    // The timer rises at 2 per second, so a day is ticked off about every half
                    // second.
                    if (IntroTimer < 1)
                    {
                        IntroTimer = IntroTimer + (2f * Time.deltaTime);
                    }
                    else
                    {
                      
                        // The shown page's last game day is DayOffset + MonthLength. Once it is
                        // reached, the intro turns to the next page, or on page 4 opens the bank
                        // instead.
                        if(Globals.LastAgencyDay == Months[MonthNum].GetComponent<CalendarMonth>().DayOffset + Months[MonthNum].GetComponent<CalendarMonth>().MonthLength)
                        {
                            if (MonthNum == 4)
                            {
                                gameObject.SetActive(false);
                                BankCode.OpenBankAndPayForMonth(MonthAtLastAgencyDay);
                                state = "normal";
                                CloseCalendar();
                            }
                            else
                            {
                                NextMonth();
                            }
                          
                        }
                        else
                        {
                            // DrawBoxOnDay takes a zero-based index and adds 1, so passing
                            // LastAgencyDay − 1 marks the day just reached.
                            Globals.LastAgencyDay++;
                            Months[MonthNum].GetComponent<CalendarMonth>().DrawBoxOnDay(Globals.LastAgencyDay - 1);

                            Sounds.PlayAudioClip(2);
                            // Reaching the page's final day means a payment is due once the
                            // catch-up ends.
                            if (Globals.LastAgencyDay == Months[MonthNum].GetComponent<CalendarMonth>().DayOffset + Months[MonthNum].GetComponent<CalendarMonth>().MonthLength)
                            {
                                NewMonth = true;
                            }
                        }

                        IntroTimer = 0;
                    }
                }
                else
                {
                    // The catch-up is done, and the timer now runs at 1 per second: the banner
                    // appears after 1 second and the intro ends at 3.
                    if (IntroTimer < 3)
                    {
                        IntroTimer = IntroTimer + 1f  * Time.deltaTime;
                        if (IntroTimer > 1f)
                        {
                            // Checking activeSelf shows the banner and plays its sound only once.
                            if (!DaysRemain.activeSelf)
                            {
                                Sounds.PlayAudioClip(3);
                                DaysRemain.SetActive(true);
                                if (NewMonth)
                                {
                                    DaysRemainTxt.text = GlobFunc.LocString("Calendar/PaymentDue").ToUpper();
                                    TillPaymentTxt.text = "";
                                    DaysRemainTxt.rectTransform.anchoredPosition = new Vector2(0, 0);


                                }
                                else
                                {
                                    // Days left on the page are MonthLength − (DayNum −
                                    // DayOffset); with DayOffset 30, MonthLength 31 and DayNum 40
                                    // that gives 21.
                                    int DaysRemainTxtNum = Months[MonthNum].GetComponent<CalendarMonth>().MonthLength - (Globals.DayNum - Months[MonthNum].GetComponent<CalendarMonth>().DayOffset);
                                    Standard.ins.LocParam.Num = DaysRemainTxtNum;
                                    if (DaysRemainTxtNum == 1)
                                    {
                                        DaysRemainTxt.text = GlobFunc.LocString("Calendar/DayRemain").ToUpper();
                                    }
                                    else
                                    {
                                        DaysRemainTxt.text = GlobFunc.LocString("Calendar/DaysRemain").ToUpper();
                                    }
                                   
                                    // Up to month 3 the due date is called the next payment; after
                                    // that it is called the final payment.
                                    if (Globals.Month <= 3)
                                    {
                                        TillPaymentTxt.text = GlobFunc.LocString("Calendar/UntilNextPayment");
                                    }
                                    else
                                    {
                                        TillPaymentTxt.text = GlobFunc.LocString("Calendar/UntilFinalPayment");
                                    }
                                }
                            }
                        }
                        
                    }
                    else
                    {
                        if (NewMonth)
                        {
                            gameObject.SetActive(false);
                            BankCode.OpenBankAndPayForMonth(MonthAtLastAgencyDay);
                        }
                        state = "normal";
                        Agency.RS.gameObject.SetActive(true);
                        // If tutorial 12 has not been shown, the calendar hides and the message
                        // takes over; Messages.Exit for message 12 then opens the main menu.
                        if(Globals.Tut[12] == 0)
                        {
                            
                            
                            DaysRemain.SetActive(false);
                            gameObject.SetActive(false);
                            Agency.Message.SetMsg(12);
                           
                        }
                        else
                        {
                            CloseCalendar();
                        }
                       
                    }
                }
            }
            
            // This also runs in the same frame the intro ends, since state was just set to
            // "normal".
            if (state == "normal")
            {
                if (Globals.actions.MenuLeft.WasPressed)
                {
                    PrevMonth();
                }
                if (Globals.actions.MenuRight.WasPressed)
                {
                    NextMonth();
                }

                if (Globals.actions.Close.WasPressed)
                {
                    CloseCalendar();

                }
            }
          
        }
    }
    public void CloseCalendar()
    {
        // Outside the "normal" state the hide trigger is not set, so the intro cannot be closed
        // early.
        if (state == "normal")
        {
            AC.SetTrigger("hide");
        }
    }
}
