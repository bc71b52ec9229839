/*
 * Registers builders that create the objects each scene's script needs, keyed by scene name in
 * Builders. The tests then set Globals, open scenes through Open or OpenSaved, and advance time
 * with Host.Run or key taps. They assert on texts, active flags, audio playback, scene changes and
 * Steam achievements. OpenSaved routes through the Agency so that values set in its setup callback
 * are saved with the profile before the target scene loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;
using UnityEngine.UI;
using Xunit;
using static Scenes;

public class EndTests : TestScene
{
    /// <summary>"EndLevel": the results screen with its header, XP and money panels, continue button and cursor.</summary>
    internal static void EndLevel()
    {
        // The three XP texts are parented to XP and the money texts to Money, so switching a
        // panel's active flag also hides or shows its texts in the hierarchy.
        var w = Make("WinScreen", null, typeof(WinScreen)).GetComponent<WinScreen>();
        w.HeaderTxt = Text("HeaderTxt", null);
        w.XP = Make("XP", null);
        w.XPitems = Text("XPitems", w.XP.transform);
        w.XPnums = Text("XPnums", w.XP.transform);
        w.XPtotal = Text("XPtotal", w.XP.transform);
        w.Money = Make("Money", null);
        w.Moneyitems = Text("Moneyitems", w.Money.transform);
        w.Moneynums = Text("Moneynums", w.Money.transform);
        w.Moneytotal = Text("Moneytotal", w.Money.transform);
        w.ContinueBtn = Make("ContinueBtn", null);
        w.MenuCursor = Make("MenuCursor", null);
    }

    /// <summary>"FinalChoice": the four ending menus.</summary>
    internal static void FinalChoiceScene()
    {
        var f = Make("FinalChoice", null, typeof(FinalChoice)).GetComponent<FinalChoice>();
        // Menus are named Menu0 to Menu3, and their array index is the menu number the
        // final-choice test compares against.
        f.Menus = Enumerable.Range(0, 4).Select(i => Make("Menu" + i, null)).ToArray();
    }

    /// <summary>"Outro": the two ending texts, the hold prompt, the dim and the end music.</summary>
    internal static void Outro()
    {
        var o = Make("OutroCode", null, typeof(OutroCode)).GetComponent<OutroCode>();
        o.OutroTxt = new[] { Text("Txt01", null), Text("Txt02", null) };
        Make("HoldBtnTxt", null);
        Make("Dim", null, typeof(Image));
        Make("EndMusic", null, typeof(AudioSource));
    }

    /// <summary>"CombatTest": the aim with its arrow, six bullets and hit marks, two gunfire points with their three sounds.</summary>
    internal static void CombatTest()
    {
        var c = Make("Combat", null, typeof(Combat)).GetComponent<Combat>();
        c.CombatAim = Make("CombatAim", null).GetComponent<RectTransform>();
        Make("Arrow", c.CombatAim);
        c.BulletImg = Enumerable.Range(0, 6).Select(i => Make("Bullet" + i, null, typeof(Image)).GetComponent<Image>()).ToArray();
        c.HitPos = Enumerable.Range(0, 6).Select(i => Make("Hit" + i, null).GetComponent<RectTransform>()).ToArray();
        c.GunfirePoint = new Transform[2];
        c.GunfirePS = new ParticleSystem[2];
        for (int i = 0; i < 2; i++)
        {
            c.GunfirePoint[i] = Make("GunfirePoint" + i, null).transform;
            // Each gunfire point gets its sounds as children in this order, so child 0 is Swoosh,
            // child 1 is Cock and child 2 is Shoot.
            foreach (var s in new[] { "Swoosh", "Cock", "Shoot" })
                Make(s, c.GunfirePoint[i], typeof(AudioSource));
            c.GunfirePS[i] = Make("GunfirePS" + i, null, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        }
        // Add is called straight on the three clip lists, so a new Combat already holds them as
        // lists; each one gets one empty clip here.
        c.audioSwoosh.Add(new AudioClip());
        c.audioCock.Add(new AudioClip());
        c.audioShoot.Add(new AudioClip());
    }

    /// <summary>A terrain piece: the shape with its collider and eight slices, each with its point.</summary>
    internal static void Terrain()
    {
        var t = Make("Terrain", null, typeof(PolygonCollider2D), typeof(SpriteShapeController), typeof(TerrainShape)).GetComponent<TerrainShape>();
        t.Slices = new Transform[8];
        for (int i = 0; i < 8; i++)
        {
            t.Slices[i] = Make("Slice" + i, t.transform).transform;
            // Slices turn 45 degrees clockwise per index (slice 0 at 0, slice 1 at -45, slice 7 at
            // -315), so the eight cover a full turn; the spline later holds eight points.
            t.Slices[i].localRotation = Quaternion.Euler(0, 0, i * -45);
            Make("Point", t.Slices[i]);
        }
    }

    /// <summary>Saves the profile at the agency, as the hunt does before its results, after setup; then opens scene.</summary>
    static void OpenSaved(string scene, Action setup, float seconds = 0.2f)
    {
        // The Agency is opened before setup runs, so setup's values overwrite whatever that scene
        // loaded and are the ones Save writes. The target scene then opens for the given seconds.
        Open("Agency");
        setup();
        Standard.ins.SC.Save();
        Open(scene, seconds);
    }

    static bool Unlocked(string id)
    {
        // The unlocked flag comes back through the out parameter, and the call's own return value
        // is ignored.
        Steamworks.SteamUserStats.GetAchievement(id, out bool a);
        return a;
    }

    [Fact]
    public void ResultsListTheGainsRevealInStagesSkipAndSaveAMonthsLastDayAndUnlockAchievements()
    {
        Builders["EndLevel"] = EndLevel;
        Globals.CurrentState = State.BountyCaught;
        // The three XP gains add up to the total: 200 + 50 + 100 = 350.
        Globals.GainXpBounty = 200; Globals.GainXpSpeed = 50; Globals.GainXpDay = 100; Globals.GainXp = 350;
        Globals.GainMoneyBounty = 80; Globals.GainMoneyGold = 40; Globals.GainMoney = -120;
        Globals.Sickdays = 3;
        OpenSaved("EndLevel", () =>
        {
            Globals.ActiveBounty = 0;
            Globals.DayNum = 30;
            // These stat values are saved with the profile, and the achievement asserts below
            // expect four achievements to come out unlocked and two not.
            Globals.Stats[1] = 400001; Globals.Stats[4] = 20; Globals.Stats[6] = -201; Globals.Stats[8] = 31; Globals.Stats[11] = 50000; Globals.Stats[13] = 4;
        }, 0.5f);
        var w = GameObject.Find("WinScreen").GetComponent<WinScreen>();
        // The header starts hidden even though its text is already filled in; only the reveal is
        // timed.
        Assert.False(w.HeaderTxt.gameObject.activeSelf);
        Assert.Equal("BOUNTY CAUGHT\r\n\r\nYOU NEED 3 DAYS TO RECOVER", w.HeaderTxt.text);
        Assert.Equal("Bounty\nSpeed\nDays (5)", w.XPitems.text);
        Assert.Equal("200XP\n50XP\n100XP", w.XPnums.text);
        Assert.Equal("350XP", w.XPtotal.text);
        Assert.Equal("Bounty\nGold at 20 a piece\nOther", w.Moneyitems.text);
        Assert.Equal("$80\n$40\n-$50", w.Moneynums.text);
        Assert.Equal("-$120", w.Moneytotal.text);

        // After 2 seconds the header and XP panel are shown but not money or continue. After 4.5
        // more seconds everything is shown and the wrap-up stinger plays.
        Host.Run(2f);
        Assert.True(w.HeaderTxt.gameObject.activeSelf && w.XP.activeSelf);
        Assert.False(w.Money.activeSelf || w.ContinueBtn.activeSelf);
        Host.Run(4.5f);
        Assert.True(w.Money.activeSelf && w.ContinueBtn.activeSelf && w.MenuCursor.activeSelf);
        Assert.True(GameObject.Find("StingerWrapUp").GetComponent<AudioSource>().isPlaying);

        Assert.True(Unlocked("ach_WandrinStar") && Unlocked("ach_Gambler") && Unlocked("ach_Coffee") && Unlocked("ach_GiveUp"));
        Assert.False(Unlocked("ach_WonDuels") || Unlocked("ach_Dark"));

        // Reopening the Agency loads the saved profile. Day 30 has become day 31 in month 2, and
        // the history has entries for both day 30 and day 31.
        Open("Agency");
        Assert.Equal(31, Globals.DayNum);
        Assert.Equal(2, Globals.Month);
        Assert.Equal(1, Globals.DayHistory[30]);
        Assert.Equal(1, Globals.DayHistory[31]);
    }

    [Fact]
    public void TheHeaderFollowsTheOutcomeAndALowAimHasTheGoldStolen()
    {
        Builders["EndLevel"] = EndLevel;
        // Sick days of 1 and 3 give the singular and plural recovery lines; 0 adds none. For
        // GotShot and GotBeatenUp, aim 3 adds the stolen-gold clause and aim 4 does not.
        var cases = new (State state, int aim, int sick, string header)[]
        {
            (State.BountyShot, 0, 0, "BOUNTY SHOT"),
            (State.Lost, 0, 1, "THE BOUNTY GOT AWAY\r\n\r\nYOU NEED A DAY TO RECOVER"),
            (State.GotShot, 3, 0, "YOU GOT SHOT AND YOUR GOLD WAS STOLEN"),
            (State.GotShot, 4, 0, "YOU GOT SHOT"),
            (State.GotBeatenUp, 3, 0, "YOU GOT BEATEN UP AND YOUR GOLD WAS STOLEN"),
            (State.GotBeatenUp, 4, 0, "YOU GOT BEATEN UP"),
            (State.GiveUp, 0, 0, "YOU GAVE UP"),
        };
        foreach (var c in cases)
        {
            Globals.CurrentState = c.state;
            Globals.Sickdays = c.sick;
            // PlayerAim is set inside setup so that it is saved before the results screen reads
            // it.
            OpenSaved("EndLevel", () => { Globals.ActiveBounty = 0; Globals.PlayerAim = c.aim; });
            Assert.Equal(c.header, GameObject.Find("WinScreen").GetComponent<WinScreen>().HeaderTxt.text);
        }
    }

    [Fact]
    public void TheFinalChoiceOpensTheMenuOfMoralityAndEdwardsStatus()
    {
        Builders["FinalChoice"] = FinalChoiceScene;
        // Each tuple is morality, the status of bounty 29, and the expected menu index. With
        // status 2, morality -1 gives menu 0 and 0 gives menu 1; status 1 or 0 gives menu 2, and
        // status 3 gives menu 3.
        foreach (var (morality, status, menu) in new[] { (-1f, 2, 0), (0f, 2, 1), (5f, 1, 2), (0f, 0, 2), (0f, 3, 3) })
        {
            OpenSaved("FinalChoice", () => { Globals.Morality = morality; Globals.Bounties[29].Status = status; });
            var menus = GameObject.Find("FinalChoice").GetComponent<FinalChoice>().Menus;
            Assert.Equal(menu, Array.FindIndex(menus, m => m.activeSelf));
            // Exactly one menu may be active, not just the expected one.
            Assert.Single(menus, m => m.activeSelf);
        }
    }

    [Fact]
    public void GoingToAnEndingSetsItAndChangesToTheOutroOrTheSceneSet()
    {
        Builders["FinalChoice"] = FinalChoiceScene;
        Open("FinalChoice");
        GameObject.Find("FinalChoice").GetComponent<FinalChoice>().GoToEnding(2);
        Host.Run(1.2f);
        Assert.Equal("Outro", SceneManager.GetActiveScene().name);
        Assert.Equal(2, Globals.Ending);

        Open("FinalChoice");
        var f = GameObject.Find("FinalChoice").GetComponent<FinalChoice>();
        // SetEndingScene replaces the Outro as the destination, while the ending number is still
        // stored.
        f.SetEndingScene("DemoEnd");
        f.GoToEnding(4);
        Host.Run(1.2f);
        Assert.Equal("DemoEnd", SceneManager.GetActiveScene().name);
        Assert.Equal(4, Globals.Ending);
    }

    [Fact]
    public void TheOutroShowsItsEndingUnlocksItAndAHoldOfGoOrStopAfterTheWaitLeavesForTheMenu()
    {
        Builders["Outro"] = Outro;
        Globals.Ending = 3;
        // The Outro is run for 14.5 seconds so that the texts are set and the ending's achievement
        // is unlocked before any input.
        Open("Outro", 14.5f);
        var o = GameObject.Find("OutroCode").GetComponent<OutroCode>();
        Assert.Equal("Ending 3 begins.", o.OutroTxt[0].text);
        Assert.Equal("Ending 3 ends.", o.OutroTxt[1].text);
        Assert.True(Unlocked("ach_DontFinish"));
        Assert.False(Unlocked("ach_FinishHonorably"));

        // Holding Mouse1 for 2 seconds shows the hold prompt, and releasing it hides the prompt
        // again within one frame.
        Host.Press(KeyCode.Mouse1);
        Host.Run(2f);
        var hold = GameObject.Find("HoldBtnTxt");
        Assert.NotNull(hold);
        Host.Release(KeyCode.Mouse1);
        Host.Frame();
        Assert.False(hold.activeSelf);
        // Holding Mouse0 for 1.5 seconds shows the prompt with the end music at full volume, and
        // 3.5 more seconds reach the Menu.
        Host.Press(KeyCode.Mouse0);
        Host.Run(1.5f);
        Assert.True(hold.activeSelf);
        Assert.Equal(1f, GameObject.Find("EndMusic").GetComponent<AudioSource>().volume);
        Host.Run(3.5f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void GoInTheCombatTestFiresSixShotsThenTheAimStops()
    {
        Builders["CombatTest"] = CombatTest;
        Open("CombatTest");
        var c = GameObject.Find("Combat").GetComponent<Combat>();
        // There are seven taps but only six bullets, so the seventh must not fire.
        for (int i = 0; i < 7; i++)
        {
            Tap(KeyCode.Mouse0);
            Host.Run(0.2f);
        }
        Assert.All(c.BulletImg, b => Assert.Equal(Color.black, b.color));
        // Six distinct x values show that each shot recorded its own hit position.
        Assert.Equal(6, c.HitPos.Select(h => h.anchoredPosition.x).Distinct().Count());
        // Child 2 is the Shoot source, given the order in which CombatTest creates the sounds.
        Assert.True(c.GunfirePS[0].isPlaying && c.GunfirePoint[0].GetChild(2).GetComponent<AudioSource>().isPlaying);
        // After the last shot the aim no longer moves, and the first hit mark is asserted to sit
        // at that final aim position.
        var aim = c.CombatAim.anchoredPosition;
        Host.Run(0.5f);
        Assert.Equal(aim, c.CombatAim.anchoredPosition);
        Assert.Equal(aim, c.HitPos[0].anchoredPosition);
    }

    [Fact]
    public void TheSecretSceneReloadsOnRAndLeavesForTheMenuOnEscape()
    {
        Builders["SecretScene"] = () => Make("SecretScene", null, typeof(SecretScene));
        Open("SecretScene");
        var first = GameObject.Find("SecretScene");
        Tap(KeyCode.R);
        // Unity's overloaded equality reports a destroyed object as null, which is why the old
        // reference is compared with == instead of being checked by Assert.Null.
        Assert.True(first == null);
        Assert.NotNull(GameObject.Find("SecretScene"));
        Tap(KeyCode.Escape);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TReshapesTheTerrainOutsideTheGameScene()
    {
        Builders["TerrainTest"] = Terrain;
        // Both scene names use the same builder, so only the scene name decides whether T reshapes
        // the terrain.
        Builders["Game"] = Terrain;
        foreach (var (scene, reshapes) in new[] { ("TerrainTest", true), ("Game", false) })
        {
            Open(scene);
            var spline = GameObject.Find("Terrain").GetComponent<SpriteShapeController>().spline;
            Assert.Equal(8, spline.GetPointCount());
            var before = Enumerable.Range(0, 8).Select(spline.GetPosition).ToList();
            Tap(KeyCode.T);
            // The spline is reshaped if any of its eight positions differs from before the tap.
            Assert.Equal(reshapes, !before.SequenceEqual(Enumerable.Range(0, 8).Select(spline.GetPosition)));
        }
    }

    [Fact]
    public void SpaceInTheTestScriptPrintsTwoOrThree()
    {
        Builders["testScene"] = () => Make("testScript", null, typeof(testScript));
        Open("testScene");
        var printed = new List<string>();
        // The existing sink is kept and restored after the loop, so later output is not captured
        // into this list.
        var sink = Debug.Sink;
        Debug.Sink = printed.Add;
        for (int i = 0; i < 40; i++)
            Tap(KeyCode.Space);
        Debug.Sink = sink;
        Assert.Equal(40, printed.Count);
        // Forty taps must print exactly forty lines, and the set of distinct values, once sorted,
        // must be just "2" and "3".
        Assert.Equal(new[] { "2", "3" }, printed.Distinct().OrderBy(p => p));
    }
}
