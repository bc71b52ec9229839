/*
 * Tests the options screen built in code: each setting's button is pressed, and the test checks
 * the stored value, the audio mixer, the globals and screen state, and the button's labels. Build
 * is registered as the "Options" scene builder before Open. The Options component shares the mixer
 * owned by the scene's Standard, so the volumes it writes are the ones a later scene's Standard
 * reads back. The first test covers a full round trip: change everything, open the menu, overwrite
 * the live state, then reopen Options and expect every stored setting to be applied again.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

public class OptionsTests : TestScene
{
    /// <summary>The options screen: Options with its buttons, each with the children it shows, on the scene's mixer.</summary>
    internal static void Build()
    {
        // Options writes to the Standard object's mixer, not to a mixer of its own, so a later
        // scene can read the same volume parameters back.
        var o = Scenes.Make("Options", null, typeof(Options)).GetComponent<Options>();
        o.mixerMaster = GameObject.Find("StandardStuff").GetComponent<Standard>().mixerMaster;
        // Each button gets text children Label0, Label1 and Label2. Label reads child 0, or child
        // 1 for the mouse-speed value. Shows checks whether child 0 or child 1 is active, which is
        // how the on/off buttons are checked.
        GameObject Btn(string name)
        {
            var b = Scenes.Make(name, o.transform);
            for (int i = 0; i < 3; i++)
                Scenes.Text("Label" + i, b.transform);
            return b;
        }
        o.btnScreenshake = Btn("Screenshake"); o.btnVibration = Btn("Vibration");
        o.btnMouseSpeed = Btn("MouseSpeed"); o.btnGamepadMove = Btn("GamepadMove");
        o.btnVolume = Btn("Volume"); o.btnVolumeSound = Btn("VolumeSound"); o.btnVolumeMusic = Btn("VolumeMusic");
        o.btnResolution = Btn("Resolution"); o.btnFullscreen = Btn("Fullscreen");
        o.btnFPS = Btn("FPS"); o.btnCamMode = Btn("CamMode");
    }

    static Options OpenOptions()
    {
        // The builder is registered before Open so the opened "Options" scene actually contains an
        // Options component.
        Scenes.Builders["Options"] = Build;
        Open("Options");
        return GameObject.Find("Options").GetComponent<Options>();
    }

    static string Label(GameObject btn, int child = 0) => btn.transform.GetChild(child).GetComponent<TextMeshProUGUI>().text;
    static bool Shows(GameObject btn, int child) => btn.transform.GetChild(child).gameObject.activeSelf;
    /// <summary>
    /// Reads an exposed mixer parameter by name. The out value is returned without checking
    /// GetFloat's result.
    /// </summary>
    static float Mixer(Options o, string name) { o.mixerMaster.GetFloat(name, out float f); return f; }

    [Fact]
    public void EachSettingIsStoredAppliedShownAndReadBackByTheNextOptionsScreen()
    {
        var o = OpenOptions();
        // A fresh profile shows a mouse speed of 1.
        Assert.Equal("< 1 >", Label(o.btnMouseSpeed, 1));
        for (int i = 0; i < 5; i++) o.Volume(0);
        o.VolumeSound(0); o.VolumeSound(0);
        o.VolumeMusic(0);
        o.Screenshake(); o.Vibration(); o.GamepadMove();
        for (int i = 0; i < 5; i++) o.MouseSpeed(1);
        o.Resolution(0); o.Fullscreen(); o.CamMode();
        // The expected values equal 20·log10(level/10): five steps down leave 5, giving -6.02;
        // sound at 8 gives -1.94; music at 9 gives -0.92.
        Assert.Equal(-6.02f, Mixer(o, "MasterVol"), 0.01f);
        Assert.Equal("5", Label(o.btnVolume));
        Assert.Equal(-1.94f, Mixer(o, "SoundVol"), 0.01f);
        // MenuVol follows SoundVol, so it must match it exactly.
        Assert.Equal(Mixer(o, "SoundVol"), Mixer(o, "MenuVol"));
        Assert.Equal(-0.92f, Mixer(o, "MusicVol"), 0.01f);
        Assert.False(Globals.ScreenShake);
        Assert.False(Globals.Vibration);
        // Five presses of MouseSpeed(1) move the speed from 1 to 1.5, so each press adds 0.1.
        Assert.Equal(1.5f, Globals.MouseSpeed, 0.001f);
        Assert.Equal("< 1.5 >", Label(o.btnMouseSpeed, 1));
        Assert.Equal("GamepadCursor", Globals.GamepadCtrlMode);
        Assert.Equal((1600, 900, false), (Screen.width, Screen.height, Screen.fullScreen));
        Assert.Equal("NoAutoFollow", Globals.CamMode);

        // The FPS button cycles from the default 60: 0 is vsync, -1 unlimited.
        foreach (int fps in new[] { 120, -1, 0, 30, 60, 120 })
        {
            o.FPS();
            Assert.Equal(fps, Application.targetFrameRate);
            // vSyncCount is 1 only when the target is 0 (vsync); every other target, including -1,
            // leaves it at 0.
            Assert.Equal(fps == 0 ? 1 : 0, QualitySettings.vSyncCount);
        }

        // The next scene's Standard hands the stored mouse speed and FPS on, on the same mixer.
        Open("Menu");
        Assert.Equal(1.5f, Globals.MouseSpeed, 0.001f);
        Assert.Equal((120, 0), (Application.targetFrameRate, QualitySettings.vSyncCount));
        GameObject.Find("StandardStuff").GetComponent<Standard>().mixerMaster.GetFloat("MasterVol", out float master);
        Assert.Equal(-6.02f, master, 0.01f);

        // The live globals and the screen are set against the stored choices. The reopened Options
        // must restore every setting from what it stored, not from the current state.
        Globals.ScreenShake = Globals.Vibration = true;
        Globals.CamMode = "Normal";
        Globals.GamepadCtrlMode = "GamepadDirect";
        Screen.SetResolution(1920, 1080, true);
        o = OpenOptions();
        Assert.Equal(-6.02f, Mixer(o, "MasterVol"), 0.01f);
        // The labels match the step counts: master went down five steps, sound two and music one,
        // each from 10.
        Assert.Equal(("5", "8", "9"), (Label(o.btnVolume), Label(o.btnVolumeSound), Label(o.btnVolumeMusic)));
        Assert.Equal(-1.94f, Mixer(o, "MenuVol"), 0.01f);
        // Child 0 shown and child 1 hidden is the off display. Opening the screen also puts the
        // globals back to off.
        Assert.True(Shows(o.btnScreenshake, 0) && !Shows(o.btnScreenshake, 1) && !Shows(o.btnVibration, 1));
        Assert.False(Globals.ScreenShake || Globals.Vibration);
        Assert.True(Shows(o.btnGamepadMove, 1) && !Shows(o.btnGamepadMove, 0));
        Assert.Equal("GamepadCursor", Globals.GamepadCtrlMode);
        Assert.Equal("< 1600 x 900 >", Label(o.btnResolution));
        Assert.Equal((1600, 900, false), (Screen.width, Screen.height, Screen.fullScreen));
        Assert.True(Shows(o.btnFullscreen, 0) && !Shows(o.btnFullscreen, 1));
        Assert.Equal("120", Label(o.btnFPS));
        Assert.Equal((120, 0), (Application.targetFrameRate, QualitySettings.vSyncCount));
        Assert.Equal(("NoAutoFollow", "NoAutoFollow"), (Globals.CamMode, Label(o.btnCamMode)));
        Assert.Equal("< 1.5 >", Label(o.btnMouseSpeed, 1));
    }

    [Fact]
    public void EachVolumeStaysWithin0And10And0IsSilence()
    {
        var o = OpenOptions();
        foreach (var (step, key, param) in new (Action<int>, string, string)[] {
            (o.Volume, "Options_Volume", "MasterVol"), (o.VolumeSound, "Options_VolumeSound", "SoundVol"), (o.VolumeMusic, "Options_VolumeMusic", "MusicVol") })
        {
            // Stepping up from the top level keeps it at 10, which maps to 0 dB.
            step(1);
            Assert.Equal(10, PlayerPrefs.GetInt(key));
            Assert.Equal(0f, Mixer(o, param), 0.001f);
            // Twelve steps down from 10 go two past the bottom, to check the clamp at 0. Level 0
            // maps to -80, the silence value.
            for (int i = 0; i < 12; i++) step(0);
            Assert.Equal(0, PlayerPrefs.GetInt(key));
            Assert.Equal(-80f, Mixer(o, param));
        }
        // MenuVol follows the sound volume down to silence.
        Assert.Equal(-80f, Mixer(o, "MenuVol"));
        Assert.Equal("0", Label(o.btnVolumeSound));
    }

    [Fact]
    public void TheResolutionIndexCountsDistinctSizesAndIsKeptInsideTheList()
    {
        // The real resolution list is saved and put back in finally, so the other tests see it
        // unchanged.
        var saved = Screen.resolutions;
        // There are three entries but only two distinct sizes, because 1280x720 appears twice. The
        // valid indices are therefore 0 and 1.
        Screen.resolutions = new[] {
            new Resolution { width = 1280, height = 720 }, new Resolution { width = 1280, height = 720 }, new Resolution { width = 1920, height = 1080 } };
        try
        {
            // A stored index of 7 lies past the end of the distinct sizes.
            PlayerPrefs.SetInt("Options_Resolution", 7);
            var o = OpenOptions();
            // Opening the screen clamps 7 to the last index, 1, which is 1920x1080.
            Assert.Equal(1, PlayerPrefs.GetInt("Options_Resolution"));
            Assert.Equal("< 1920 x 1080 >", Label(o.btnResolution));
            // Stepping up from the last index stays at 1.
            o.Resolution(1);
            Assert.Equal(1, PlayerPrefs.GetInt("Options_Resolution"));
            // Two steps down from index 1 reach 0 and stay there, applying 1280x720.
            o.Resolution(0); o.Resolution(0);
            Assert.Equal(0, PlayerPrefs.GetInt("Options_Resolution"));
            Assert.Equal((1280, 720), (Screen.width, Screen.height));
        }
        finally { Screen.resolutions = saved; }
    }

    [Fact]
    public void CamModeCyclesNormalNoAutoFollowStaticAndAnUnknownModeGoesBackToNormal()
    {
        // An unknown stored mode makes the first press land on Normal, after which the cycle runs
        // as usual.
        PlayerPrefs.SetString("Options_CamMode", "Unknown");
        var o = OpenOptions();
        foreach (string mode in new[] { "Normal", "NoAutoFollow", "Static", "Normal" })
        {
            o.CamMode();
            Assert.Equal(mode, Globals.CamMode);
            Assert.Equal(mode, PlayerPrefs.GetString("Options_CamMode"));
            Assert.Equal(mode, Label(o.btnCamMode));
        }
    }
}
