/*
 * Restores each saved setting at startup, applies it, and lets menu buttons step settings one at a
 * time. Start reads every PlayerPrefs key with a default and passes it to the matching Set method.
 * Each Set method writes the value back, updates its button's children or label, and pushes the
 * value into Globals, the AudioMixer, Screen, QualitySettings or Application. The button handlers
 * keep no state of their own. They read the current value from PlayerPrefs and call the Set method
 * with the next one, so keys they read without a default count as 0 until Start has stored them.
 */
using UnityEngine;
using UnityEngine.Audio;
using TMPro;
using System.Collections.Generic;
using System;

public class Options : MonoBehaviour
{
    /// <summary>
    /// Each button's first child objects stand for the option's states; the Set methods switch
    /// those children on and off or write into a TextMeshProUGUI on one of them.
    /// </summary>
    public GameObject btnScreenshake, btnVibration, btnMouseSpeed, btnGamepadMove;
    public AudioMixer mixerMaster;
    public GameObject btnVolume, btnVolumeSound, btnVolumeMusic, btnResolution,btnFullscreen, btnFPS,btnCamMode;
    /// <summary>
    /// Distinct width and height pairs from Screen.resolutions, filled on the first SetResolution
    /// call; the saved Options_Resolution index points into this list.
    /// </summary>
    List<Vector2> Reso = new List<Vector2>();
    Resolution[] Res;
    void Start()
    {
        // Defaults are shake, vibration and fullscreen on, mouse factor 1.0, volumes at 10 (0 dB),
        // the last listed resolution, 60 FPS, direct gamepad movement and the Normal camera.
        SetScreenshake(PlayerPrefs.GetInt("Options_Screenshake", 1));
        SetVibration(PlayerPrefs.GetInt("Options_Vibration", 1));
        SetMouseSpeed(PlayerPrefs.GetInt("Options_MouseSpeed", 10));
        SetGamepadMove(PlayerPrefs.GetString("Options_GamepadMove", "GamepadDirect"));
        SetVolume(PlayerPrefs.GetInt("Options_Volume", 10));
        SetVolumeSound(PlayerPrefs.GetInt("Options_VolumeSound", 10));
        SetVolumeMusic(PlayerPrefs.GetInt("Options_VolumeMusic", 10));
        SetResolution(PlayerPrefs.GetInt("Options_Resolution", Screen.resolutions.Length - 1));
        SetFullscreen(PlayerPrefs.GetInt("Options_Fullscreen", 1));
        SetFPS(PlayerPrefs.GetInt("Options_FPS", 60));
        SetCamMode(PlayerPrefs.GetString("Options_CamMode", "Normal"));
    }

    /// <summary>
    /// Shows exactly one of the first two children, the one whose index equals the stored value, so
    /// i must be 0 or 1.
    /// </summary>
    void ToggleOnOff(GameObject btn, int i)
    {
        btn.transform.GetChild(0).gameObject.SetActive(false);
        btn.transform.GetChild(1).gameObject.SetActive(false);
        btn.transform.GetChild(i).gameObject.SetActive(true);
    }

    /// <summary>
    /// A missing key counts as on, so the first press turns screen shake off.
    /// </summary>
    public void Screenshake()
    {
        if (PlayerPrefs.GetInt("Options_Screenshake", 1) == 1)
        {
            SetScreenshake(0);
        }
        else
        {
            SetScreenshake(1);
        }
    }
    public void SetScreenshake(int i)
    {
        ToggleOnOff(btnScreenshake, i);
        PlayerPrefs.SetInt("Options_Screenshake", i);
        if (i == 1)
        {
            Globals.ScreenShake = true;
        }
        else
        {
            Globals.ScreenShake = false;
        }
    }
    public void Vibration()
    {
        if (PlayerPrefs.GetInt("Options_Vibration", 1) == 1)
        {
            SetVibration(0);
        }
        else
        {
            SetVibration(1);
        }
    }

    public void SetVibration(int i)
    {
        ToggleOnOff(btnVibration, i);
        PlayerPrefs.SetInt("Options_Vibration", i);
        if (i == 1)
        {
            Globals.Vibration = true;
        }
        else
        {
            Globals.Vibration = false;
        }
    }

