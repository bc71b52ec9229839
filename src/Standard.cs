/*
 * Acts as the scene's shared service object, which other scripts reach through the static ins
 * field. Start runs the startup sequence in this order: profile name, save load, optional fade-in,
 * input bindings, a persistent object kept across scene loads, post-processing overrides, Steam
 * identity, then time scale and frame settings. Update keeps stick dead zones set, ends a pending
 * sleep and handles editor-only shortcuts. Game speed changes, sleeps and scene changes all go
 * through SetGameSpeed, which ignores calls while a sleep counts down.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Audio;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using InControl;

public class Standard : MonoBehaviour {                                               //is set per scene

    /// <summary>
    /// Holds the first instance to run Start. Later instances destroy their component but still
    /// finish their own Start, which calls through this field.
    /// </summary>
    public static Standard ins;
    public SaveCode SC;
    GameObject FadeOut;
    public AudioMixer mixerMaster;
    public VolumeProfile Volume;

    LiftGammaGain VolumeLift;
    ColorAdjustments VolumeColorAdjust;

    public bool ach_unlockTest;
    int[] AchReqCount;
    string saveData;
    public GameObject PermanentThingsPrefab;
    public GameObject PermanentThings;
    public MenuBtnPrompts MBP;

    public Color[] Colors;
    public Color[] FogColors;
    public BountyInfo[] Bounties;

    public List<BountyInfo> AvailableBounties;
    public List<TerritoryInfo> Territories;
    public Item[] Items;
    public List<PerkInfo> Perks;

    public I2.Loc.LocParameters LocParam;

    void Start () 
    {
        if (ins == null) {
			ins = this;
		}
		else {
			Destroy (this);
		}

        // Runs only when no profile was chosen earlier. It defaults to profile 1, and the
        // two-digit format makes ProfString "BountyData01".
        if (Globals.ProfString == null)
        {
            Globals.ProfNum = 1;
            Globals.ProfString = "BountyData" + Globals.ProfNum.ToString("00");

        }

        Globals.Bounties = Bounties;

        ins.SC.Load();

        if (Globals.FadeIn == true)
        {
            Instantiate(Resources.Load("FadeFromBlack", typeof(GameObject)));
            Globals.FadeIn = false;
        }

        // Default bindings are built first, and a saved "Bindings" string in PlayerPrefs is then
        // loaded onto them.
        Globals.actions = MyCharacterActions.CreateWithDefaultBindings();
        if (PlayerPrefs.HasKey("Bindings"))
        {
            Globals.actions.Load(PlayerPrefs.GetString("Bindings"));
        }

        // Reuses the persistent object if an earlier scene already created it. Otherwise it spawns
        // one from the prefab, renames it so later Find calls match, and marks it to survive scene
        // loads.
        PermanentThings = GameObject.Find("PermanentThings");
        if (PermanentThings == null)
        {
            PermanentThings = Instantiate(PermanentThingsPrefab);
            PermanentThings.name = "PermanentThings";
            DontDestroyOnLoad(PermanentThings);
        }

        MBP = GameObject.Find("btnPrompts").GetComponent<MenuBtnPrompts>();

        LocParam = PermanentThings.GetComponent<I2.Loc.LocParameters>();


        // Both overrides must exist in the profile, and a missing one throws and stops the rest of
        // Start.
        if (Volume.TryGet<LiftGammaGain>(out VolumeLift) == false)
        {
            throw new System.NullReferenceException(nameof(VolumeLift));
        }

        if (Volume.TryGet<ColorAdjustments>(out VolumeColorAdjust) == false)
        {
            throw new System.NullReferenceException(nameof(VolumeColorAdjust));
        }

        VolumeLift.lift.Override(new Vector4(0.1f, 0.05f, 0f, 0f));
        VolumeColorAdjust.saturation.Override(0f);

        // Steam setup failures are caught and printed so the scene keeps loading, and SteamID and
        // UserName then keep whatever values they already had.
        if (Globals.Build == BuildVer.Steam)
        {
            try
            {
                Steamworks.SteamAPI.Init();
                Steamworks.CSteamID steamID = Steamworks.SteamUser.GetSteamID();

                Globals.SteamID = steamID.m_SteamID.ToString();
                Globals.UserName = Steamworks.SteamFriends.GetPersonaName();
                print("AppId: " + Steamworks.SteamApps.GetAppBuildId() + " | SteamId: " + Globals.SteamID + " | UserName: " + Globals.UserName);
            }
            catch (System.Exception e) { print("Couldn't init for some reason (steam is closed etc) Exception: " + e); }
        }
        else {
            Globals.SteamID = "000";
        }

        Globals.SceneName = SceneManager.GetActiveScene().name;
        print("------------------------------------------------------- SCENE: " + Globals.SceneName.ToUpper() + " -------------------------------------------------------");

        // Stored in tenths, as Options stores it: 10 gives 1.0.
        Globals.MouseSpeed = PlayerPrefs.GetInt("Options_MouseSpeed", 10) * 0.1f;
        // Resets the time scale to normal at each scene start and stores it as the permanent game
        // speed.
        SetGameSpeed(1, true);

        // The frame cap defaults to 60 and the vsync count to 1 when those options were never
        // saved.
        Application.targetFrameRate = PlayerPrefs.GetInt("Options_FPS", 60);
        QualitySettings.vSyncCount = PlayerPrefs.GetInt("Options_Vsync", 1);

    }

    /// <summary>
    /// -10 means no sleep is in progress, and a positive value is the seconds of sleep left. A
    /// value between those two means the countdown has just ended.
    /// </summary>
    public float SleepTimer = -10;

    void Update()
    {

        Globals.device = InControl.InputManager.ActiveDevice;

        // Writes the dead zones only when the active device's lower value differs, so an unchanged
        // device is not rewritten every frame.
        if (Globals.device.LeftStick.LowerDeadZone != 0.1f)
        {
            Globals.device.LeftStick.LowerDeadZone = 0.1f;
            Globals.device.LeftStick.UpperDeadZone = 0.9f;
            Globals.device.RightStick.LowerDeadZone = 0.1f;
            Globals.device.RightStick.UpperDeadZone = 0.9f;
        }

        // Counts with unscaled time because a sleep sets timeScale to 0, and scaled delta time
        // would then never advance.
        if (SleepTimer > 0) { SleepTimer -= Time.unscaledDeltaTime; } //simple hacky deltatime periodic sleep timer
        else
        {
            // On the first frame after the countdown ends, this restores the saved permanent speed
            // and returns to the idle marker, so it runs once.
            if (SleepTimer > -10)
            {
                SetGameSpeed(Globals.GameSpeed, true);
                SleepTimer = -10;
            }
        }

        if (Application.isEditor == true)
        {
            if (Input.GetKeyUp(KeyCode.Alpha1))
            {
                SetGameSpeed(1);
            }
            if (Input.GetKeyUp(KeyCode.Alpha2))
            {
                SetGameSpeed(4);
            }

            // Shift+H toggles the debug option between 0 and 1.
            if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyUp(KeyCode.H))
            {
                if (PlayerPrefs.GetInt("Options_Debug", 0) == 0)
                {
                    PlayerPrefs.SetInt("Options_Debug", 1);
                }
                else
                {
                    PlayerPrefs.SetInt("Options_Debug", 0);
                }
            }

            // Shift+M mutes the music when it is above -80 dB, and otherwise sets it to full
            // volume 10. The mixer value is then rebuilt from the stored option.
            if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyUp(KeyCode.M))
            {
                mixerMaster.GetFloat("MusicVol", out float matVal);

                if (matVal > -80f)
                {
                    PlayerPrefs.SetInt("Options_VolumeMusic", 0);
                }
                else
                {
                    PlayerPrefs.SetInt("Options_VolumeMusic", 10);
                }


                if (PlayerPrefs.GetInt("Options_VolumeMusic") == 0)
                {
                    mixerMaster.SetFloat("MusicVol", -80f);

                }
                else
                {
                    // Converts the 0-10 option to decibels: 10 gives log10(1.0)*20 = 0 dB, and 5
                    // gives log10(0.5)*20 ≈ -6 dB.
                    mixerMaster.SetFloat("MusicVol", Mathf.Log10(PlayerPrefs.GetInt("Options_VolumeMusic") * 0.1f) * 20);
                }
                print("Debug: MusicVol: " + PlayerPrefs.GetInt("Options_VolumeMusic").ToString());
            }
        }
    }

    public void ChangeScene(string s)
    {
        SetGameSpeed(1);

        // Repeated calls while a fader exists do not start another fade, and the new fader is
        // given the destination scene name.
        if (FadeOut == null)
        {
            SetGameSpeed(1);
            FadeOut = Instantiate(Resources.Load("FadeToBlack", typeof(GameObject))) as GameObject;
            FadeOut.GetComponent<ScreenFader>().Destination = s;
        }


        // Unpauses only when leaving the Game scene.
        if (SceneManager.GetActiveScene().name == "Game")
        {
            Globals.Paused = false;
        }

    }
    /// <summary>
    /// Permanent calls also record the speed in Globals.GameSpeed, which Update restores after a
    /// sleep. The fixed timestep scales with the time scale, so speed 4 gives 0.04 s and speed 0
    /// gives 0.
    /// </summary>
    public void SetGameSpeed(float f, bool SetPermanent = true)
    {
        if (SleepTimer < 0)
        {
            if (SetPermanent == true)
            {
                Globals.GameSpeed = f;
            }

            Time.timeScale = f;
            Time.fixedDeltaTime = 0.01f * Time.timeScale;
        }
    }

    //-----------------------------------Very simple sleep method-------------------------------------
    public void Sleep(float f)
    {
        // Freezes time without overwriting the stored game speed, then starts the countdown that
        // Update uses to restore it. During a running sleep the speed call is ignored, but the
        // timer is still reset to f.
        SetGameSpeed(0, false);
        SleepTimer = f;
    }

    public void ShowBtns(string s)
    {
        MBP.ShowBtns(s);
    }

    /// <summary>
    /// Maps a day count to a month number by fixed ranges: below 31 gives 1, 31-61 gives 2, 62-91
    /// gives 3, 92-122 gives 4, and 123 and up gives 5. For example, day 45 gives 2.
    /// </summary>
    public int GetMonthFromDay(int day)
    {
        int m = 1;
        if (day >= 31 && day <= 61)
        {
            m = 2;
        }
        if (day >= 62 && day <= 91)
        {
            m = 3;
        }
        if (day >= 92 && day <= 122)
        {
            m = 4;
        }
        if (day >= 123)
        {
            m = 5;
        }
        return m;
    }

    /// <summary>
    /// Returns the first exact name match in a depth-first walk over parent and its active
    /// descendants, with parent included, and null when nothing matches.
    /// </summary>
    public Transform FindChildByName(Transform parent, string name)
    {
        Transform tempTrans = null;
        Transform[] trans = parent.GetComponentsInChildren<Transform>();
        foreach (Transform t in trans)
        {
            if (t.name == name)
            {
                tempTrans = t;
                break;
            }
        }
        return tempTrans;
    }

    /// <summary>
    /// The named object must be findable and must carry a HoverCode. Its click listeners are
    /// cleared, the event is set to null, and every child Text label turns grey.
    /// </summary>
    public void DisableButton(string str)
    {
        GameObject.Find(str).GetComponent<HoverCode>().UE_Click.RemoveAllListeners();
        GameObject.Find(str).GetComponent<HoverCode>().UE_Click = null;
        foreach (Text t in GameObject.Find(str).GetComponentsInChildren<Text>())
        {
            t.color = Color.gray;
        }
    }

    /// <summary>
    /// Checks Steam's stored state first through TestAchievement, which writes ach_unlockTest, and
    /// only an unachieved ID is set and stored. Any exception thrown along the way is caught and
    /// printed.
    /// </summary>
    public void UnlockSteamAchievement(string ID)
    {
        print("trying to unlock Steam achievement: " + ID);
        try
        {
            TestAchievement(ID);
            if (ach_unlockTest == false)
            {
                Steamworks.SteamUserStats.SetAchievement(ID);
                Steamworks.SteamUserStats.StoreStats();
            }
        }
        catch
        {
            print("...but it didnt work for some reason.");
        }
    }

    public void TestAchievement(string ID)
    {
        Steamworks.SteamUserStats.GetAchievement(ID, out ach_unlockTest);

        print("achievement " + ID + " achieved already: " + ach_unlockTest);
    }
}
