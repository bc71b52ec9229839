/*
 * Tests the perk screen built in code: a profile with given skills and rerolls is saved at the
 * agency, then the perks scene is opened. The tests check the header, how many distinct perks are
 * rolled, the perk slices, the reroll limit, and that Confirm saves the perks unlocked in both
 * rolls before moving to the Game scene. The second test covers the single-perk wording.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PerkSceneTests : TestScene
{
    /// <summary>The "Perks" scene: PerkScene with its headers, four perk slices and the button canvas with Reroll.</summary>
    internal static void Build()
    {
        // The scene has four perk slices, so a roll of fewer perks leaves the extra slices
        // switched off.
        var scene = Scenes.Make("PerkScene", null, typeof(PerkScene)).GetComponent<PerkScene>();
        scene.Header = Scenes.Text("Header", null);
        scene.HeaderDesc = Scenes.Text("HeaderDesc", null);
        scene.BtnsCanvas = Scenes.Make("BtnsCanvas", null);
        scene.RerollBtn = Scenes.Make("Reroll", scene.BtnsCanvas.transform).transform;
        Scenes.Text("Label", scene.RerollBtn);
        scene.PS = new PerkSlice[4];
        for (int i = 0; i < scene.PS.Length; i++)
        {
            // Each slice carries its own Animator, Image, AudioSource and RandomSound. RandomSound
            // gets one clip so it has something to play, and the test reads the Animator's "state"
            // value.
            var s = Scenes.Make("Perk" + i, null, typeof(PerkSlice), typeof(Animator), typeof(Image), typeof(AudioSource), typeof(RandomSound)).GetComponent<PerkSlice>();
            s.Title = Scenes.Text("Title", s.transform);
            s.Desc = Scenes.Text("Desc", s.transform);
            s.Img = s.GetComponent<Image>();
            s.Back = Scenes.Make("Back", s.transform);
            s.AC = s.GetComponent<Animator>();
            s.GetComponent<RandomSound>().Clips = new[] { new AudioClip() };
            scene.PS[i] = s;
        }
    }

    /// <summary>Saves a profile with the given skills and rerolls at the agency, then opens the perks.</summary>
    static PerkScene OpenPerks(int speed, int perception, int aim, int negotiation, int rerolls)
    {
        Scenes.Builders["Perks"] = Build;
        Open("Agency");
        Globals.PlayerSpeed = speed; Globals.PlayerPerception = perception; Globals.PlayerAim = aim; Globals.PlayerNegotiation = negotiation;
        Globals.PerksReroll = rerolls;
        // The profile is saved first, so the skills and the reroll count are stored when the Perks
        // scene opens.
        Standard.ins.SC.Save();
        // The scene runs for 5.5 s, the same span a reroll takes below before the buttons come
        // back.
        Open("Perks", 5.5f);
        return GameObject.Find("PerkScene").GetComponent<PerkScene>();
    }

    [Fact]
    public void RollUnlocksDistinctPerksRerollIsLimitedAndConfirmSavesAndGoesToGame()
    {
        // Skills of 4, 4, 4 and 3 with one reroll give three perks.
        var scene = OpenPerks(4, 4, 4, 3, 1);
        Assert.Equal(3, Globals.PerksCount);
        Assert.Equal("YOUR PERKS", scene.Header.text);
        var first = Globals.Perks.ToList();
        Assert.Equal(3, first.Distinct().Count());
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal(Standard.ins.Perks[first[i]].Name, scene.PS[i].Title.text);
            // Every slice that shows a perk has its animator state set to 1.
            Assert.Equal(1, scene.PS[i].AC.GetInteger("state"));
        }
        // The fourth slice is unused for three perks and stays off.
        Assert.False(scene.PS[3].gameObject.activeSelf);
        Assert.True(scene.BtnsCanvas.activeSelf);
        // The reroll label carries the number of rerolls left.
        Assert.Equal("Reroll (1)", scene.RerollBtn.GetChild(0).GetComponent<TextMeshProUGUI>().text);

        scene.Roll();
        // The buttons are hidden while the reroll plays out.
        Assert.False(scene.BtnsCanvas.activeSelf);
        Host.Run(5.5f);
        Assert.True(scene.BtnsCanvas.activeSelf);
        // Unity's == reports a destroyed object as null. The check passes because the button is
        // gone once the only reroll is spent.
        Assert.True(scene.RerollBtn == null);
        // Perks from both rolls stay unlocked, so the union of the two rolls is what the Game
        // scene's load must report.
        var unlocked = first.Union(Globals.Perks).ToList();
        Assert.Equal(3, Globals.Perks.Distinct().Count());

        scene.Confirm();
        Host.Run(2f);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        // The Game scene's Standard loaded the profile Confirm saved.
        Assert.Equal(unlocked.Count, Globals.PerksUnlockedCount);
        Assert.All(unlocked, p => Assert.Equal(1, Globals.PerksUnlocked[p]));
    }

    [Fact]
    public void ASinglePerkIsAnnouncedWithItsCount()
    {
        // Skills of 2, 1, 1 and 1 give a single perk, which switches the header and description to
        // the singular form.
        var scene = OpenPerks(2, 1, 1, 1, 0);
        Assert.Equal("YOUR PERK", scene.Header.text);
        Assert.Equal("You've unlocked 1 perk", scene.HeaderDesc.text);
        Assert.Single(Globals.Perks);
        // A sum of 1 means exactly one unlocked entry.
        Assert.Equal(1, Globals.PerksUnlocked.Sum());
    }
}