    /// <summary>
    /// An i of 0 steps down and any other value steps up, keeping the stored speed between 1 and 20
    /// (factors 0.1 to 2.0).
    /// </summary>
    public void MouseSpeed(int i)
    {
        if (i == 0)
        {
            if (PlayerPrefs.GetInt("Options_MouseSpeed") > 1)
            {
                SetMouseSpeed((System.Math.Abs(PlayerPrefs.GetInt("Options_MouseSpeed") - 1)));
            }
        }
        else
        {
            if (PlayerPrefs.GetInt("Options_MouseSpeed") < 20)
            {
                SetMouseSpeed((System.Math.Abs(PlayerPrefs.GetInt("Options_MouseSpeed") + 1)));
            }
        }
    }
    public void SetMouseSpeed(int i)
    {
        PlayerPrefs.SetInt("Options_MouseSpeed", i);
        // The stored integer is in tenths: 10 gives Globals.MouseSpeed 1.0 and the label "< 1 >",
        // while 15 gives 1.5.
        Globals.MouseSpeed = PlayerPrefs.GetInt("Options_MouseSpeed") * 0.1f;
        btnMouseSpeed.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = "< " + (i / 10f).ToString() + " >";
    }
    /// <summary>
    /// Any stored string other than GamepadDirect, including a missing key, switches to
    /// GamepadDirect.
    /// </summary>
    public void GamepadMove()
    {
        if (PlayerPrefs.GetString("Options_GamepadMove") == "GamepadDirect")
        {
            SetGamepadMove("GamepadCursor");
        }
        else
        {
            SetGamepadMove("GamepadDirect");
        }
    }

