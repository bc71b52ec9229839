/*
 * Sets up the agency hub scene. Start randomizes the decoration, resets per-visit state, and then
 * either shows a pending tutorial message or calls FinishStart. FinishStart opens the menu for the
 * day and adds optional buttons. SetMenuBtns moves buttons from HiddenBtns into MainMenuBtns
 * depending on the mission, perk and map progress held in Globals. The other public methods are
 * button actions: they advance the day, save through Standard.ins.SC and change scene, or refresh
 * the money, level, XP and date labels through UpdateStats.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;
using System.Globalization;
using I2.Loc;
using UnityEngine.SceneManagement;

public class AgencyCode : MonoBehaviour
{
    public UpgradesMenu02 Upgrades;
    /// <summary>
    /// Start finds these by object name rather than having them assigned in the inspector, so
    /// objects named Statstxt and DateTxt must exist in the scene before UpdateStats runs.
    /// </summary>
    TextMeshProUGUI Statstxt, DateTxt;
    RectTransform Chair;
    public Transform Ambiance;
    public GameObject[] Menus;
    public Transform MainMenuBtns;
    public GameObject[] HiddenBtns;
    public GameObject ReloadBtn;
    public RandomSound RS;
    public Messages Message;
    // Start is called before the first frame update
    void Start()
    {
        Globals.CurrentState = State.Playing;
        Statstxt = GameObject.Find("Statstxt").GetComponent<TextMeshProUGUI>();
        DateTxt = GameObject.Find("DateTxt").GetComponent<TextMeshProUGUI>();

        Chair = GameObject.Find("Chair").GetComponent<RectTransform>();
        print("Day at the agency: " + Globals.DayNum + ", last day: " + Globals.LastAgencyDay);
        // This uses the int overload of Random.Range, so rand is a whole number from -75 to 74. A
        // negative offset also mirrors the chair so it faces the other way.
        float rand = UnityEngine.Random.Range(-75, 75);
        Chair.anchoredPosition = new Vector2(rand, -20);
        if (rand < 0)
        {
            Chair.localScale = new Vector3(-1, 1, 1);
        }
        // Exactly one randomly chosen child of Ambiance is activated.
        Ambiance.GetChild(UnityEngine.Random.Range(0, Ambiance.childCount)).gameObject.SetActive(true);

        Standard.ins.MBP.ShowBtns("Select");
        Globals.Perks.Clear();
        // This only runs in the editor on profile 1. The current day is recorded as the last
        // agency day when it is past day 1, and the profile is saved, so FinishStart opens the
        // main menu instead of Menus[2].
        if (Application.isEditor && Globals.ProfNum == 1)
        {
            if (Globals.DayNum > 1)
            {
                Globals.LastAgencyDay = Globals.DayNum;
            }
            Standard.ins.SC.Save();
        }


        // All menus start hidden, and FinishStart activates the one for this visit.
        for (int i = 0; i < Menus.Length; i++)
        {
            Menus[i].SetActive(false);
        }

        Upgrades.UpdateStats(false);
        // Marks the current day in DayHistory with 1. HuntEdward and BountyMenu.HuntBounty set the
        // same entry before advancing the day.
        Globals.DayHistory[Globals.DayNum] = 1;

        Cursor.lockState = CursorLockMode.None;

        // A pending tutorial message takes precedence: 11 when stat missions exist, otherwise 13
        // when Morality is below -3. In those cases Start does not call FinishStart.
        if(Globals.StatMissions > 0 && Globals.Tut[11] == 0)
        {
            Message.SetMsg(11);
        }
        else if (Globals.Morality < -3 && Globals.Tut[13] == 0)
        {
            Message.SetMsg(13);
        }
        else
        {
            FinishStart();
        }

    }
    public void FinishStart()
    {
        // LastAgencyDay below DayNum means this day has not yet been spent at the agency, so
        // Menus[2] is shown instead of the main menu and ambient sound. For example, LastAgencyDay
        // 4 with DayNum 5 opens Menus[2].
        if (Globals.LastAgencyDay < Globals.DayNum)
        {
            Menus[2].SetActive(true);
        }
        else
        {
            Menus[0].SetActive(true);
            RS.gameObject.SetActive(true);
        }

        // In month 1 the reload button is destroyed, so ReloadCheckpoint cannot be reached through
        // it.
        if (Globals.Month == 1)
        {
            Destroy(ReloadBtn);
        }

        SetMenuBtns();

        UpdateStats();
    }
    public void SetMenuBtns()
    {
        if(Globals.StatMissions > 0)
        {
            AddBtn(3, 1);
        }
        if(Globals.PerksUnlockedCount > 0)
        {
            AddBtn(2,3);
        }
        // The map button appears once pieces have been found but fewer than 9 placed. Its label
        // adds the count still unplaced, so 5 found and 3 placed gives (2).
        if(Globals.SecretMapFound > 0 && Globals.SecretMapPlaced < 9)
        {
            AddBtn(0, 3);
            if (Globals.SecretMapFound > Globals.SecretMapPlaced)
            {
                HiddenBtns[0].transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = GlobFunc.LocString("Agency/Pieces of a Map") + " (" + (Globals.SecretMapFound - Globals.SecretMapPlaced)+")";
            }
            else
            {
                HiddenBtns[0].transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = GlobFunc.LocString("Agency/Pieces of a Map");
            }
        }
        // Once all 9 pieces are placed and bounty 29 has status 0, HiddenBtns[1] replaces the map
        // button. RemoveBtn only destroys the map button if it was moved into the menu earlier.
        if(Globals.SecretMapPlaced == 9 && Globals.Bounties[29].Status == 0)
        {
            RemoveBtn(0);
            AddBtn(1,3);
        }
    }
    /// <summary>
    /// Reparents a hidden button into the main menu at the given sibling index and resets its scale
    /// to one after reparenting. It also points the button's HoverCode at the MenuInteract on
    /// Menus[0].
    /// </summary>
    void AddBtn(int i, int sibling = 3)
    {
        HiddenBtns[i].transform.SetParent(MainMenuBtns);
        HiddenBtns[i].transform.localScale = Vector3.one;
        HiddenBtns[i].GetComponent<HoverCode>().MI = Menus[0].GetComponent<MenuInteract>();
        HiddenBtns[i].transform.SetSiblingIndex(sibling);
    }
    void RemoveBtn(int i)
    {
        if(HiddenBtns[i].transform.parent == MainMenuBtns)
        {
            Destroy(HiddenBtns[i]);
        }
    }
    public void UpdateStats()
    {
        // Money is formatted with no decimals in en-US whatever the language. The date below uses
        // the long date pattern of the current localization language and is uppercased.
        Statstxt.text = GlobFunc.LocString("Agency/Money") + ": $" + Globals.TotalBudget.ToString("0", new CultureInfo("en-US")) + " | " + GlobFunc.LocString("Upgrades/Player Level") + ": " + Globals.PlayerLvl + " | " + GlobFunc.LocString("Upgrades/Available Experience") + ": <color=#D9B77E>" + Globals.XP + GlobFunc.LocString("unit_XP");
        DateTxt.text = Globals.Date.ToString("D", new CultureInfo(LocalizationManager.CurrentLanguageCode)).ToUpper();
    }
    // Update is called once per frame
    void Update()
    {

    }
    public void HuntEdward()
    {
        // Mirrors BountyMenu.HuntBounty with bounty 29 fixed: the day is recorded, advanced and
        // saved before moving to the Perks scene.
        Globals.ActiveBounty = 29;
        Globals.LastAgencyDay = Globals.DayNum;
        Globals.DayHistory[Globals.DayNum] = 1;
        Globals.DayNum++;
        Standard.ins.SC.Save();
        Standard.ins.ChangeScene("Perks");
    }
    public void Practice()
    {
        // Trades a day for 30 XP without saving. Date is recomputed from DateDefault, so DayNum 10
        // gives DateDefault plus 10 days.
        Globals.XP += 30;
        Globals.DayNum++;
        Globals.Date = Globals.DateDefault.AddDays(Globals.DayNum);
        UpdateStats();
    }
    public void ReloadCheckpoint()
    {
        // Loads the checkpoint slot, which is the profile key with a c suffix (BountyData03c for
        // profile 3). It then switches back to the normal key and saves, copying the checkpoint
        // over the current profile before the scene reloads.
        Globals.ProfString = "BountyData" + Globals.ProfNum.ToString("00") + "c";
        Standard.ins.SC.Load();
        Globals.ProfString = "BountyData" + Globals.ProfNum.ToString("00");
        Standard.ins.SC.Save();
        Standard.ins.ChangeScene("Agency");
    }
}
