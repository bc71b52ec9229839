/*
 * Tests of the game's menus: keyboard and gamepad navigation of MenuInteract, the hold and
 * progress buttons, key rebinding saved to PlayerPrefs, choosing a language, the intro cutscene
 * and scene changes. The constructor empties the shared Log and Exits lists and puts four builders
 * into Scenes.Builders under the scene names the tests later pass to Open; the other names opened
 * here (Menu, Language, Intro, Boot) get no builder from this class. Listeners added by the
 * builders write clicks to Log and ended hovers to Exits, and the tests read those lists after
 * driving time with Tap, Gamepad, Host.Frame and Host.Run.
 */
using System.Collections.Generic;
using InControl;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : TestScene
{
    /// <summary>
    /// Static, because the builders are static methods and their listener lambdas can only reach
    /// static state; since the lists outlive each test instance, the constructor clears them.
    /// </summary>
    static readonly List<string> Log = new List<string>(), Exits = new List<string>();

    /// <summary>A menu of twelve items, 50 apart, each logging its click, and its hover's end in Exits; Escape logs "back".</summary>
    internal static void Nav()
    {
        var menu = Scenes.MenuWithButtons("NavCanvas", out Transform buttons);
        menu.UE_Back.AddPersistentListener(() => Log.Add("back"));
        for (int i = 0; i < 12; i++)
        {
            // Declared inside the loop body so each lambda captures its own name; capturing i
            // would give every item the loop's final value of 12.
            string name = "Item" + i;
            var item = Scenes.Button(name, buttons, () => Log.Add(name));
            // The 50-unit spacing gives each item a distinct position, so the indicator's position
            // shows which item is selected.
            item.transform.localPosition = new Vector3(0, -50 * i, 0);
            item.UE_HoverExit.AddPersistentListener(() => Exits.Add(name));
        }
    }

    /// <summary>A menu of two columns, "Short" of two items and "Long" of four.</summary>
    internal static void Columns()
    {
        var g = Scenes.Make("ColumnsCanvas", null, typeof(MenuInteract));
        Scenes.Make("SelectIndicator", g.transform);
        var menu = g.GetComponent<MenuInteract>();
        // The inner loop bound 2 + 2 * c gives column 0 ("Short") two items and column 1 ("Long")
        // four.
        menu.ButtonsParent = new[] { Scenes.Make("Short", g.transform), Scenes.Make("Long", g.transform) };
        for (int c = 0; c < 2; c++)
            for (int i = 0; i < 2 + 2 * c; i++)
                Scenes.Button("Item" + i, menu.ButtonsParent[c].transform);
    }

    /// <summary>A HoldBtn logging "hold" and a ProgressBtn logging "done", 200 wide.</summary>
    internal static void Hold()
    {
        Scenes.Make("Hold", null, typeof(HoldBtn)).GetComponent<HoldBtn>().UE_Hold.AddPersistentListener(() => Log.Add("hold"));
        var bar = Scenes.Make("Bar", null, typeof(ProgressBtn));
        bar.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 20);
        bar.GetComponent<ProgressBtn>().UE.AddPersistentListener(() => Log.Add("done"));
    }

    /// <summary>The controls screen: a column of action names and two binding columns of eleven rows, each row's click calling SetKey(row).</summary>
    internal static void Controls()
    {
        var g = Scenes.Make("ControlsCanvas", null, typeof(Controls), typeof(MenuInteract));
        var controls = g.GetComponent<Controls>();
        var menu = g.GetComponent<MenuInteract>();
        Scenes.Make("SelectIndicator", g.transform);
        menu.ButtonsParent = new GameObject[3];
        for (int c = 0; c < 3; c++)
        {
            menu.ButtonsParent[c] = Scenes.Make("Column" + c, g.transform);
            for (int i = 0; i < 11; i++)
            {
                // Copied into a per-iteration local for the same reason as name in Nav, so each
                // button calls SetKey with its own row.
                int row = i;
                Scenes.Text("Label", Scenes.Button("Row" + i, menu.ButtonsParent[c].transform, () => controls.SetKey(row)).transform);
            }
        }
        // Controls.Buttons points at the rows of column 2, the same rows whose first-child labels
        // Listing reads.
        controls.Buttons = new Transform[11];
        for (int i = 0; i < 11; i++)
            controls.Buttons[i] = menu.ButtonsParent[2].transform.GetChild(i);
    }

    public MenuTests()
    {
        Log.Clear();
        Exits.Clear();
        Scenes.Builders["Nav"] = Nav;
        Scenes.Builders["Columns"] = Columns;
        Scenes.Builders["Hold"] = Hold;
        Scenes.Builders["Controls"] = Controls;
    }

    /// <summary>
    /// Holding the control at 1 for one frame and then 0 for one frame makes a single press and
    /// release, so a press-triggered action fires once.
    /// </summary>
    static void Gamepad(InputControlType control)
    {
        InputManager.ActiveDevice.GetControl(control).SetValue(1);
        Host.Frame();
        InputManager.ActiveDevice.GetControl(control).SetValue(0);
        Host.Frame();
    }

    /// <summary>
    /// GameObject.Find returns only active objects, so this is true only when the object exists and
    /// is active.
    /// </summary>
    static bool Shown(string name) => GameObject.Find(name) != null;

    [Fact]
    public void ArrowsMoveAndWrapTheIndicatorReturnAndAction1ClickEscapeGoesBackAndAHeldDirectionRepeats()
    {
        Open("Nav");
        var menu = GameObject.Find("NavCanvas").GetComponent<MenuInteract>();
        var indicator = GameObject.Find("SelectIndicator").transform;
        Assert.Equal(GameObject.Find("Item0").transform.position, indicator.position);

        Tap(KeyCode.DownArrow);
        Assert.Equal(1, menu.IndNum);
        Assert.Equal(GameObject.Find("Item1").transform.position, indicator.position);
        // From row 1, two Ups go 1 to 0 and then wrap to 11, and the next Down wraps 11 to 0; this
        // is why Exits lists Item0, Item1, Item0, Item11.
        Tap(KeyCode.UpArrow);
        Tap(KeyCode.UpArrow);
        Assert.Equal(11, menu.IndNum);
        Tap(KeyCode.DownArrow);
        Assert.Equal(0, menu.IndNum);
        // The item left, also when wrapping around, is told its hover ended.
        Assert.Equal(new[] { "Item0", "Item1", "Item0", "Item11" }, Exits);
        Gamepad(InputControlType.LeftStickDown);
        Assert.Equal(1, menu.IndNum);

        // Return and Action1 both click Item1, and Escape fires UE_Back, giving the three Log
        // entries.
        Tap(KeyCode.Return);
        Gamepad(InputControlType.Action1);
        Tap(KeyCode.Escape);
        Assert.Equal(new[] { "Item1", "Item1", "back" }, Log);

        // Held for a second: a step on the press, then repeats after 0.15 s, each gap 0.01 s shorter.
        Host.Press(KeyCode.DownArrow);
        Host.Run(1);
        Host.Release(KeyCode.DownArrow);
        Host.Frame();
        Assert.Equal(1 + 8, menu.IndNum);
        Assert.Equal(GameObject.Find("Item9").transform.position, indicator.position);

        // The prompts show the children whose names the string holds.
        Standard.ins.MBP.ShowBtns("SelectBack");
        Assert.True(Shown("Select") && Shown("Back") && !Shown("Next") && !Shown("Continue"));
        Standard.ins.MBP.BtnsAdd("Next");
        Standard.ins.MBP.BtnsRemove("Back");
        Assert.True(Shown("Select") && !Shown("Back") && Shown("Next"));

        // Left and right move between columns only to a row the other column has.
        Open("Columns");
        menu = GameObject.Find("ColumnsCanvas").GetComponent<MenuInteract>();
        // Trace: Right goes to (1,0), three Downs to (1,3); Left stays put because Short has no
        // row 3. Two Ups reach (1,1), Left goes to (0,1) and Right back to (1,1).
        Tap(KeyCode.RightArrow);
        for (int i = 0; i < 3; i++)
            Tap(KeyCode.DownArrow);
        Tap(KeyCode.LeftArrow);
        Assert.Equal((1, 3), (menu.ButtonsCollumn, menu.IndNum));
        Tap(KeyCode.UpArrow);
        Tap(KeyCode.UpArrow);
        Tap(KeyCode.LeftArrow);
        Assert.Equal((0, 1), (menu.ButtonsCollumn, menu.IndNum));
        Tap(KeyCode.RightArrow);
        Assert.Equal((1, 1), (menu.ButtonsCollumn, menu.IndNum));
    }

    [Fact]
    public void HoldBtnRepeatsFasterWhileHeldAndProgressBtnFiresOnceItsBarIsFull()
    {
        Open("Hold");
        var hold = GameObject.Find("Hold").GetComponent<HoldBtn>();
        // The pointer handlers are called directly with no event data instead of going through an
        // EventSystem.
        hold.OnPointerDown(null);
        // A single entry after one frame shows that the hold fires once as soon as it is pressed.
        Host.Frame();
        Assert.Single(Log);
        // Gaps of 0.25, then 0.15, 0.14, 0.13 ... s: four more in the next 0.8 s (gaps from 0.15 on would give five).
        Host.Run(0.8f);
        Assert.Equal(5, Log.Count);
        hold.OnPointerUp(null);
        // After release nothing more fires over the next half second, and a new press fires again
        // at once.
        Host.Run(0.5f);
        Assert.Equal(5, Log.Count);
        hold.OnPointerDown(null);
        Host.Frame();
        Assert.Equal(6, Log.Count);
        hold.OnPointerUp(null);
        Log.Clear();

        var bar = GameObject.Find("Bar").GetComponent<RectTransform>();
        Assert.Equal(0, bar.sizeDelta.x);
        // Holding Return grows the bar by about 100 a second: 100 after 1 s, full at 200 after
        // about 2 s, and only then does "done" fire.
        Host.Press(KeyCode.Return);
        Host.Run(1);
        Assert.Equal(100, bar.sizeDelta.x, 1);
        Assert.Empty(Log);
        Host.Run(1.1f);
        Assert.Equal(200, bar.sizeDelta.x);
        Assert.NotEmpty(Log);
        Host.Release(KeyCode.Return);
        Log.Clear();
        // After release the bar shrinks at the same rate, from 200 to 150 in 0.5 s, without firing
        // again.
        Host.Run(0.5f);
        Assert.Equal(150, bar.sizeDelta.x, 1);
        Assert.Empty(Log);
    }

    /// <summary>
    /// Each row's label is its first child, so this reads the key text currently shown in column 2.
    /// </summary>
    static string Listing(int row) => GameObject.Find("Column2").transform.GetChild(row).GetChild(0).GetComponent<TextMeshProUGUI>().text;

    /// <summary>
    /// The column and row are set directly instead of navigated to; Return clicks the row, which
    /// calls SetKey, and the key tapped next becomes the binding.
    /// </summary>
    static void Rebind(int column, int row, KeyCode key)
    {
        var menu = GameObject.Find("ControlsCanvas").GetComponent<MenuInteract>();
        menu.ButtonsCollumn = column;
        menu.SetIndicatorPos(row);
        Tap(KeyCode.Return);
        Tap(key);
        Host.Run(0.2f);
    }

    [Fact]
    public void ARebindTakesTheNextKeyIsSavedLoadedBackAndResetToDefaults()
    {
        Open("Controls");
        // Row 9 of column 2 lists Left's first binding, A by default, and rebinding that row to J
        // changes both the binding and its label.
        Assert.Equal("A", Listing(9));
        Rebind(2, 9, KeyCode.J);
        Assert.Equal("J", Globals.actions.Left.Bindings[0].Name);
        Assert.Equal("J", Listing(9));
        // The menu is enabled again once the new key has been taken.
        Assert.True(GameObject.Find("ControlsCanvas").GetComponent<MenuInteract>().enabled);
        // Column 1, row 2 changes Camp's second binding to K, while its first binding stays C.
        Rebind(1, 2, KeyCode.K);
        Assert.Equal(new[] { "C", "K" }, new[] { Globals.actions.Camp.Bindings[0].Name, Globals.actions.Camp.Bindings[1].Name });

        GameObject.Find("ControlsCanvas").GetComponent<Controls>().SaveBindings();
        // The saved string under the "Bindings" key holds the new binding as "Key:K".
        Assert.Contains("Key:K", PlayerPrefs.GetString("Bindings"));

        // The saved bindings hold in the next scene, and after a restart on the same PlayerPrefs file.
        Open("Menu");
        Assert.Equal("K", Globals.actions.Camp.Bindings[1].Name);
        Scenes.Start();
        PlayerPrefs.FilePath = PlayerPrefs.FilePath;
        Open("Menu");
        Assert.Equal("K", Globals.actions.Camp.Bindings[1].Name);

        Scenes.Builders["Controls"] = Controls;
        Open("Controls");
        Assert.Equal("K", Globals.actions.Camp.Bindings[1].Name);
        // Saving always writes Left and Right back as A and D.
        Assert.Equal("A", Listing(9));
        // Pressing K sets Camp as pressed, so the loaded binding works as input and is not only
        // shown as text.
        Host.Press(KeyCode.K);
        Host.Frame();
        Assert.True(Globals.actions.Camp.IsPressed);
        Host.Release(KeyCode.K);

        GameObject.Find("ControlsCanvas").GetComponent<Controls>().ResetBindings();
        // The reset puts Camp's second binding back to the gamepad's Action4.
        Assert.Equal("Action4", Globals.actions.Camp.Bindings[1].Name);
    }

    [Fact]
    public void ChoosingALanguageMovesTheCurrentLanguageMarkerToTheIndicator()
    {
        Open("Language", 0);
        // English is moved to y = -80 so the marker's new anchoredPosition can be checked against
        // that spot after Return picks it.
        GameObject.Find("English").transform.localPosition = new Vector3(0, -80, 0);
        Host.Run(0.2f);
        Tap(KeyCode.Return);
        Assert.Equal(new Vector2(0, -80), GameObject.Find("CurrentLang").GetComponent<RectTransform>().anchoredPosition);
        // About 1.5 s after the choice, the Menu scene is active.
        Host.Run(1.5f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    /// <summary>The one step shown, or -1 while the builder's steps are all still showing.</summary>
    static int StepShown()
    {
        var steps = GameObject.Find("Intro").GetComponent<CutsceneCode>().Step;
        // Returns the index only when exactly one step is active; at zero or several active steps
        // the result is -1.
        return System.Array.FindAll(steps, s => s.activeSelf).Length == 1 ? System.Array.FindIndex(steps, s => s.activeSelf) : -1;
    }

    [Fact]
    public void TheIntroStepsOnSpaceAction1OrItsStepTimeThenEndsIntoTheAgency()
    {
        // Presses within MinStepTime (0.5 s) of the last step are ignored.
        Open("Intro", 0.3f);
        // The first Space leaves every step showing; after another 0.3 s a Space shows step 0
        // alone, and an immediate second Space is ignored.
        Tap(KeyCode.Space);
        Assert.Equal(-1, StepShown());
        Host.Run(0.3f);
        Tap(KeyCode.Space);
        Assert.Equal(0, StepShown());
        Tap(KeyCode.Space);
        Assert.Equal(0, StepShown());
        Host.Run(0.6f);
        Gamepad(InputControlType.Action1);
        Assert.Equal(1, StepShown());
        Assert.True(Shown("Next"));
        // With no input, the step time alone moves to step 2 within 6.1 s; the last step shows
        // Continue in place of Next.
        Host.Run(6.1f);
        Assert.Equal(2, StepShown());
        Assert.True(Shown("Continue") && !Shown("Next"));
        Host.Run(0.6f);
        // Space on the last step starts fading out the theme's AudioLoop, and the Agency scene is
        // active 1.5 s later.
        Tap(KeyCode.Space);
        Assert.Equal("fadeOut", GameObject.Find("EdwardTheme").GetComponent<AudioLoop>().state);
        Host.Run(1.5f);
        Assert.Equal("Agency", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ASceneChangeFadesIntoTheFirstNamedSceneKeepingThePermanentThings()
    {
        Open("Boot");
        var kept = GameObject.Find("PermanentThings");
        Assert.True(GameObject.Find("MusicMainTheme").GetComponent<AudioSource>().isPlaying);
        Standard.ins.ChangeScene("Elsewhere");
        Host.Run(0.5f);
        // Asked for 0.5 s into the first change, Menu does not replace Elsewhere: Boot is still
        // active, and 0.6 s later Elsewhere is loaded.
        Standard.ins.ChangeScene("Menu");
        Assert.Equal("Boot", SceneManager.GetActiveScene().name);
        Host.Run(0.6f);
        Assert.Equal("Elsewhere", SceneManager.GetActiveScene().name);
        Host.Frame();
        // After the change the same PermanentThings object is found, only one LocParameters
        // exists, and the main theme keeps playing.
        Assert.Same(kept, GameObject.Find("PermanentThings"));
        Assert.Single(Object.FindObjectsOfType<I2.Loc.LocParameters>());
        Assert.True(GameObject.Find("MusicMainTheme").GetComponent<AudioSource>().isPlaying);
        Assert.Contains(Object.FindObjectsOfType<RectTransform>(), t => t.name.StartsWith("FadeFromBlack"));
        Assert.False(Globals.FadeIn);
    }
}