    public void SetGamepadMove(string str)
    {
        PlayerPrefs.SetString("Options_GamepadMove", str);
        btnGamepadMove.transform.GetChild(0).gameObject.SetActive(false);
        btnGamepadMove.transform.GetChild(1).gameObject.SetActive(false);
        if (str == "GamepadDirect")
        {
            btnGamepadMove.transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            btnGamepadMove.transform.GetChild(1).gameObject.SetActive(true);
        }
        
        Globals.GamepadCtrlMode = str;
        // The control type follows the new gamepad mode only when the mouse is not the active
        // input; otherwise the mode is just kept in Globals.GamepadCtrlMode.
        if (Globals.CtrlType != "Mouse")
        {
            Globals.CtrlType = Globals.GamepadCtrlMode;
        }
    }
    /// <summary>
    /// An i of 0 steps down and any other value steps up, stopping at 0 and 10; VolumeSound and
    /// VolumeMusic work the same way.
    /// </summary>
    public void Volume(int i)
    {
        if (i == 0)
        {
            if (PlayerPrefs.GetInt("Options_Volume") != 0)
            {
                SetVolume(PlayerPrefs.GetInt("Options_Volume") - 1);
            }
        }
        else
        {
            if (PlayerPrefs.GetInt("Options_Volume") != 10)
            {
                SetVolume(PlayerPrefs.GetInt("Options_Volume") + 1);
            }
        }
    }
    public void SetVolume(int i)
    {
        PlayerPrefs.SetInt("Options_Volume", i);
        // The step maps to decibels as 20 × log10(step / 10), so 10 gives 0 dB, 5 about -6 dB and
        // 1 gives -20 dB. Step 0 would need log10(0), which is negative infinity, so it gets -80
        // dB instead.
        if (PlayerPrefs.GetInt("Options_Volume") == 0)
        {
            btnVolume.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "0";
            mixerMaster.SetFloat("MasterVol", -80f);
        }
        else if (PlayerPrefs.GetInt("Options_Volume") == 10)
        {
            btnVolume.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "10";
            mixerMaster.SetFloat("MasterVol", Mathf.Log10(PlayerPrefs.GetInt("Options_Volume") * 0.1f) * 20);
        }
        else
        {
            btnVolume.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = i.ToString();
            mixerMaster.SetFloat("MasterVol", Mathf.Log10(PlayerPrefs.GetInt("Options_Volume") * 0.1f) * 20);
        }
    }
    public void VolumeSound(int i)
    {
        if (i == 0)
        {
            if (PlayerPrefs.GetInt("Options_VolumeSound") != 0)
            {
                SetVolumeSound(PlayerPrefs.GetInt("Options_VolumeSound") - 1);
            }
        }
        else
        {
            if (PlayerPrefs.GetInt("Options_VolumeSound") != 10)
            {
                SetVolumeSound(PlayerPrefs.GetInt("Options_VolumeSound") + 1);
            }
        }
    }
    public void SetVolumeSound(int i)
    {
        PlayerPrefs.SetInt("Options_VolumeSound", i);
        if (PlayerPrefs.GetInt("Options_VolumeSound") == 0)
        {
            btnVolumeSound.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "0";
            mixerMaster.SetFloat("SoundVol", -80f);
        }
        else if (PlayerPrefs.GetInt("Options_VolumeSound") == 10)
        {
            btnVolumeSound.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "10";
            mixerMaster.SetFloat("SoundVol", Mathf.Log10(PlayerPrefs.GetInt("Options_VolumeSound") * 0.1f) * 20);
        }
        else
        {
            btnVolumeSound.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = i.ToString();
            mixerMaster.SetFloat("SoundVol", Mathf.Log10(PlayerPrefs.GetInt("Options_VolumeSound") * 0.1f) * 20);
        }
        // SoundVol is read back from the mixer and copied to MenuVol, so the menu channel tracks
        // the sound level just set.
        float f;
        mixerMaster.GetFloat("SoundVol", out f);
        mixerMaster.SetFloat("MenuVol", f);
    }
    public void VolumeMusic(int i)
    {
        if (i == 0)
        {
            if (PlayerPrefs.GetInt("Options_VolumeMusic") != 0)
            {
                SetVolumeMusic(PlayerPrefs.GetInt("Options_VolumeMusic") - 1);
            }
        }
        else
        {
            if (PlayerPrefs.GetInt("Options_VolumeMusic") != 10)
            {
                SetVolumeMusic(PlayerPrefs.GetInt("Options_VolumeMusic") + 1);
            }
        }
    }
    public void SetVolumeMusic(int i)
    {
        PlayerPrefs.SetInt("Options_VolumeMusic", i);
        if (PlayerPrefs.GetInt("Options_VolumeMusic") == 0)
        {
            btnVolumeMusic.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "0";
            mixerMaster.SetFloat("MusicVol", -80f);
        }
        else if (PlayerPrefs.GetInt("Options_VolumeMusic") == 10)
        {
            btnVolumeMusic.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "10";
            mixerMaster.SetFloat("MusicVol", Mathf.Log10(PlayerPrefs.GetInt("Options_VolumeMusic") * 0.1f) * 20);
        }
        else
        {
            btnVolumeMusic.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = i.ToString();
            mixerMaster.SetFloat("MusicVol", Mathf.Log10(PlayerPrefs.GetInt("Options_VolumeMusic") * 0.1f) * 20);
        }
    }
    /// <summary>
    /// The upper bound comes from Screen.resolutions, while SetResolution clamps the index into the
    /// deduplicated list.
    /// </summary>
    public void Resolution(int i)
    {
        if (i == 0)
        {
            if (PlayerPrefs.GetInt("Options_Resolution") != 0)
            {
                SetResolution(PlayerPrefs.GetInt("Options_Resolution") - 1);
            }
        }
        else
        {
            if (PlayerPrefs.GetInt("Options_Resolution") != Screen.resolutions.Length - 1)
            {
                SetResolution(PlayerPrefs.GetInt("Options_Resolution") + 1);
            }
        }
    }
    public void SetResolution(int i)
    {
        // Screen.resolutions can list one size at several refresh rates, so only the first of each
        // width and height pair is kept; the list is built once and then reused.
        if (Reso.Count == 0)
        {
            for (int j = 0; j < Screen.resolutions.Length; j++)
            {
                Vector2 size = new Vector2(Screen.resolutions[j].width, Screen.resolutions[j].height);

                if (!Reso.Contains(size))
                {
                    Reso.Add(size);
                }
            }
            print("populated resolution list with " + Reso.Count + " resolutions.");
        }

        // With 8 distinct sizes, the startup default or a stored 12 becomes 7 here, and a negative
        // index becomes 0.
        i = Mathf.Clamp(i, 0, Reso.Count - 1);

        PlayerPrefs.SetInt("Options_Resolution", i);
        btnResolution.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "< " + Reso[i].x + " x " + Reso[i].y + " >";
        Screen.SetResolution((int)Reso[i].x, (int)Reso[i].y, Screen.fullScreen);
        print("width: " + Reso[i].x + " | height: " + Reso[i].y + " | fullscreen: " + Screen.fullScreen+ " | refreshrate: " + Screen.resolutions[i].refreshRateRatio + " | Application.targetFrameRate: " + Application.targetFrameRate);
    }
    /// <summary>
    /// A missing key reads as 0, so the first press turns fullscreen on.
    /// </summary>
    public void Fullscreen()
    {
        if (PlayerPrefs.GetInt("Options_Fullscreen") == 0)
        {
            SetFullscreen(1);
        }
        else
        {
            SetFullscreen(0);
        }
    }
    public void SetFullscreen(int i)
    {
        PlayerPrefs.SetInt("Options_Fullscreen", i);
        if (i == 0)
        {
            Screen.fullScreen = false;
        }
        else
        {
            Screen.fullScreen = true;
        }
        ToggleOnOff(btnFullscreen, i);
    }

