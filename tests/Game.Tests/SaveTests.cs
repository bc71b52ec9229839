/*
 * Tests save slots through PlayerPrefs keys "BountyData" plus a two-digit slot number, with "c"
 * appended for a checkpoint. SaveSlot loads a slot, sets its progress fields and saves it. The
 * menu's slot list is then checked by reading each slot's text lines. The tests cover how the menu
 * shows empty, saved and finished slots; what Return does for each; deleting a slot with its
 * checkpoint; and that loading a checkpoint restores the state saved at that moment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SaveTests : TestScene
{
    /// <summary>Saves a slot as a profile that has played some missions up to a day, with the four skills.</summary>
    static void SaveSlot(int slot, int missions, int day, float speed = 0, float perception = 0, float aim = 0, float negotiation = 0, bool cheats = false)
    {
        // The "00" format pads to two digits, so slot 2 becomes "BountyData02".
        Globals.ProfString = "BountyData" + slot.ToString("00");
        // The slot is loaded before the fields are set, so anything not set here keeps that slot's
        // loaded value when it is saved.
        Standard.ins.SC.Load();
        Globals.StatMissions = missions;
        Globals.DayNum = day;
        Globals.PlayerSpeed = speed;
        Globals.PlayerPerception = perception;
        Globals.PlayerAim = aim;
        Globals.PlayerNegotiation = negotiation;
        Globals.Cheats = cheats;
        Standard.ins.SC.Save();
    }

    static string Slot(int i, int line) => GameObject.Find("Slot" + i).transform.GetChild(line).GetComponent<TextMeshProUGUI>().text;

    [Fact]
    public void TheSlotListShowsNewGameForAnEmptySlotAndLevelDateAndSkillsForASavedOne()
    {
        Open("Saves");
        SaveSlot(2, 3, 40, 2, 1, 3, 1);
        SaveSlot(3, 9, 122, 5, 5, 5, 5, cheats: true);
        Open("Menu");
        Assert.Equal("[ NEW GAME ]", Slot(1, 0));
        // An empty slot has an empty skills line.
        Assert.Equal("", Slot(1, 1));
        // Level 07 is the sum of the skills, 2+1+3+1. Day 40 shows as October 10 because day 1 is
        // counted as September 1.
        Assert.Equal("Lvl 07 / October 10\n", Slot(2, 0));
        Assert.Equal("Speed: 2 | Perception: 1 | Aim: 3 | Negotiation: 1", Slot(2, 1));
        // Day 122 shows as complete whatever the skills or the cheats flag are.
        Assert.Equal("[ STORY COMPLETE ]", Slot(3, 0));
        Assert.StartsWith("Speed: 5", Slot(3, 1));

        Globals.ProfString = "BountyData03";
        Standard.ins.SC.Load();
        Globals.DayNum = 10;
        Standard.ins.SC.Save();
        Open("Menu");
        // The same slot moved back to day 10 shows level 20 (four skills of 5), September 10 and
        // the cheats tag.
        Assert.Equal("Lvl 20 [ CHEATS ] / September 10\n", Slot(3, 0));
    }

    [Fact]
    public void AnEmptySlotStartsANewGameIntoTheIntroASavedOneContinuesAndAFinishedOneDoesNothing()
    {
        Open("Menu");
        var traits = new List<string>(GameObject.Find("MainMenu").GetComponent<MainMenu>().TraitsList);
        // Return on this menu starts a new game, which sets the day to 1 and rolls the bounties.
        Tap(KeyCode.Return);
        Assert.Equal(1, Globals.DayNum);
        string[] rolled = Globals.Bounties.Select(b => b.Trait).ToArray();
        // The first eight bounties carry the first eight traits of the list, in any order.
        Assert.Equal(traits.Take(8).OrderBy(t => t), rolled.Take(8).OrderBy(t => t));
        // The next nineteen traits are all different and all come from the rest of the list.
        Assert.Equal(19, rolled.Skip(8).Take(19).Distinct().Count(t => traits.Skip(8).Contains(t)));
        // Bounties 27 to 30 always get these four fixed traits.
        Assert.Equal(new[] { "Dangerous", "Camp", "", "Dangerous" }, rolled.Skip(27).Take(4));
        Host.Run(1.5f);
        Assert.Equal("Intro", SceneManager.GetActiveScene().name);
        // The Intro scene keeps the rolled bounties unchanged.
        Assert.Equal(rolled, Globals.Bounties.Select(b => b.Trait));
        Assert.True(GameObject.Find("EdwardTheme").GetComponent<AudioSource>().isPlaying);

        // With a mission played and day 12 saved, the same key press continues to the Agency with
        // the same bounties.
        Globals.StatMissions = 1;
        Globals.DayNum = 12;
        Standard.ins.SC.Save();
        Open("Menu");
        Tap(KeyCode.Return);
        Host.Run(1.5f);
        Assert.Equal("Agency", SceneManager.GetActiveScene().name);
        Assert.Equal(rolled, Globals.Bounties.Select(b => b.Trait));

        // At day 122, Return leaves the menu open and the day unchanged.
        Globals.DayNum = 122;
        Standard.ins.SC.Save();
        Open("Menu");
        Tap(KeyCode.Return);
        Host.Run(1.5f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Equal(122, Globals.DayNum);
    }

    [Fact]
    public void DeletingASlotWipesItAndItsCheckpointAndLeavesTheOthers()
    {
        Open("Saves");
        SaveSlot(1, 2, 20, 1);
        // The checkpoint is stored under the slot key plus "c".
        Globals.ProfString = "BountyData01c";
        Standard.ins.SC.Save();
        SaveSlot(2, 3, 40, 2, 1, 3, 1);
        Open("Menu");
        Assert.StartsWith("Lvl 01", Slot(1, 0));

        GameObject.Find("MainMenu").GetComponent<MainMenu>().DeleteFile(1);
        Assert.Equal("[ NEW GAME ]", Slot(1, 0));
        Assert.Equal("Lvl 07 / October 10\n", Slot(2, 0));
        // Deleting slot 1 removes both its main key and its checkpoint key.
        Assert.False(PlayerPrefs.HasKey("BountyData01") || PlayerPrefs.HasKey("BountyData01c"));
    }

    [Fact]
    public void ACheckpointSavedUnderTheCKeyLoadsBackTheStateOfThatMoment()
    {
        Open("Saves");
        Globals.ProfNum = 1;
        SaveSlot(1, 4, 35, 1, 0, 2, 0);
        Globals.TotalBudget = 640;
        Globals.Bounties[5].Status = 2;
        Globals.Bounties[5].InfoFound = "Hat";
        Globals.Bounties[3].Trait = "Loner";
        Globals.Stats[13] = 4;
        Globals.DayHistory[34] = 1;
        Globals.CaughtBounties.Add(5);
        Globals.PerksUnlocked[2] = 1;
        // As the bank saves: the checkpoint, then the main slot.
        Globals.ProfString = "BountyData01c";
        Standard.ins.SC.Save();
        Globals.ProfString = "BountyData01";
        Standard.ins.SC.Save();

        // These later changes are saved only to the main slot.
        Globals.DayNum = 50;
        Globals.TotalBudget = 0;
        Globals.PlayerAim = 5;
        Globals.Bounties[5].Status = 3;
        Globals.Bounties[3].Trait = "";
        Globals.Stats[13] = 9;
        Globals.CaughtBounties.Add(7);
        Globals.PerksUnlocked[2] = 0;
        Standard.ins.SC.Save();

        // As AgencyCode.ReloadCheckpoint loads it.
        Globals.ProfString = "BountyData01c";
        Standard.ins.SC.Load();
        // Loading the checkpoint brings back its own values, not the ones saved afterwards to the
        // main slot.
        Assert.Equal((35, 640f, 4, 1), (Globals.DayNum, Globals.TotalBudget, Globals.StatMissions, Globals.DayHistory[34]));
        Assert.Equal((2, "Hat", "Loner"), (Globals.Bounties[5].Status, Globals.Bounties[5].InfoFound, Globals.Bounties[3].Trait));
        Assert.Equal((4, 1), (Globals.Stats[13], Globals.PerksUnlockedCount));
        Assert.Equal(new[] { 5 }, Globals.CaughtBounties);
        // Day 35 is October 5, counting day 1 as September 1. Level 3 is the skill sum 1+0+2+0.
        Assert.Equal((2, new DateTime(1881, 10, 5), 3), (Globals.Month, Globals.Date, Globals.PlayerLvl));
        // The available bounties are rebuilt on load: bounty 5, stored with status 2, is left out,
        // and bounty 3 is included.
        Assert.DoesNotContain(Globals.Bounties[5], Globals.AvailableBounties);
        Assert.Contains(Globals.Bounties[3], Globals.AvailableBounties);
    }
}
