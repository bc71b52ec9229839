// Unity's part, here: builds in code what the game's scenes would hold for the classes they run
// (named objects, inspector fields, data from Data/, blank placeholders for art, button wiring).
// Every scene gets the common objects; Builders adds each scene's own. The tests use it too.
using System;
using System.Collections.Generic;
using System.IO;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>What each scene holds beyond the common objects, by scene name.</summary>
    public static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();

    /// <summary>The mixer asset, one for every scene.</summary>
    static AudioMixer mixer;

    /// <summary>A fresh engine: empty scene, the fade prefabs, and the builders of the opening scenes.</summary>
    public static void Start()
    {
        Host.Reset();
        SceneManager.sceneLoaded -= Build;
        SceneManager.sceneLoaded += Build;
        Builders.Clear();
        mixer = new AudioMixer();
        Builders["Boot"] = Boot;
        Builders["Language"] = Language;
        Builders["Menu"] = Menu;
        Builders["Intro"] = Intro;
        Host.AddResource("FadeToBlack", Make("FadeToBlack", null, typeof(ScreenFader)));
        Host.AddResource("FadeFromBlack", Make("FadeFromBlack", null));
    }

    static void Build(Scene scene)
    {
        Common();
        if (Builders.TryGetValue(scene.name, out Action build))
            build();
    }

    public static GameObject Make(string name, Transform parent, params Type[] components)
    {
        var types = new List<Type> { typeof(RectTransform) };
        types.AddRange(components);
        var g = new GameObject(name, types.ToArray());
        if (parent != null)
            g.transform.SetParent(parent, false);
        return g;
    }

    public static TextMeshProUGUI Text(string name, Transform parent) => Make(name, parent, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();

    /// <summary>Fills a component's inspector fields from Data/{file}.json.</summary>
    public static void Data(object target, string file) =>
        JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", file + ".json")), target);

    /// <summary>A menu item that MenuInteract can select, with its click wired as the scene would.</summary>
    public static HoverCode Button(string name, Transform parent, Action click = null)
    {
        var b = Make(name, parent, typeof(HoverCode)).GetComponent<HoverCode>();
        if (click != null)
            b.UE_Click.AddPersistentListener(() => click());
        return b;
    }

    /// <summary>A MenuInteract on its own object, with the "Buttons" column and the "SelectIndicator" it finds.</summary>
    public static MenuInteract MenuWithButtons(string name, out Transform buttons)
    {
        var menu = Make(name, null, typeof(MenuInteract), typeof(CanvasGroup));
        buttons = Make("Buttons", menu.transform).transform;
        Make("SelectIndicator", menu.transform);
        return menu.GetComponent<MenuInteract>();
    }

    /// <summary>What every scene holds: StandardStuff, the PermanentThings prefab, the button prompts and Sounds.</summary>
    public static Standard Common()
    {
        var permanent = Make("PermanentThings", null, typeof(LocParameters));
        foreach (var music in new[] { "MusicMainTheme", "EdwardTheme" })
        {
            var m = Make(music, permanent.transform, typeof(AudioSource), typeof(AudioLoop));
            m.GetComponent<AudioLoop>().AS = m.GetComponent<AudioSource>();
        }
        foreach (var source in new[] { "StingerWind", "StingerMenu", "StingerEdward", "StingerSpotted", "StingerWrapUp", "Audio_Enter", "Audio_Back", "Audio_Up", "Audio_Down" })
            Make(source, permanent.transform, typeof(AudioSource));
        Host.Asset(permanent);

        var stuff = Make("StandardStuff", null, typeof(Standard), typeof(SaveCode));
        var standard = stuff.GetComponent<Standard>();
        Data(standard, "Standard");
        standard.SC = stuff.GetComponent<SaveCode>();
        standard.mixerMaster = mixer;
        standard.Volume = new VolumeProfile();
        standard.Volume.Add<LiftGammaGain>();
        standard.Volume.Add<ColorAdjustments>();
        standard.PermanentThingsPrefab = permanent;

        var prompts = Make("btnPrompts", null, typeof(MenuBtnPrompts));
        foreach (var prompt in new[] { "Select", "Back", "Discard", "Next", "Continue", "Alright", "Stop", "NxtTarget", "Camp", "Inventory" })
            Make(prompt, prompts.transform, typeof(Button));

        var sounds = Make("Sounds", null, typeof(AudioSource), typeof(Sounds)).GetComponent<Sounds>();
        sounds.Clips = new AudioClip[9];
        for (int i = 0; i < sounds.Clips.Length; i++)
            sounds.Clips[i] = new AudioClip { name = "Clip" + i };
        return standard;
    }

    static void Boot()
    {
        Make("StartLoad", null, typeof(StartLoad));
        Text("copyright", null);
    }

    static void Language()
    {
        var select = Make("LangSelect", null, typeof(LangSelect)).GetComponent<LangSelect>();
        var menu = MenuWithButtons("LanguageCanvas", out Transform buttons);
        select.SelectIndicator = GameObject.Find("SelectIndicator").GetComponent<RectTransform>();
        select.CurrentLang = Make("CurrentLang", menu.transform).GetComponent<RectTransform>();
        Button("English", buttons, () => { select.Point(); LocalizationManager.CurrentLanguage = "English"; Standard.ins.ChangeScene("Menu"); });
    }

    static void Menu()
    {
        var menu = Make("MainMenu", null, typeof(MainMenu)).GetComponent<MainMenu>();
        Data(menu, "MainMenu");
        MenuWithButtons("MenuCanvas", out Transform buttons);
        Make("LogoCanvas", null, typeof(CanvasGroup));
        menu.CopyrightTxt = Text("CopyrightTxt", null);
        menu.SaveBtn = new GameObject[4];
        for (int i = 1; i < menu.SaveBtn.Length; i++)
        {
            int slot = i;
            var b = Button("Slot" + i, buttons, () => menu.LoadProf(slot));
            Text("Title", b.transform);
            Text("Skills", b.transform);
            menu.SaveBtn[i] = b.gameObject;
        }
    }

    static void Intro()
    {
        var intro = Make("Intro", null, typeof(CutsceneCode), typeof(StoryScene));
        var cutscene = intro.GetComponent<CutsceneCode>();
        cutscene.Step = new GameObject[3];
        for (int i = 0; i < cutscene.Step.Length; i++)
            cutscene.Step[i] = Text("Step" + i, intro.transform).gameObject;
        cutscene.StepTime = 6;
        cutscene.MinStepTime = 0.5f;
        cutscene.UE_End.AddPersistentListener(intro.GetComponent<StoryScene>().EndIntro);
    }
}