    /// <summary>
    /// Cycles 30, 60, 120, unlimited (-1), vsync (0) and back to 30; any other stored value
    /// restarts at 30.
    /// </summary>
    public void FPS()
    {
        if (PlayerPrefs.GetInt("Options_FPS") == 30)
        {
            SetFPS(60);
        }else if (PlayerPrefs.GetInt("Options_FPS") == 60)
        {
            SetFPS(120);
        }
        else if (PlayerPrefs.GetInt("Options_FPS") == 120)
        {
            SetFPS(-1);
        }
        else if (PlayerPrefs.GetInt("Options_FPS") == -1)
        {
            SetFPS(0);
        }
        else
        {
            SetFPS(30);
        }
    }
    public void SetFPS(int i)
    {
        PlayerPrefs.SetInt("Options_FPS", i);
        btnFPS.transform.GetChild(0).gameObject.SetActive(false);
        btnFPS.transform.GetChild(1).gameObject.SetActive(false);
        btnFPS.transform.GetChild(2).gameObject.SetActive(false);
        // Vsync is cleared first so that only the value 0 turns it on; while vSyncCount is not 0,
        // Unity ignores targetFrameRate.
        QualitySettings.vSyncCount = 0;
        if (i == -1)
        {
            btnFPS.transform.GetChild(1).gameObject.SetActive(true); //unlimited
        }else if (i == 0)
        {
            btnFPS.transform.GetChild(2).gameObject.SetActive(true); //vsync
            QualitySettings.vSyncCount = 1;
        }
        else
        {
            btnFPS.transform.GetChild(0).gameObject.SetActive(true);//60,120,30
            btnFPS.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = i.ToString();
        }
        PlayerPrefs.SetInt("Options_Vsync", QualitySettings.vSyncCount);

        Application.targetFrameRate = i;
    }

    /// <summary>
    /// Cycles Normal, NoAutoFollow, Static; a missing key counts as Normal, and any unknown string
    /// returns to Normal.
    /// </summary>
    public void CamMode()
    {
        if (PlayerPrefs.GetString("Options_CamMode", "Normal") == "Normal")
        {
            SetCamMode("NoAutoFollow");
        }
        else if (PlayerPrefs.GetString("Options_CamMode", "Normal") == "NoAutoFollow")
        {
            SetCamMode("Static");
        }
        else
        {
            SetCamMode("Normal");
        }
    }
    public void SetCamMode(string s)
    {
        PlayerPrefs.SetString("Options_CamMode", s);
        Globals.CamMode = s;
        btnCamMode.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = s;
    }
}
