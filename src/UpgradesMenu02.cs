/*
 * Runs an upgrade screen for four stats, with one button per level. SetCat picks a category and
 * ShowInfo picks a level, setting the price and the info header, text and image. SetCat has to
 * come first because ShowInfo builds its texts and image index from the category. A purchase
 * succeeds only when the selected level is the next level of its stat and XP covers the price. It
 * then calls UpdateStats to redraw markers, colours and counts, and IncreaseStat to start a timed
 * animation that Update steps through while menu input is off.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class UpgradesMenu02 : MonoBehaviour
{
    public AgencyCode AC;
    public Sounds Sounds;
    /// <summary>
    /// A value of 10 or more means no animation is running. IncreaseStat sets it to 0, and Update
    /// advances it through its phases.
    /// </summary>
    private float AnimTimer = 10;

    int cat; int lvl; int item; 
    public string[] Cats;
    public int AvailableUpgrades;
    public GameObject SpeedCurrent; public GameObject PerceptionCurrent; public GameObject AimCurrent; public GameObject NegotiationCurrent;
    public GameObject[] SpeedBtns; public GameObject[] PerceptionBtns; public GameObject[] AimBtns; public GameObject[] NegotiationBtns;
    /// <summary>
    /// The price of the level ShowInfo selected, which the purchase methods charge.
    /// </summary>
    int Price;
    /// <summary>
    /// PlayerLvlNums has one child per player level, and PlayerLvl is moved onto the child at the
    /// current level's index.
    /// </summary>
    public RectTransform PlayerLvl; public Transform PlayerLvlNums;
    public TextMeshProUGUI UpgradeBtnTxt;
    /// <summary>
    /// Indexed by a stat's level, 0 to 5, to give the x position of that stat's current marker. It
    /// needs at least six entries.
    /// </summary>
    public float[] LvlXPos;
    public TextMeshProUGUI InfoHeader;
    public TextMeshProUGUI InfoText;
    public TextMeshProUGUI XPtxt;
    public GameObject PerksMenu;
    public GameObject PerksList;
    public TextMeshProUGUI PerksTxt; public TextMeshProUGUI PerksCount; public GameObject PerksDisplayPrefab; public Transform PerksParent;

    [TextArea] public string[] AdditionalInfo;
    public GameObject[] InfoImgs; public Transform InfoImgsParent;

    public Animator HorseGallopAC;
    
    // Start is called before the first frame update
    void Start()
    {
        InfoHeader.text = "";
        InfoText.text = "";
        SetCat(1);
        ShowInfo(1);
        // Snaps the marker onto the current level without animating. Update only animates after a
        // purchase.
        PlayerLvl.anchoredPosition = PlayerLvlNums.GetChild(Globals.PlayerLvl).GetComponent<RectTransform>().anchoredPosition;
        print("PlayerSpeed: " + Globals.PlayerSpeed + " / PlayerPerception: " + Globals.PlayerPerception + 
            " / PlayerAim: " + Globals.PlayerAim + " / PlayerNegotiation: " + Globals.PlayerNegotiation);
    }

    public void UpdateStats(bool Save = true)
    {
        // Recounted from zero below. Each stat adds one for an affordable next level.
        AvailableUpgrades = 0;
        // The loop below prices every level in this local, so the selected level's price stays.
        int Price;

        SpeedCurrent.GetComponent<RectTransform>().anchoredPosition = 
            new Vector2(LvlXPos[(int)Globals.PlayerSpeed], SpeedCurrent.GetComponent<RectTransform>().anchoredPosition.y);

        PerceptionCurrent.GetComponent<RectTransform>().anchoredPosition = 
            new Vector2(LvlXPos[(int)Globals.PlayerPerception], PerceptionCurrent.GetComponent<RectTransform>().anchoredPosition.y);

        AimCurrent.GetComponent<RectTransform>().anchoredPosition =
            new Vector2(LvlXPos[(int)Globals.PlayerAim], AimCurrent.GetComponent<RectTransform>().anchoredPosition.y);

        NegotiationCurrent.GetComponent<RectTransform>().anchoredPosition =
            new Vector2(LvlXPos[(int)Globals.PlayerNegotiation], NegotiationCurrent.GetComponent<RectTransform>().anchoredPosition.y);

        // The third child of each marker shows the level number, or the localized max text at
        // level 5.
        if (Globals.PlayerSpeed < 5)
            SpeedCurrent.transform.GetChild(2).GetComponent<TextMeshProUGUI>().text =
                Globals.PlayerSpeed.ToString();
        else
            SpeedCurrent.transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = GlobFunc.LocString("Upgrades/Max");

        if (Globals.PlayerPerception < 5)
            PerceptionCurrent.transform.GetChild(2).GetComponent<TextMeshProUGUI>().text =
                Globals.PlayerPerception.ToString();
        else
            PerceptionCurrent.transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = GlobFunc.LocString("Upgrades/Max");

        if (Globals.PlayerAim < 5)
            AimCurrent.transform.GetChild(2).GetComponent<TextMeshProUGUI>().text =
                Globals.PlayerAim.ToString();
        else
            AimCurrent.transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = GlobFunc.LocString("Upgrades/Max");

        if (Globals.PlayerNegotiation < 5)
            NegotiationCurrent.transform.GetChild(2).GetComponent<TextMeshProUGUI>().text =
                Globals.PlayerNegotiation.ToString();
        else
            NegotiationCurrent.transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = GlobFunc.LocString("Upgrades/Max");


        // For each slot a from 0 to 5, slots at or below a stat's level get Colors[1]. Higher
        // slots cost (a-1)*100 clamped to 50..1000, so slot 1 costs 50 and slot 5 costs 400. A
        // slot turns Colors[4] and counts as available only if XP covers it and a is below
        // level+2, which for whole-number levels is the next slot alone. Otherwise it gets
        // Colors[3]. Each button array needs at least six entries.
        for (int a = 0; a < 6; a++)
        {
            if (a > Globals.PlayerSpeed)
            {
                Price = Mathf.Clamp(((a-1) * 100),50,1000);
                if (Globals.XP >= Price && a < (Globals.PlayerSpeed + 2))
                {
                    SpeedBtns[a].GetComponent<Image>().color = Standard.ins.Colors[4];
                    AvailableUpgrades += 1;
                }
                else SpeedBtns[a].GetComponent<Image>().color = Standard.ins.Colors[3];
            }
            else SpeedBtns[a].GetComponent<Image>().color = Standard.ins.Colors[1];

            if (a > Globals.PlayerPerception)
            {
                Price = Mathf.Clamp(((a-1) * 100), 50, 1000);
                if (Globals.XP >= Price && a < (Globals.PlayerPerception + 2))
                {
                    PerceptionBtns[a].GetComponent<Image>().color = Standard.ins.Colors[4];
                    AvailableUpgrades += 1;
                }
                else PerceptionBtns[a].GetComponent<Image>().color = Standard.ins.Colors[3];
            }
            else PerceptionBtns[a].GetComponent<Image>().color = Standard.ins.Colors[1];

            if (a > Globals.PlayerAim)
            {
                Price = Mathf.Clamp(((a-1) * 100), 50, 1000);
                if (Globals.XP >= Price && a < (Globals.PlayerAim + 2))
                {
                    AimBtns[a].GetComponent<Image>().color = Standard.ins.Colors[4];
                    AvailableUpgrades += 1;
                }
                else AimBtns[a].GetComponent<Image>().color = Standard.ins.Colors[3];
            }
            else AimBtns[a].GetComponent<Image>().color = Standard.ins.Colors[1];

            if (a > Globals.PlayerNegotiation)
            {
                Price = Mathf.Clamp(((a-1) * 100), 50, 1000);
                if (Globals.XP >= Price && a < (Globals.PlayerNegotiation + 2))
                {
                    NegotiationBtns[a].GetComponent<Image>().color = Standard.ins.Colors[4];
                    AvailableUpgrades += 1;
                }
                else NegotiationBtns[a].GetComponent<Image>().color = Standard.ins.Colors[3];
            }
            else NegotiationBtns[a].GetComponent<Image>().color = Standard.ins.Colors[1];

        }

        XPtxt.text = GlobFunc.LocString("Upgrades/Available Experience") + ": <color=#614750>" + Globals.XP.ToString() + GlobFunc.LocString("unit_XP") + "</color>";

        // With Save false, the data is neither saved nor reloaded, but AgencyCode still refreshes.
        if (Save)
        {
            Standard.ins.SC.Save();
            Standard.ins.SC.Load();
        }
        AC.UpdateStats();

        // The count is added in brackets only when at least one upgrade is affordable.
        if (AvailableUpgrades > 0)
            UpgradeBtnTxt.text = GlobFunc.LocString("Agency/Upgrades") + " (" + AvailableUpgrades.ToString() + ")";
        else
            UpgradeBtnTxt.text = GlobFunc.LocString("Agency/Upgrades");

        // The perks and rerolls text stays blank while no perks are left.
        if (Globals.PerksCount > 0)
            PerksCount.text = GlobFunc.LocString("PerkSelect/Perks") + ": " + Globals.PerksCount.ToString() 
                + "\n" + GlobFunc.LocString("PerkSelect/Rerolls") + ": " + Globals.PerksReroll.ToString();
        else
            PerksCount.text = "";
    }


    /// <summary>
    /// Starting the timer at 0 begins the animation in Update. MenuInteract stays off until
    /// Update's last phase turns it back on.
    /// </summary>
    void IncreaseStat()
    {
        AnimTimer = 0;
        GetComponent<MenuInteract>().enabled = false;
        Sounds.PlayAudioClip(5);
    }

    // Update is called once per frame
    void Update()
    {

        // In the first phase, the marker slides from the previous level's number to the current
        // one. Vector2.Lerp clamps its factor, so with AnimTimer*5 it arrives after 0.2 s and
        // holds until 0.3 s. PlayerLvl must be at least 1 here.
        if (AnimTimer < 0.3f)
        {
            AnimTimer += Time.deltaTime;
            PlayerLvl.anchoredPosition = Vector2.Lerp(PlayerLvlNums.GetChild(Globals.PlayerLvl - 1).GetComponent<RectTransform>().anchoredPosition,
                PlayerLvlNums.GetChild(Globals.PlayerLvl).GetComponent<RectTransform>().anchoredPosition, AnimTimer * 5);
        }
        else if (AnimTimer > 0.3f && AnimTimer < 1)
        {
            // Runs on one frame only. Levels 5, 10, 15 and 20 get clip 7 and the perks count
            // animation, and other levels get clip 6. Jumping to 1.01 moves straight to a wait of
            // about 0.7 s.
            if (Globals.PlayerLvl == 5 || Globals.PlayerLvl == 10 || Globals.PlayerLvl == 15 || Globals.PlayerLvl == 20)
            {
                Sounds.PlayAudioClip(7);
                PerksCount.GetComponent<Animation>().Play();
            }
            else Sounds.PlayAudioClip(6);
            AnimTimer = 1.01f;
        }
        else if (AnimTimer > 1f && AnimTimer < 1.7f)
        {
            AnimTimer += Time.deltaTime;
        }
        else if (AnimTimer < 10)
        {
            // The last phase runs once: input is restored and the timer parks at the idle value
            // 10.
            GetComponent<MenuInteract>().enabled = true;
            AnimTimer = 10;
        }
    }

    /// <summary>
    /// Setup is called only after the perks menu has been activated. This menu then stays hidden.
    /// </summary>
    void GoToPerks()
    {
        PerksMenu.SetActive(true);
        gameObject.SetActive(false);
        PerksMenu.GetComponent<Perks>().Setup();
    }

    // Selecting Upgrades
    public void IncreaseSpeed()
    {
        // The level picked in ShowInfo must be exactly one above speed. With speed 2 and
        // ShowInfo(3), 200 XP is taken and speed becomes 3. UpdateStats runs before IncreaseStat,
        // so colours and counts already show the new level.
        if ((lvl == (Globals.PlayerSpeed+1)) && (Globals.XP >= Price) && (Globals.PlayerSpeed < 5))
        {
            Globals.XP -= Price;
            Globals.PlayerSpeed += 1;
            UpdateStats();
            IncreaseStat();
        }
    }

    public void IncreasePerception()
    {
        if ((lvl == (Globals.PlayerPerception + 1)) && (Globals.XP >= Price) && (Globals.PlayerPerception < 5))
        {
            Globals.XP -= Price;
            Globals.PlayerPerception += 1;
            UpdateStats();
            IncreaseStat();
        }
    }

    public void IncreaseAim()
    {
        if ((lvl == (Globals.PlayerAim + 1)) && (Globals.XP >= Price) && (Globals.PlayerAim < 5))
        {
            Globals.XP -= Price;
            Globals.PlayerAim += 1;
            UpdateStats();
            IncreaseStat();
        }
    }

    public void IncreaseNegotiation()
    {
        if ((lvl == (Globals.PlayerNegotiation + 1)) && (Globals.XP >= Price) && (Globals.PlayerNegotiation < 5))
        {
            Globals.XP -= Price;
            Globals.PlayerNegotiation += 1;
            UpdateStats();
            IncreaseStat();
        }
    }

    // Info cat and lvl selection
    public void SetCat(int i)
    {
        cat = i;
    }


    public void ShowInfo(int l)
    {
        // Uses the same formula as UpdateStats. Level 1 costs 50 because 0 is raised to the
        // minimum, and level 4 costs 300.
        Price = Mathf.Clamp(((l-1) * 100), 50, 1000);
        // item joins the digits of cat and lvl, so category 2 at level 3 gives 23. InfoImgs must
        // have an entry at that index.
        lvl = l; item = Convert.ToInt32(cat.ToString() + lvl.ToString());
        // Cats is indexed by cat directly to build the localization keys for the header and the
        // text.
        InfoHeader.text = GlobFunc.Loc("Upgrades/" + Cats[cat]) + " " + GlobFunc.LocString("unit_Lvl") + " " + lvl.ToString() +
            "   (<color=#614750>" + Price.ToString() + GlobFunc.LocString("unit_XP") + "</color>)";
        InfoText.text = GlobFunc.Loc("Upgrades/" + Cats[cat] + lvl.ToString());
        

        // Hides every other image under the parent, then shows the selected one.
        for (int a = 0; a < InfoImgsParent.childCount; a++)
        {
            if (InfoImgsParent.GetChild(a).gameObject != InfoImgs[item])
                InfoImgsParent.GetChild(a).gameObject.SetActive(false);
        }
        InfoImgs[item].SetActive(true);

        // Category 1 also sets the gallop animation speed: level 3 gives 0.7.
        if (cat == 1)
            HorseGallopAC.speed = 0.4f + (float)lvl * 0.1f;
    }





}
