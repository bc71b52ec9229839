/*
 * Drives the Agency scene from start to finish. The constructor registers AgencyScene.Build as the
 * Agency builder, and each test seeds Globals through Arrive, which saves them to slot 1 and opens
 * the Agency so that the scene reads them back. The tests then advance time with Host.Run and
 * Host.Frame, press keys with Tap, call menu methods directly, and check texts, active flags,
 * scene names and saved slots. Saved reads a slot back into Globals to check what was written, and
 * SaveCheckpoint writes the checkpoint slot. Within a test, a later Arrive sets only the values it
 * names and keeps the rest from before.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class AgencyTests : TestScene
{
    public AgencyTests() => Scenes.Builders["Agency"] = AgencyScene.Build;

    /// <summary>
    /// Saves slot 1 as <paramref name="profile"/> leaves it (tutorials 11 and 12 already seen), then arrives at the
    /// agency, whose Standard loads it.
    /// </summary>
    static AgencyCode Arrive(Action profile)
    {
        // The profile is set and saved while the Street scene is open, before the Agency exists,
        // so the Agency starts from that saved slot.
        Open("Street");
        // Tutorials 11 and 12 are marked seen before profile runs, so a profile can reset one of
        // them to make its tip show.
        Globals.Tut[11] = 1;
        Globals.Tut[12] = 1;
        profile();
        Standard.ins.SC.Save();
        Open("Agency");
        return GameObject.Find("GameStuff").GetComponent<AgencyCode>();
    }

    static void SaveCheckpoint()
    {
        // Writes the live Globals to the checkpoint slot, then points ProfString back at slot 1 so
        // that later saves go there.
        Globals.ProfString = "BountyData01c";
        Standard.ins.SC.Save();
        Globals.ProfString = "BountyData01";
    }

    static string Label(GameObject button) => button.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text;

    /// <summary>Loads a slot into Globals, as the next scene would, and reads it.</summary>
    static T Saved<T>(Func<T> value, string slot = "BountyData01")
    {
        // ProfString is swapped only for the Load, so the current slot stays the same; the loaded
        // values replace the live Globals, and value reads them after the load.
        string current = Globals.ProfString;
        Globals.ProfString = slot;
        Standard.ins.SC.Load();
        Globals.ProfString = current;
        return value();
    }

    [Fact]
    public void ArrivalShowsStatsDateAndTheEarnedButtonsThenTheCalendarOnANewDayOrTheMenuOnTheSameDay()
    {
        var ac = Arrive(() =>
        {
            // DayNum 10 after a last visit on day 5 is a new day, so the calendar opens instead of
            // the main menu.
            Globals.DayNum = 10; Globals.LastAgencyDay = 5;
            Globals.TotalBudget = 1234; Globals.XP = 250;
            Globals.PlayerSpeed = 2; Globals.PlayerPerception = 1; Globals.PlayerAim = 1; Globals.PlayerNegotiation = 1;
            Globals.StatMissions = 2;
            Globals.SecretMapFound = 5; Globals.SecretMapPlaced = 3;
            Globals.PerksUnlocked[4] = 1;
        });
        // Player level 5 equals 2 + 1 + 1 + 1, the four skill levels set above.
        Assert.Equal("Money: $1234 | Player level: 5 | Available experience: <color=#D9B77E>250 XP", GameObject.Find("Statstxt").GetComponent<TextMeshProUGUI>().text);
        Assert.Equal("SATURDAY, SEPTEMBER 10, 1881", GameObject.Find("DateTxt").GetComponent<TextMeshProUGUI>().text);
        Assert.True(ac.Menus[2].activeSelf);
        Assert.False(ac.Menus[0].activeSelf);
        // Wall, Map and Perks have joined the main column, Reload is missing, and Practice comes
        // last.
        Assert.Equal(new[] { "Bounties", "Wall", "Upgrades", "Map", "Perks", "Calendar", "Practice" },
            ac.MainMenuBtns.Cast<Transform>().Select(t => t.name));
        // The label counts pieces found but not yet placed: 5 - 3 = 2.
        Assert.Equal("Pieces of a Map (2)", Label(ac.HiddenBtns[0]));

        // The same day again, with the map done: Hunt Edward takes the map's place, and in the first
        // month there is no checkpoint to reload.
        ac = Arrive(() => { Globals.LastAgencyDay = 10; Globals.SecretMapFound = 9; Globals.SecretMapPlaced = 9; });
        // The second arrival changed only three values; DayNum stayed at 10, so LastAgencyDay 10
        // makes it the same day and the menu opens.
        Assert.True(ac.Menus[0].activeSelf);
        Assert.False(ac.Menus[2].activeSelf);
        // On the same day the ambient sound plays at once; on a new day it waits until the
        // calendar hides.
        Assert.True(ac.RS.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(new[] { "Bounties", "Wall", "Upgrades", "HuntEdward", "Perks", "Calendar", "Practice" },
            ac.MainMenuBtns.Cast<Transform>().Select(t => t.name));

        // Tutorial 11 after the first mission and 13 for a low morality hold the menus until closed.
        foreach (var (tut, set) in new (int, Action)[] { (11, () => Globals.Tut[11] = 0), (13, () => Globals.Morality = -4) })
        {
            // Each pair is a tutorial and the change that triggers it: the first undoes Arrive's
            // mark on tutorial 11, and the second sets Morality to -4.
            ac = Arrive(set);
            Assert.Equal("Tip " + tut, ac.Message.HeaderTxt.text);
            Assert.Equal("Tip " + tut + " explained.", ac.Message.DescTxt.text);
            // Showing the tip marks it seen, and the main menu stays off until Exit closes the
            // tip.
            Assert.Equal(1, Globals.Tut[tut]);
            Assert.False(ac.Menus[0].activeSelf);
            ac.Message.Exit();
            Assert.True(ac.Menus[0].activeSelf);
        }
    }

    /// <summary>
    /// Maps a day to its box as day - DayOffset + StartDay - 1, both values taken from the page's
    /// JSON; with DayOffset 30 and StartDay 6, day 38 is box 13.
    /// </summary>
    static Transform Box(CalendarMonth page, int day) => page.DayBoxes[day - page.DayOffset + page.StartDay - 1].transform;

    [Fact]
    public void TheCalendarReplaysTheDaysSinceTheLastVisitShowsTheDaysLeftFlipsMonthsAndCloses()
    {
        var ac = Arrive(() =>
        {
            // Days 38 and 39 fall between the last visit and today, so they are replayed with the
            // DayHistory codes set here.
            Globals.DayNum = 40; Globals.LastAgencyDay = 37; Globals.TotalBudget = 1500;
            Globals.DayHistory[38] = 205; Globals.DayHistory[39] = 3;
        });
        var cal = ac.Menus[2].GetComponent<Calendar>();
        var october = cal.Months[2].GetComponent<CalendarMonth>();
        Assert.True(october.gameObject.activeSelf);
        Assert.Equal("OCTOBER 1881", october.header.text);
        Assert.Equal("DEBT: $1500 / $2000", GameObject.Find("DebtTxt").GetComponent<TextMeshProUGUI>().text);
        Assert.Equal(300, GameObject.Find("DebtProg").GetComponent<RectTransform>().sizeDelta.x);
        // Child 1 is the Past marker, and day 38 is not yet marked as past before the replay.
        Assert.False(Box(october, 38).GetChild(1).gameObject.activeSelf);

        Host.Run(2.6f);
        Assert.Equal(40, Globals.LastAgencyDay);
        // Child 4 is Mark and child 3 Symbol, from the scene's box layout; today, day 40, shows
        // child 2, Today.
        Assert.Equal("Symbol2", Box(october, 38).GetChild(4).GetComponent<Image>().sprite.name);
        Assert.Equal("Symbol3", Box(october, 39).GetChild(3).GetComponent<Image>().sprite.name);
        Assert.True(Box(october, 39).GetChild(1).gameObject.activeSelf);
        Assert.True(Box(october, 40).GetChild(2).gameObject.activeSelf);
        Host.Run(1.2f);
        Assert.Equal("21 DAYS REMAIN", cal.DaysRemainTxt.text);
        Assert.Equal("until the next payment", cal.TillPaymentTxt.text);
        Host.Run(2f);
        // Closing the calendar sets the hide trigger, and after it the ambient sound object is
        // active.
        Assert.Equal(new[] { "hide" }, cal.GetComponent<Animator>().triggers);
        Assert.True(ac.RS.gameObject.activeSelf);

        // Opened from the menu on the same day, it turns its pages with the arrows.
        ac = Arrive(() => Globals.LastAgencyDay = 40);
        cal = ac.Menus[2].GetComponent<Calendar>();
        // On the same day the calendar doesn't open by itself, so it is switched on by hand.
        ac.Menus[2].SetActive(true);
        Host.Run(1.1f);
        Tap(KeyCode.LeftArrow);
        // Left turns back to September, which is already paid, so DebtTxt reads $1000 PAID.
        Assert.True(cal.Months[1].activeSelf && !cal.Months[2].activeSelf);
        Assert.Equal("$1000 PAID", GameObject.Find("DebtTxt").GetComponent<TextMeshProUGUI>().text);
        Tap(KeyCode.RightArrow);
        Tap(KeyCode.RightArrow);
        Tap(KeyCode.RightArrow);
        Tap(KeyCode.RightArrow);
        Assert.True(cal.Months[4].activeSelf);
        // Months[4] shows a $4000 debt, the amount the final payment in the bank test pays.
        Assert.Equal("DEBT: $0 / $4000", GameObject.Find("DebtTxt").GetComponent<TextMeshProUGUI>().text);
        Tap(KeyCode.Escape);
        Assert.Equal(new[] { "hide" }, cal.GetComponent<Animator>().triggers);
    }

    [Fact]
    public void AtAMonthsEndTheBankTakesTheDebtOnceSavesBothSlotsAndShowsTheNextMonth()
    {
        var ac = Arrive(() => { Globals.DayNum = 62; Globals.LastAgencyDay = 59; Globals.TotalBudget = 2500; });
        // After the replay the calendar shows Months[3] with payment due, and two seconds later
        // the bank replaces it.
        Host.Run(4.2f);
        Assert.True(ac.Menus[2].GetComponent<Calendar>().Months[3].activeSelf);
        Assert.Equal("PAYMENT DUE", ac.Menus[2].GetComponent<Calendar>().DaysRemainTxt.text);
        Host.Run(2f);
        var bank = ac.Menus[4].GetComponent<Bank>();
        Assert.True(bank.gameObject.activeSelf);
        Assert.False(ac.Menus[2].activeSelf);
        // $2500 held against a $2000 debt, with $1000 already paid earlier.
        Assert.Equal(("$2500", "$2000", "$1000"), (bank.YourMoneyTxt.text, bank.DebtTxt.text, bank.DebtPaidTxt.text));
        Assert.Equal("You have enough money to pay this month.", bank.Message.text);
        Assert.Equal(new[] { "Pay" }, bank.Buttons.Cast<Transform>().Select(t => t.name));

        // PayDebt is called twice, but only one payment is taken: 2500 - 2000 = 500.
        bank.PayDebt();
        bank.PayDebt();
        Host.Run(7f);
        Assert.Equal(500, Globals.TotalBudget);
        Assert.False(bank.gameObject.activeSelf);
        Assert.Equal("November", ac.Menus[5].GetComponent<MonthInterlude>().Header.text);
        Assert.True(GameObject.Find("EdwardTheme").GetComponent<AudioSource>().isPlaying);
        Steamworks.SteamUserStats.GetAchievement("ach_November", out bool november);
        Assert.True(november);
        // Both the checkpoint slot and slot 1 hold the paid budget and day 62.
        Assert.Equal((500f, 62), Saved(() => (Globals.TotalBudget, Globals.LastAgencyDay), "BountyData01c"));
        Assert.Equal((500f, 62), Saved(() => (Globals.TotalBudget, Globals.LastAgencyDay)));

        // The last payment leads to the final choice.
        ac = Arrive(() => { Globals.DayNum = 123; Globals.LastAgencyDay = 123; Globals.TotalBudget = 5000; });
        bank = ac.Menus[4].GetComponent<Bank>();
        // Month 4 costs $4000, so $5000 leaves $1000, and the last payment moves on to
        // FinalChoice.
        bank.OpenBankAndPayForMonth(4);
        bank.PayDebt();
        Host.Run(8.2f);
        Assert.Equal("FinalChoice", SceneManager.GetActiveScene().name);
        Assert.Equal(1000, Globals.TotalBudget);
    }

    [Fact]
    public void WithoutEnoughMoneyTheBankShowsTheShortfallAndStartOverOrQuitResetTheProfile()
    {
        // Month 1 costs $1000 and only $400 is held, so the message says $600 short; in month 1
        // StartOver is offered instead of ReloadCheckpoint.
        var ac = Arrive(() => { Globals.DayNum = 30; Globals.LastAgencyDay = 30; Globals.TotalBudget = 400; Globals.StatMissions = 3; });
        var bank = ac.Menus[4].GetComponent<Bank>();
        bank.OpenBankAndPayForMonth(1);
        Host.Frame();
        Assert.Equal("You are $600 short.", bank.Message.text);
        Assert.Equal(new[] { "StartOver", "Quit" }, bank.Buttons.Cast<Transform>().Select(t => t.name));
        bank.StartOver();
        Host.Run(1.2f);
        Assert.Equal("Agency", SceneManager.GetActiveScene().name);
        // StartOver restarts the profile at day 1 with no missions and $20, and the new Agency
        // opens on the calendar.
        Assert.Equal((1, 0, 20f), (Globals.DayNum, Globals.StatMissions, Globals.TotalBudget));
        Assert.True(GameObject.Find("GameStuff").GetComponent<AgencyCode>().Menus[2].activeSelf);

        // Month 2 with $1500 against $2000 is $500 short; the checkpoint saved next makes
        // ReloadCheckpoint the offered button.
        ac = Arrive(() => { Globals.DayNum = 61; Globals.LastAgencyDay = 61; Globals.TotalBudget = 1500; });
        SaveCheckpoint();
        bank = ac.Menus[4].GetComponent<Bank>();
        bank.OpenBankAndPayForMonth(2);
        Host.Frame();
        Assert.Equal("You are $500 short.", bank.Message.text);
        Assert.Equal(new[] { "ReloadCheckpoint", "Quit" }, bank.Buttons.Cast<Transform>().Select(t => t.name));
        bank.Quit();
        Host.Run(1.2f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        // Quit deletes both slots and leaves for the Menu scene.
        Assert.False(PlayerPrefs.HasKey("BountyData01") || PlayerPrefs.HasKey("BountyData01c"));
    }

    [Fact]
    public void TheBoardOffersThreeBountiesWithRolledTermsShowsThePosterAndHuntingOneAdvancesTheDay()
    {
        var ac = Arrive(() =>
        {
            // With bounties 0 to 14 at status 2, the board offers 15, 16 and 17; the InfoFound on
            // 16 fills the first line of its additional notes.
            Globals.DayNum = 20; Globals.LastAgencyDay = 20; Globals.TotalBudget = 500; Globals.Morality = 14; Globals.StatMissions = 1;
            for (int i = 0; i < 15; i++)
                Globals.Bounties[i].Status = 2;
            Globals.Bounties[16].InfoFound = "Speed";
        });
        ac.Menus[1].SetActive(true);
        Host.Frame();
        var board = ac.Menus[1].GetComponent<BountyMenu>();
        Assert.Equal(new[] { 15, 16, 17 }, Globals.CurrentBounties.OrderBy(b => b));
        foreach (var b in Globals.CurrentBounties.Select(i => Globals.Bounties[i]))
        {
            Assert.Contains(b.Territory, b.PossibleTerritories);
            Assert.InRange(b.Days, 3, 7);
            Assert.Equal(b.DefaultValue * 10, b.Value);
            Assert.Equal(2, b.Henchmen);
            Assert.Equal(1, b.CurrentAppearance);
        }
        var offers = Globals.CurrentBounties.ToList();
        var first = Globals.Bounties[Globals.CurrentBounties[0]];
        Assert.Equal(first.Name + " - $" + first.Value, GameObject.Find("BountyNameTxt").GetComponent<TextMeshProUGUI>().text);
        Assert.Equal("Wanted for robbery", GameObject.Find("BountyWantedTxt").GetComponent<TextMeshProUGUI>().text);

        // SetBounty takes a position among the offers and not a bounty number, so bounty 16's
        // position is looked up first.
        int pick = Globals.CurrentBounties.IndexOf(16);
        var quinn = Globals.Bounties[16];
        var terms = (quinn.Territory, quinn.Days);
        board.SetBounty(pick);
        Assert.Equal(("Quinn Tate", "for robbery", "$520"), (board.PosterName.text, board.PosterReason.text, board.PosterValue.text));
        Assert.Equal(quinn.Days + " days to apprehend", board.PosterDays.text);
        Assert.Equal("Last seen in " + Standard.ins.Territories[quinn.Territory].Name, board.PosterPlace.text);
        Assert.Equal("Slow\n...\n...\n...", board.AdditionalTxt.text);
        Assert.Equal(16, Globals.ActiveBounty);

        // Hunting twice moves the day on only once: DayNum becomes 21, and DayHistory[20] records
        // 1.
        board.HuntBounty();
        board.HuntBounty();
        Host.Run(1.2f);
        Assert.Equal("Perks", SceneManager.GetActiveScene().name);
        // The Perks scene loaded what HuntBounty saved.
        Assert.Equal((21, 20, 1), (Globals.DayNum, Globals.LastAgencyDay, Globals.DayHistory[20]));
        // The offers and Quinn's rolled territory and days come through the save into the Perks
        // scene unchanged.
        Assert.Equal(offers, Globals.CurrentBounties);
        Assert.Equal(terms, (Globals.Bounties[16].Territory, Globals.Bounties[16].Days));
    }

    [Fact]
    public void OnTheFirstMissionAPoorHunterStaysInTheFirstTerritoryAndRidesStraightOut()
    {
        // On day 1 every offer lies in territory 0, and hunting with the Bad gun trait goes to
        // Game rather than Perks and clears the trait.
        var ac = Arrive(() => { Globals.DayNum = 1; Globals.Bounties[0].Trait = "Bad gun"; });
        ac.Menus[1].SetActive(true);
        Host.Frame();
        Assert.All(Globals.CurrentBounties, b => Assert.Equal(0, Globals.Bounties[b].Territory));
        var board = ac.Menus[1].GetComponent<BountyMenu>();
        board.SetBounty(Globals.CurrentBounties.IndexOf(0));
        board.HuntBounty();
        Host.Run(1.2f);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Equal("", Globals.Bounties[0].Trait);
    }

    [Fact]
    public void PracticeTrainsForADayReloadGoesBackToTheCheckpointAndHuntingEdwardRidesToThePerks()
    {
        var ac = Arrive(() =>
        {
            // The checkpoint is saved with $999 and XP 10; the budget then drops to 50, which
            // Arrive saves in slot 1.
            Globals.DayNum = 70; Globals.LastAgencyDay = 70; Globals.XP = 10; Globals.TotalBudget = 999;
            Globals.SecretMapFound = 9; Globals.SecretMapPlaced = 9;
            SaveCheckpoint();
            Globals.TotalBudget = 50;
        });
        ac.Practice();
        // Practice adds 30 XP (10 to 40) and one day (70 to 71), but slot 1 still holds day 70.
        Assert.Equal((40, 71), (Globals.XP, Globals.DayNum));
        Assert.Equal("THURSDAY, NOVEMBER 10, 1881", GameObject.Find("DateTxt").GetComponent<TextMeshProUGUI>().text);
        Assert.Equal(70, Saved(() => Globals.DayNum));

        ac.ReloadCheckpoint();
        Host.Run(1.2f);
        ac = GameObject.Find("GameStuff").GetComponent<AgencyCode>();
        // Reloading restores the checkpoint's $999, XP 10 and day 70, and the reloaded Agency
        // still has its Reload button.
        Assert.Equal((999f, 10, 70), (Globals.TotalBudget, Globals.XP, Globals.DayNum));
        Assert.NotNull(ac.ReloadBtn);

        // The persistent hover listener fills Edward's poster.
        ac.HiddenBtns[1].GetComponent<HoverCode>().UE_Hover.Invoke();
        var poster = GameObject.Find("EdwardPoster").GetComponent<Edward>();
        Assert.Equal(("for murder", "5 days to apprehend", "Last seen in Gran Pradera"), (poster.TxtWanted.text, poster.TxtDays.text, poster.TxtPlace.text));
        ac.HuntEdward();
        Host.Run(1.2f);
        Assert.Equal("Perks", SceneManager.GetActiveScene().name);
        // Hunting Edward makes bounty 29 active in territory 2, moves to day 71 and keeps
        // LastAgencyDay at 70.
        Assert.Equal((29, 71, 70, 2), (Globals.ActiveBounty, Globals.DayNum, Globals.LastAgencyDay, Globals.Bounties[29].Territory));
    }

    [Fact]
    public void BuyingTheNextLevelOfASkillCostsItsPriceRaisesThePlayerLevelSavesAndPlaysTheLevelUp()
    {
        var ac = Arrive(() =>
        {
            Globals.LastAgencyDay = Globals.DayNum;
            Globals.XP = 250; Globals.PlayerSpeed = 1; Globals.PlayerPerception = 1; Globals.PlayerAim = 1; Globals.PlayerNegotiation = 1;
        });
        var u = ac.Upgrades;
        Assert.Equal("Upgrades (4)", u.UpgradeBtnTxt.text);
        ac.Menus[3].SetActive(true);
        Host.Frame();
        Assert.Equal("Speed Lvl 1   (<color=#614750>50 XP</color>)", u.InfoHeader.text);
        u.SpeedBtns[3].GetComponent<HoverCode>().UE_Hover.Invoke();
        u.SpeedBtns[3].GetComponent<HoverCode>().UE_Click.Invoke();
        // Level 3 is two above Speed 1, and clicking it leaves XP and Speed unchanged.
        Assert.Equal((250, 1f), (Globals.XP, Globals.PlayerSpeed));

        u.SpeedBtns[2].GetComponent<HoverCode>().UE_Hover.Invoke();
        Assert.Equal("Speed Lvl 2   (<color=#614750>100 XP</color>)", u.InfoHeader.text);
        Assert.Equal("Your horse rides faster.", u.InfoText.text);
        // The selected level keeps its price while the grid is priced again (here by a cheat).
        Type("perkmeup");
        // The cheat was typed between the hover and the click, and the click still pays the 100 XP
        // shown for level 2: 250 - 100 = 150.
        u.SpeedBtns[2].GetComponent<HoverCode>().UE_Click.Invoke();
        // Speed 2 with the other skills at 1 gives player level 5.
        Assert.Equal((150, 2f, 5), (Globals.XP, Globals.PlayerSpeed, Globals.PlayerLvl));
        Assert.Equal((150, 2f), Saved(() => (Globals.XP, Globals.PlayerSpeed)));
        Assert.Equal(Standard.ins.Colors[1], u.SpeedBtns[2].GetComponent<Image>().color);
        Assert.Equal("Perks: 1\nRerolls: 0", u.PerksCount.text);
        var sound = GameObject.Find("Sounds").GetComponent<AudioSource>();
        // Clip5 plays at once and Clip7 0.4 s later, and the menu takes no input until about 1.2 s
        // after the purchase.
        Assert.Equal("Clip5", sound.clip.name);
        Assert.False(u.GetComponent<MenuInteract>().enabled);
        Host.Run(0.4f);
        Assert.Equal("Clip7", sound.clip.name);
        Assert.Equal("default", u.PerksCount.GetComponent<Animation>().playing);
        // x = 100 is Lvl5's place in the level number row, 5 × 20.
        Assert.Equal(100, u.PlayerLvl.anchoredPosition.x);
        Host.Run(0.8f);
        Assert.True(u.GetComponent<MenuInteract>().enabled);

        // The older menu prices a level at 100 XP for each level already held.
        var old = ac.Menus[10].GetComponent<UpgradesMenu>();
        // Aim 1 costs 100 XP and Aim 2 costs 200, so buying Aim 2 takes 150 to 150 - 100 = 50.
        ac.Menus[10].SetActive(true);
        Host.Frame();
        Assert.Equal("Aim: Lv1 (100XP)", Label(old.btnAim));
        old.IncreaseAim();
        Assert.Equal((50, 2f, "Aim: Lv2 (200XP)"), (Globals.XP, Globals.PlayerAim, Label(old.btnAim)));
        Assert.Equal(2f, Saved(() => Globals.PlayerAim));
    }

    [Fact]
    public void TheWheelSpinsUntilItStopsAndGivesThePerkUnderThePointerAndThePerkViewShowsTheUnlockedPerks()
    {
        var ac = Arrive(() => { Globals.LastAgencyDay = Globals.DayNum; Globals.PlayerSpeed = 5; Globals.PerksUnlocked[2] = Globals.PerksUnlocked[9] = 1; });
        var perks = ac.Menus[6].GetComponent<Perks>();
        // No code calls the private GoToPerks: the scene calls it by name.
        Host.SendMessage(ac.Upgrades, "GoToPerks");
        // The eight slices get eight different perks, in perkNum's order.
        Assert.Equal(8, perks.perkNum.Distinct().Count());
        Assert.Equal(perks.perkNum, perks.Slices.Select(s => s.id));
        Assert.Equal(Standard.ins.Perks[perks.perkNum[0]].Name, perks.Slices[0].Title.text);
        Host.Frame();
        // Before the spin, Right turns the wheel, also once it has come to rest.
        Host.Run(0.6f);
        // rest is read after 0.6 s, before Right is pressed.
        float rest = perks.WheelRB.transform.eulerAngles.z;
        Host.Press(KeyCode.RightArrow);
        Host.Run(1.5f);
        Host.Release(KeyCode.RightArrow);
        // How far Right turned the wheel clockwise, wrapped into 0 to 360: a rest of 10 and a z of
        // 350 give (10 - 350 + 360) % 360 = 20.
        float turned = (rest - perks.WheelRB.transform.eulerAngles.z + 360) % 360;
        Assert.InRange(turned, 5, 90);
        Host.Run(1.5f);
        perks.Spin();
        Host.Run(1f);
        // One second after the spin the speed lies within 80 to 150 degrees a second, and the
        // buttons are hidden.
        Assert.InRange(perks.WheelRB.angularVelocity, 80, 150);
        Assert.True(perks.WheelRB.transform.eulerAngles.z > 60);
        Assert.False(perks.Btns.activeSelf);

        // Runs at most 60 × 40 = 2400 frames and stops as soon as a perk is granted.
        for (int frame = 0; frame < 60 * 40 && Globals.Perks.Count == 0; frame++)
            Host.Frame();
        Assert.Equal(0, perks.WheelRB.angularVelocity);
        // Slice i sits at -45·i, so the slice at the top is z / 45 rounded, wrapped by % 8: z =
        // 350 gives 7.8, which rounds to 8 and wraps to 0.
        int under = Mathf.RoundToInt(perks.WheelRB.transform.eulerAngles.z / 45) % 8;
        Assert.Equal(new[] { perks.Slices[under].id }, Globals.Perks);
        // Only the winning slice stays visible; about two seconds later the wheel closes and the
        // upgrades menu is back.
        Assert.Equal(new[] { under }, Enumerable.Range(0, 8).Where(i => perks.Slices[i].gameObject.activeSelf));
        Assert.True(perks.FinalBG.activeSelf && perks.gameObject.activeSelf);
        Host.Run(2.1f);
        Assert.False(perks.gameObject.activeSelf);
        Assert.True(ac.Menus[3].activeSelf);

        var view = ac.Menus[7].GetComponent<PerkView>();
        ac.Menus[0].SetActive(false);
        ac.Menus[7].SetActive(true);
        Host.Run(1.5f);
        foreach (var s in view.PS)
        {
            // A slice's sibling index is its perk id; perks 2 and 9 show their names and state 1,
            // and the others show an empty title and state 0.
            bool unlocked = s.transform.GetSiblingIndex() is 2 or 9;
            Assert.Equal(unlocked ? Standard.ins.Perks[s.transform.GetSiblingIndex()].Name : "", s.Title.text);
            Assert.Equal(unlocked ? 1 : 0, s.AC.GetInteger("state"));
        }
        view.Close();
        Assert.True(ac.Menus[0].activeSelf);
    }

    [Fact]
    public void TheLastMapPieceMovedAndTurnedIntoPlaceSnapsAndShowsTheOutro()
    {
        // With eight of nine pieces placed, piece 8 is left, and its place is (60, -40) on the
        // grid.
        var ac = Arrive(() => { Globals.LastAgencyDay = Globals.DayNum; Globals.SecretMapFound = 9; Globals.SecretMapPlaced = 8; });
        var map = ac.Menus[8].GetComponent<SecretMap>();
        ac.HiddenBtns[0].GetComponent<HoverCode>().UE_Click.Invoke();
        Host.Frame();
        Assert.True(GameObject.Find("StingerEdward").GetComponent<AudioSource>().isPlaying);
        Assert.True(map.Page[0].activeSelf && map.Pieces[8].gameObject.activeSelf);
        Assert.All(map.Pieces.Take(8), p => Assert.Equal(map.LightGray, p.GetChild(0).GetComponent<Image>().color));

        var place = ((RectTransform)map.PiecePos[8]).anchoredPosition;
        map.Pieces[8].eulerAngles = new Vector3(0, 0, 270);
        // The piece is turned to 270 and the mouse is moved to the place's screen point, counted
        // from the screen centre.
        Host.MoveMouse(new Vector3(Screen.width / 2 + place.x, Screen.height / 2 + place.y));
        Host.Run(0.2f);
        // After 0.2 s the piece sits on its place but is not yet counted as placed.
        Assert.Equal(8, Globals.SecretMapPlaced);
        Assert.Equal(place, ((RectTransform)map.Pieces[8]).anchoredPosition);
        // The click completes it: SecretMapPlaced reaches 9, the piece turns light gray and the
        // outro page replaces the map page.
        Tap(KeyCode.Mouse0);
        Host.Run(0.3f);
        Assert.Equal(9, Globals.SecretMapPlaced);
        Assert.Equal(place, ((RectTransform)map.Pieces[8]).anchoredPosition);
        Assert.Equal(map.LightGray, map.Pieces[8].GetChild(0).GetComponent<Image>().color);
        Assert.True(map.Page[2].activeSelf && !map.Page[0].activeSelf);
        Steamworks.SteamUserStats.GetAchievement("ach_CompleteMap", out bool complete);
        Assert.True(complete);
        // The Map button compares equal to null once destroyed, as Unity objects do, and
        // HuntEdward has moved into the main column.
        Assert.True(ac.HiddenBtns[0] == null);
        Assert.Equal(ac.MainMenuBtns, ac.HiddenBtns[1].transform.parent);
    }

    static void Type(string keys)
    {
        // Maps a lowercase letter to a key by its distance from 'a', so 'p' is KeyCode.A + 15;
        // this relies on the letter codes running in order.
        foreach (char c in keys)
            Tap(KeyCode.A + (c - 'a'));
    }

    [Fact]
    public void TypingPerkmeupUnlocksEveryPerkAndSavesAndNocheatTurnsCheatsOff()
    {
        var ac = Arrive(() => Globals.LastAgencyDay = Globals.DayNum);
        var text = GameObject.Find("CheatText").GetComponent<TextMeshProUGUI>();
        // nocheat with no cheat on leaves the cheat text empty.
        Type("nocheat");
        Assert.Equal("", text.text);
        // perkmeup turns cheats on and unlocks every perk.
        Type("perkmeup");
        Assert.Equal("PERKMEUP: All Perks discovered.", text.text);
        Assert.True(Globals.Cheats);
        Assert.Equal(Standard.ins.Perks.Count, Globals.PerksUnlockedCount);
        // nocheat turns cheats off, but the unlocked perks stay saved in slot 1.
        Type("nocheat");
        Assert.Equal("NOCHEAT: All cheats disabled.", text.text);
        Assert.False(Globals.Cheats);
        Assert.Equal(Standard.ins.Perks.Count, Saved(() => Globals.PerksUnlocked.Sum()));
    }

    [Fact]
    public void TheWallHasAPosterForEachCaughtBountyWithItsStatusAndTheStatisticsLines()
    {
        var ac = Arrive(() =>
        {
            Globals.LastAgencyDay = Globals.DayNum;
            // Two caught bounties, 3 and 7, with statuses 2 and 3, give two active posters; Stats
            // is a list of fourteen numbers.
            Globals.CaughtBounties.AddRange(new[] { 3, 7 });
            Globals.Bounties[3].Status = 2; Globals.Bounties[7].Status = 3;
            Globals.Stats = new[] { 0, -1234, 5, 7, 8, 250, -75, 3, 4, 9, 12, 0, 0, 0 };
        });
        ac.Menus[9].SetActive(true);
        Host.Frame();
        var wall = ac.Menus[9].GetComponent<BountyWall>();
        Assert.Equal(2, wall.Posters.Count(p => p.activeSelf));
        // Posters fill in CaughtBounties order, and child 2's sprite is named after the bounty's
        // status.
        Assert.Equal(("Dan Gale", "Status2"), (Label(wall.Posters[0]), wall.Posters[0].transform.GetChild(2).GetComponent<Image>().sprite.name));
        Assert.Equal(("Hattie Kell", "Status3"), (Label(wall.Posters[1]), wall.Posters[1].transform.GetChild(2).GetComponent<Image>().sprite.name));
        // The statistics show -1234 as 12.34, 250 as 2.50, -75 as 0.75 and counts as two digits,
        // such as 5 as 05, with blank lines between groups.
        Assert.Equal("12.34\n\n05\n\n07\n08\n\n2.50\n0.75\n\n03\n\n04\n09\n\n12\n", GameObject.Find("StatsNum").GetComponent<TextMeshProUGUI>().text);
    }
}
