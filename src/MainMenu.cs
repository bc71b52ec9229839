/*
 * Drives the title screen: it fills each save-slot button with a summary of its profile, fades the
 * menu after a stretch without input, and starts or resumes a profile when a slot is picked. A
 * profile is read by setting Globals.ProfString and calling Standard.ins.SC.Load, which fills
 * Globals. As a result, SetBtns and LoadProf both leave Globals holding the last slot they loaded.
 * A new profile has its bounty traits dealt from TraitsList and is saved before the intro scene
 * starts.
 */
using I2.Loc;
using InControl;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    public GameObject[] SaveBtn;
    private float MenuTimer;
    /// <summary>
    /// Seconds without input before the fade begins; the fade itself then takes five more seconds.
    /// </summary>
    private float FadeOutTime = 15;
    private GameObject MenuCanvas;
    private CanvasGroup LogoCanvasGroup;
    public List<string> TraitsList;
    public TextMeshProUGUI CopyrightTxt;

    // Start is called before the first frame update
    private void Start()
    {
        MenuCanvas = GameObject.Find("MenuCanvas");
        LogoCanvasGroup = GameObject.Find("LogoCanvas").GetComponent<CanvasGroup>();
        SetBtns();

        // Every visit to the menu resets the ending choice to 1.
        Globals.Ending = 1;
        Standard.ins.MBP.ShowBtns("Select");
        if (!GameObject.Find("MusicMainTheme").GetComponent<AudioSource>().isPlaying)
        {
            GameObject.Find("MusicMainTheme").GetComponent<AudioLoop>().Play();
        }
        if (PlayerPrefs.GetInt("Options_VolumeMusic", 10) == 0)
        {
            GameObject.Find("StingerMenu").GetComponent<AudioSource>().Play();
        }

        // Counts sessions that reach this menu, starting at 1 when the key is absent.
        if (PlayerPrefs.HasKey("SessionsRun"))
            PlayerPrefs.SetInt("SessionsRun", PlayerPrefs.GetInt("SessionsRun") + 1);
        else
            PlayerPrefs.SetInt("SessionsRun", 1);

        string path;
        if (Application.isEditor)
            path = "Assets/Resources/buildDate.txt";
        else
            path = "buildDate.txt";
        //Read from the file
        StreamReader reader = new StreamReader(path);
        string updateStr = reader.ReadToEnd();

        string title = "Bounty Trail";
        if (Globals.SpecialBuild == "demo")
            title = "Bounty Trail Demo";
        CopyrightTxt.text = title + " (" + updateStr + ") - Harbor Lantern Studio";
        reader.Close();

        Cursor.visible = false;
    }

    // Update is called once per frame
    private void Update()
    {
        if (MenuCanvas.activeSelf)
        {
            MenuTimer += Time.deltaTime;

            // Any key or any activity on the active input device restarts the idle count.
            if (Globals.device.IsActive || Input.anyKeyDown)
                MenuTimer = 0;

            if (MenuTimer > FadeOutTime)
            {
                // While faded, menu navigation is off and prompts are hidden; any input restores
                // both in the next frame through the else branch.
                MenuCanvas.GetComponent<MenuInteract>().enabled = false;
                // Alpha falls from 1 to 0 over the five seconds after FadeOutTime. For example, at
                // MenuTimer 17.5 it is (20 - 17.5) * 0.2 = 0.5.
                float f = ((FadeOutTime + 5) - MenuTimer) * 0.2f;
                MenuCanvas.GetComponent<CanvasGroup>().alpha = f;
                LogoCanvasGroup.alpha = f;
                Standard.ins.ShowBtns("");
            }
            else
            {
                MenuCanvas.GetComponent<MenuInteract>().enabled = true;
                MenuCanvas.GetComponent<CanvasGroup>().alpha = 1;
                LogoCanvasGroup.alpha = 1;
                Standard.ins.ShowBtns("Select");
            }
        }

        //hold left shift and press 8, 9 or 0 to skip to test scenes
        if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyUp(KeyCode.Alpha8))
        {
            Standard.ins.MBP.ShowBtns("");
            Standard.ins.ChangeScene("TrailerScene3");
        }
        if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyUp(KeyCode.Alpha9))
        {
            Standard.ins.MBP.ShowBtns("");
            Standard.ins.ChangeScene("CombatTest");
        }
        if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyUp(KeyCode.Alpha0))
        {
            Standard.ins.MBP.ShowBtns("");
            Standard.ins.ChangeScene("TrailerScene2");
        }
    }

    private void SetBtns()
    {
        // Slot 0 is skipped, and SaveBtn[i] maps to profile "BountyData" plus i as two digits, so
        // i = 1 reads BountyData01.
        for (int i = 1; i < SaveBtn.Length; i++)
        {
            Globals.ProfString = "BountyData" + i.ToString("00");
            // Load overwrites Globals, so every field read below belongs to slot i.
            Standard.ins.SC.Load();

            // A slot with no missions played is shown as a new game, with an empty second line.
            if (Globals.StatMissions == 0)
            {
                SaveBtn[i].transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "[ " + GlobFunc.LocString("Menu/NewGame").ToUpper() + " ]";
                SaveBtn[i].transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = "";
            }
            else
            {
                string s = "";
                if (Globals.Cheats)
                    s += " [ " + GlobFunc.LocString("Menu/Cheats").ToUpper() + " ]";

                // The first line shows the level as two digits, a cheats tag if set, and the
                // in-game date in the current language's month-day pattern. The second line lists
                // the four upgrade stats.
                SaveBtn[i].transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = ("Lvl " + Globals.PlayerLvl.ToString("00")) + s + " / " + Globals.Date.ToString("M", new CultureInfo(LocalizationManager.CurrentLanguageCode)) + "\n";
                SaveBtn[i].transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = GlobFunc.LocString("Upgrades/Speed") + ": " + Globals.PlayerSpeed + " | " + GlobFunc.LocString("Upgrades/Perception") + ": " + Globals.PlayerPerception + " | " + GlobFunc.LocString("Upgrades/Aim") + ": " + Globals.PlayerAim + " | " + GlobFunc.LocString("Upgrades/Negotiation") + ": " + Globals.PlayerNegotiation;
            }

            //story complete
            if (Globals.SpecialBuild == "" && Globals.DayNum > 121 || Globals.SpecialBuild == "demo" && Globals.DayNum > 29)
            {
                // Because && binds tighter than ||, each build type has its own limit: past day
                // 121 in the full build or day 29 in the demo, the label is replaced.
                SaveBtn[i].transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "[ " + GlobFunc.LocString("Menu/StoryComplete").ToUpper() + " ]";
            }
        }

        // The current database version is stored after all slots have been read.
        PlayerPrefs.SetInt("DataBaseVer", Globals.DataBaseVersion);
    }

    public void LoadProf(int i)
    {
        Globals.ProfNum = i;
        // Uses the same slot naming as SetBtns, so LoadProf(3) opens BountyData03.
        Globals.ProfString = "BountyData" + i.ToString("00");
        Standard.ins.SC.Load();

        bool Load = true;
        // A finished story leaves the slot loaded but starts no scene and stops no music.
        if (Globals.SpecialBuild == "" && Globals.DayNum > 121 || Globals.SpecialBuild == "demo" && Globals.DayNum > 29)
            Load = false;

        if (Load)
        {
            if (Globals.StatMissions == 0)
            {
                // A new game starts on day 1.
                Globals.DayNum = 1;
                print("Setting traits...");
                // The first eight bounties draw traits only from the first eight list entries,
                // removing each pick.
                for (int n = 0; n < 8; n++)
                {
                    // Integer Range excludes its upper bound, and the bound drops by one per pick
                    // as entries are removed. For example, at n = 3, k is 0 to 4, the five of the
                    // first eight entries still unused.
                    int k = UnityEngine.Random.Range(0, 8 - n);
                    Globals.Bounties[n].Trait = TraitsList[k];
                    // Removing each pick keeps traits unique across bounties, and it shrinks this
                    // component's own TraitsList for the rest of the scene.
                    TraitsList.RemoveAt(k);
                }
                // Bounties from index 8 up to four before the end draw from whatever remains.
                // Bounties 27, 28 and 30 then get fixed traits, overwriting any drawn value.
                for (int n = 8; n < Globals.Bounties.Length - 4; n++)
                {
                    int k = UnityEngine.Random.Range(0, TraitsList.Count);
                    Globals.Bounties[n].Trait = TraitsList[k];
                    TraitsList.RemoveAt(k);
                }
                Globals.Bounties[27].Trait = "Dangerous";
                Globals.Bounties[28].Trait = "Camp";
                Globals.Bounties[30].Trait = "Dangerous";

                // Saving before the scene change makes the dealt traits part of the profile.
                Standard.ins.SC.Save();
                Standard.ins.ChangeScene("Intro");
                GameObject.Find("EdwardTheme").GetComponent<AudioLoop>().Play();
            } else
                Standard.ins.ChangeScene("Agency");

            // Both new and resumed games record the current day as the last agency day.
            Globals.LastAgencyDay = Globals.DayNum;
            GameObject.Find("MusicMainTheme").GetComponent<AudioLoop>().FadeOut();
        }
    }

    public void DeleteFile(int i)
    {
        Globals.ProfNum = i;
        Globals.ProfString = "BountyData" + i.ToString("00");
        // ResetProgress acts on the profile chosen above. SetBtns then reloads every slot to
        // refresh the labels, leaving Globals.ProfString on the last slot.
        Standard.ins.SC.ResetProgress();
        SetBtns();
    }
}
