/*
 * Lays out one month page as a grid of day boxes and stamps each past day with a symbol taken from
 * Globals.DayHistory. Start titles the page, numbers the boxes with DrawEmptyCalendar, then runs
 * DrawBoxOnDay over all 42 boxes. Calendar also calls DrawBoxOnDay to mark days one at a time
 * during its intro.
 */
using UnityEngine;
using System;
using TMPro;
using System.Globalization;
using I2.Loc;
using UnityEngine.UI;
public class CalendarMonth : MonoBehaviour
{
    /// <summary>
    /// StartDay is the box index of the month's first day, MonthLength is its day count, and
    /// DayOffset is the number of game days before it.
    /// </summary>
    public int StartDay, MonthLength, DayOffset;
    int BoxNum, TotalDay;
    public TextMeshProUGUI header;
    public GameObject[] DayBoxes;
    public Sprite[] Symbols;

    int MonthNum;

    // Start is called before the first frame update
    void Start()
    {
        MonthNum = Standard.ins.GetMonthFromDay(DayOffset + 1);
        // MonthNum is added to 8 to get the calendar month, so MonthNum 1 gives September 1881,
        // printed as year and month in the current language's culture.
        System.DateTime date = new System.DateTime(1881, 8 + MonthNum, 1);
        header.text = date.ToString("Y", new CultureInfo(LocalizationManager.CurrentLanguageCode)).ToUpper();
        for (int i = 0; i < DayBoxes.Length; i++)
        {
            DrawEmptyCalendar(i);
        }
        // This range maps to boxes 0 through 41: at i = DayOffset − StartDay, DrawBoxOnDay
        // computes box 0.
        for (int i = DayOffset - StartDay; i < (DayOffset - StartDay) + 42; i++)
        {
            DrawBoxOnDay(i);
        }
    }

    public void DrawEmptyCalendar(int i)
    {
        BoxNum = i - StartDay + 1;
        TotalDay = DayOffset + BoxNum;

        // Boxes before the first day or after the last lose their number and background; with
        // StartDay 3, box 3 shows 1.
        if (i < StartDay || i >= StartDay + MonthLength)
        {
            DayBoxes[i].transform.GetChild(0).gameObject.SetActive(false);
            DayBoxes[i].GetComponent<Image>().enabled = false;
        }
        else
        {
            DayBoxes[i].transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = BoxNum.ToString();
        }

       


    }

    public void DrawBoxOnDay(int i)
    {
        TotalDay = i + 1;
        // Converts the game day to its box: DayOffset 30, StartDay 2 and i 31 give game day 32 in
        // box 3.
        BoxNum = TotalDay - DayOffset + StartDay - 1;
        if (BoxNum < StartDay || BoxNum >= StartDay + MonthLength)
        {


        }
        else
        {
            if(Globals.DayNum >= TotalDay)
            {
                // Codes of 100 and up are bounties, and the hundreds digit chooses the extra mark:
                // 215 is bounty 15 with Symbols[2], and 315 is bounty 15 with Symbols[3]. Lower
                // codes index Symbols directly.
                int CellType = Globals.DayHistory[TotalDay];
                if (CellType != 0 && TotalDay <= Globals.LastAgencyDay)
                {

                    //Bounty
                    if (CellType >= 100)
                    {
                        int BidNum = CellType - 100;
                        if (CellType >= 300)
                        {
                            //Used sword
                            BidNum = CellType - 300;
                            DayBoxes[BoxNum].transform.GetChild(4).GetComponent<Image>().sprite = Symbols[3];
                        }
                        else if (CellType >= 200)
                        {
                            //Caused disaster
                            BidNum = CellType - 200;
                            DayBoxes[BoxNum].transform.GetChild(4).GetComponent<Image>().sprite = Symbols[2];
                        }
                        DayBoxes[BoxNum].transform.GetChild(3).GetComponent<Image>().sprite = Standard.ins.Bounties[BidNum].Img;
                    }
                    else //Other Events
                    {
                        DayBoxes[BoxNum].transform.GetChild(3).GetComponent<Image>().sprite = Symbols[CellType];
                    }

                    // Random.Range with ints excludes 20, so the tilt falls between −2.0 and 1.9
                    // degrees.
                    DayBoxes[BoxNum].transform.GetChild(3).GetComponent<RectTransform>().eulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(-20, 20) * 0.1f);
                    // Today's box turns on child 2; earlier days turn on child 1.
                    if (Globals.DayNum == TotalDay)
                    {
                        DayBoxes[BoxNum].transform.GetChild(2).gameObject.SetActive(true);
                    }
                    else
                    {
                        DayBoxes[BoxNum].transform.GetChild(1).gameObject.SetActive(true);
                    }
                }
            }
            else if(Globals.Month == MonthNum && BoxNum == StartDay + MonthLength -1)
            {
                DayBoxes[BoxNum].transform.GetChild(4).GetComponent<Image>().sprite = Symbols[5];
            }
           

        }

      
    }
   
}
