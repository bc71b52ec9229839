using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The hunt's last stretch on the built "Game" scene: the bounty, its henchmen and the scout on the map, the
/// confrontation and the rifle, and the outcomes that end a hunt.
/// </summary>
public class ShowdownTests : TestScene
{
    /// <summary>The confrontation panel's inspector fields: progress bars, health bars, silhouettes, the
    /// background, and per side (0 hunter, 1 outlaw) a gunfire point with its four sound children. Nothing in
    /// the game switches the panel on, so it is on from the scene's start, with the parts SetMode shows hidden.</summary>
    static void Showdown(SFCode sfc)
    {
        Confrontation c = sfc.Confrontation;
        Transform t = c.transform;
        c.PROG = Scenes.Make("PROG", t, typeof(AudioSource));
        c.ProgHeaderTxt = Scenes.Text("Header", c.PROG.transform);
        c.ProgPlayerTxt = Scenes.Text("Txt", Scenes.Make("ProgPlayer", c.PROG.transform).transform);
        c.ProgBountyTxt = Scenes.Text("Txt", Scenes.Make("ProgBounty", c.PROG.transform).transform);
        c.PlayerHealthBar = Bar("PlayerHealth", t);
        c.BountyHealthBar = Bar("BountyHealth", t);
        c.HunterPos = Scenes.Make("HunterPos", t).GetComponent<RectTransform>();
        c.BountyPos = Scenes.Make("BountyPos", t).GetComponent<RectTransform>();
        c.SilBounty = Scenes.Make("SilBounty", c.BountyPos, typeof(Animator));
        c.SilBountyGfx = new Image[0];
        c.ShowdownBG = Scenes.Make("ShowdownBG", t, typeof(Image));
        c.BGsprites = Enumerable.Range(0, 5).Select(i => new Sprite { name = "BG" + i }).ToArray();
        c.ReloadIcon = new GameObject[2];
        c.GunfirePoint = new Transform[2];
        c.Effects = new Transform[2];
        c.GunfirePS = new ParticleSystem[2];
        c.HurtPS = new ParticleSystem[2];
        for (int i = 0; i < 2; i++)
        {
            Transform side = i == 0 ? c.HunterPos : c.BountyPos;
            c.ReloadIcon[i] = Scenes.Make("Reload", side);
            c.GunfirePoint[i] = Scenes.Make("GunfirePoint", side).transform;
            foreach (string sound in new[] { "Gun", "Muzzle", "Shot", "Hurt" })
                Scenes.Make(sound, c.GunfirePoint[i], typeof(AudioSource));
            c.Effects[i] = Scenes.Make("Effects", side).transform;
            c.GunfirePS[i] = Scenes.Make("Gunfire", c.Effects[i], typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            c.HurtPS[i] = Scenes.Make("Blood", c.Effects[i], typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        }
        foreach (var clips in new[] { c.audioSwoosh, c.PlayerAudioShoot, c.PlayerAudioHurt, c.BountyAudioShoot, c.BountyAudioHurt })
            clips.Add(new AudioClip());
        c.PlayerAudioCock = c.BountyAudioCock = new AudioClip();
        foreach (GameObject hidden in new[] { c.SilBounty, c.ShowdownBG, c.PlayerHealthBar.parent.gameObject, c.BountyHealthBar.parent.gameObject })
            hidden.SetActive(false);
        c.gameObject.SetActive(true);
    }

    static RectTransform Bar(string name, Transform parent) =>
        Scenes.Make("Bar", Scenes.Make(name, parent).transform, typeof(Image)).GetComponent<RectTransform>();

    /// <summary>A hunt of a bounty worth 100 with the confrontation panel; bountyAim sets the Aim stat of the scene's bounty data.</summary>
    static SFCode Hunt(int bounty = 0, System.Action prepare = null, float bountyAim = 0) => GameScene.Hunt(bounty, () =>
    {
        Globals.Bounties[bounty].Value = 100;
        prepare?.Invoke();
    }, extend: sfc =>
    {
        Showdown(sfc);
        if (bountyAim > 0)
            GameObject.Find("StandardStuff").GetComponent<Standard>().Bounties[bounty].Aim = bountyAim;
    });

    /// <summary>Puts the player half a unit from the bounty in its starting corner (where it does not flee),
    /// lets the fog clear, clicks the bounty and rides there.</summary>
    static void Corner(SFCode sfc)
    {
        Vector3 b = sfc.BountyOnMap.position;
        sfc.PlayerOnMap.position = b - b.normalized * 0.5f;
        Host.Run(1.5f);
        GameScene.Click(b);
        GameScene.RideOn();
    }

    /// <summary>Runs frames of 1/20 s until the hunt has an outcome, then until the fade has changed the scene.</summary>
    static void PlayOut()
    {
        for (int i = 0; i < 2000 && Globals.CurrentState == State.Playing; i++)
            Host.Frame(0.05f);
        Host.Run(2);
    }

    static string Scene => SceneManager.GetActiveScene().name;

    [Fact]
    public void TheBountyRoamsUnseenInFogIsSeenWhereItIsClearedAndFleesThePlayer()
    {
        var sfc = Hunt();
        Bounty b = sfc.Bounty;
        GameObject question = GameObject.Find("Question");

        // Roaming: while the world's time runs (the player rides) the bounty heads for its random destination, unseen.
        Vector3 start = sfc.BountyOnMap.position;
        float left = Vector2.Distance(start, b.Destination);
        GameScene.Click(sfc.PlayerOnMap.position * 0.8f);
        GameScene.RideOn();
        Assert.InRange(left - Vector2.Distance(sfc.BountyOnMap.position, b.Destination), 0.1f, 1);
        Assert.False(b.Unit.IsVisible);
        Assert.False(b.SR.gameObject.activeSelf);
        Assert.True(question.activeSelf);

        // Within the player's view but under fog it stays hidden, though it hears the player and turns away.
        Vector3 player = sfc.PlayerOnMap.position * 0.5f, at = player - player.normalized * 1.5f;
        sfc.PlayerOnMap.position = player;
        sfc.BountyOnMap.position = at;
        b.SetDest(at);
        Host.Run(0.5f);
        Assert.False(b.Unit.IsVisible);
        Assert.False(b.GetComponent<CircleCollider2D>().enabled);
        Assert.True(Vector2.Dot(b.WayPoints[1] - (Vector2)at, at - player) > 0);

        // Once the fog there is cleared it is seen: sprite, click circle, the spotted stinger; the marker goes.
        sfc.FOW.MakeHole(at, 0.3f);
        Host.Frame();
        Assert.True(b.Unit.IsVisible);
        Assert.True(b.SR.gameObject.activeSelf);
        Assert.True(b.GetComponent<CircleCollider2D>().enabled);
        Assert.True(GameObject.Find("StingerSpotted").GetComponent<AudioSource>().isPlaying);
        Assert.False(question.activeSelf);

        // Chased, it flees, its speed becomes known, and the ride stops where it vanishes in the fog.
        Host.Run(1);
        GameScene.Click(at);
        Assert.True(sfc.Player.Traveling);
        GameScene.RideOn();
        Assert.False(sfc.Player.Traveling);
        Assert.False(b.Unit.IsVisible);
        Assert.True(Vector2.Distance(sfc.BountyOnMap.position, player) > Vector2.Distance(at, player));
        Assert.Equal("Speed", Globals.Bounties[0].InfoFound);

        // In a fresh hunt, seen close by in the open it panics; left out of its flight range while time runs (the
        // rifle aims), it calms down and stands idle.
        sfc = Hunt();
        b = sfc.Bounty;
        sfc.FOW.RevealMap();
        player = sfc.PlayerOnMap.position * 0.5f;
        sfc.PlayerOnMap.position = player;
        foreach (float away in new[] { 2, 2.75f })
        {
            sfc.BountyOnMap.position = player - player.normalized * away;
            b.SetDest(sfc.BountyOnMap.position);
            Host.Run(0.3f);
        }
        Assert.Equal(1, b.Unit.AC.GetInteger("state"));
        sfc.ToggleSnipe();
        Host.Run(9);
        Assert.True(b.Unit.IsVisible);
        Assert.Equal(0, b.Unit.AC.GetInteger("state"));
    }

    [Fact]
    public void HenchmenChaseThePlayerIntoABrawlThatCostsEnergyAndTheScoutReportsWhatItSees()
    {
        var sfc = Hunt(5, () => { Globals.Bounties[5].Henchmen = 1; Globals.PlayerNegotiation = 5; Globals.Perks.Add(0); });
        Bounty b = sfc.Bounty;
        var hench = Assert.Single(b.Henchmen).GetComponent<Henchman>();
        Assert.Contains(hench.GetComponent<Unit>(), sfc.Opponents);

        // A henchman seen near the player comes straight at it while the player rides; they meet in a brawl.
        Vector3 player = sfc.PlayerOnMap.position * 0.5f;
        sfc.PlayerOnMap.position = player;
        hench.transform.position = player - player.normalized * 0.6f;
        Host.Run(0.3f);
        Assert.Equal("Hench", Globals.Bounties[5].InfoFound);
        GameScene.Click(player - player.normalized * 2);
        Host.Frame(0.05f);
        Assert.Equal((Vector2)sfc.PlayerOnMap.position, hench.WayPoints[1]);
        for (int i = 0; i < 100 && sfc.Mode == "Map"; i++)
            Host.Frame(0.05f);
        Assert.Equal("Brawl", sfc.Mode);
        Assert.Empty(b.Henchmen);
        Assert.DoesNotContain(hench.GetComponent<Unit>(), sfc.Opponents);
        Assert.True(hench == null);

        // The brawl lasts 20 world seconds at 0.75 energy each; won, it leaves the henchman down and the map open.
        float energy = sfc.Player.Energy;
        for (int i = 0; i < 600 && sfc.Mode == "Brawl"; i++)
            Host.Frame();
        Assert.Equal("Map", sfc.Mode);
        Assert.InRange(energy - sfc.Player.Energy, 15, 15.5f);
        Assert.StartsWith("You beat the henchman", sfc.LogTxt.text);
        Assert.NotNull(GameObject.Find("BrawlDust"));
        Assert.NotNull(GameObject.Find("BulletHole"));

        // The scout: a maxed Negotiation sends it out from town; it clears the fog where it goes and reports the bounty.
        GameScene.GoTo(sfc.Map.Towns[0]);
        Assert.True(sfc.Spy.activeSelf);
        Assert.StartsWith("Sending the scout", sfc.LogTxt.text);
        sfc.ExitPlace();
        Host.Frame();
        Vector3 town = sfc.Map.Towns[0].transform.position, to = town + new Vector3(town.x > 0 ? -3 : 3, 0, 0), at = to + new Vector3(0, 0.4f, 0);
        sfc.Spy.GetComponent<Spy>().SetDest(to);
        sfc.BountyOnMap.position = at;
        b.SetDest(at);
        Assert.Equal(0, sfc.FOW.CheckPixel((town + to) / 2).a);
        GameScene.Click(town + new Vector3(0, town.y > 0 ? -4 : 4, 0));
        GameScene.RideOn();
        Assert.Equal(1, sfc.FOW.CheckPixel((town + to) / 2).a);
        Assert.True(b.Unit.IsVisible);
        Assert.StartsWith("The scout saw the bounty", sfc.LogTxt.text);
    }

    [Fact]
    public void ACorneredBountyIsConvincedIntoArrestOrOutdrawnOrOutdrawsAWornOutHunter()
    {
        // Cornered with more info than the bounty's will: the draw offer shows the hunter's aim, convincing costs 10 of it.
        var sfc = Hunt(0, () => { Globals.PlayerAim = 5; Globals.Perks.Add(0); });
        Confrontation c = sfc.Confrontation;
        sfc.AddInfo(sfc.Bounty.Will + 10 - sfc.Info);
        Corner(sfc);
        Assert.Equal("Confront", sfc.Mode);
        Assert.Equal("Confront", c.Mode);
        Assert.True(sfc.PlacePopups[5].gameObject.activeSelf);
        Assert.True(c.SilBounty.activeSelf);
        Assert.Equal(c.BGsprites[0], c.ShowdownBG.GetComponent<Image>().sprite);
        float aim = Mathf.RoundToInt(sfc.Player.Energy * 0.8f + 5 + 3 * 5);
        Assert.Equal(aim, sfc.Player.Aim);
        Assert.Equal("Aim " + aim, sfc.PlacePopups[5].BtnsParent.GetChild(1).GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text);
        sfc.BountyConvince();
        Assert.Equal(aim - 10, sfc.Player.Aim);
        Assert.False(sfc.PlacePopups[5].gameObject.activeSelf);

        // The bars fill to the hunter's info, then to the bounty's will; more info wins: it gives up and is arrested.
        string info = sfc.Info.ToString(), will = sfc.Bounty.Will.ToString(), said = "";
        for (int i = 0; i < 400 && Globals.CurrentState == State.Playing; i++)
        {
            Host.Frame(0.05f);
            said += c.ProgPlayerTxt.text + "/" + c.ProgBountyTxt.text + "/" + GameObject.Find("PromptTxt2").GetComponent<TMPro.TextMeshProUGUI>().text + "|";
        }
        Assert.Contains(info + "/" + will + "/", said);
        Assert.Contains("He gives up.", said);
        Assert.Equal(State.BountyCaught, Globals.CurrentState);
        Host.Run(2);
        Assert.Equal("EndLevel", Scene);

        // With less info the talk fails and the bounty draws; the hunter has the better aim and shoots it.
        sfc = Hunt(0, () => { Globals.PlayerAim = 5; Globals.Perks.Add(0); });
        c = sfc.Confrontation;
        Corner(sfc);
        sfc.BountyConvince();
        said = "";
        for (int i = 0; i < 2000 && c.Mode != "Draw"; i++)
        {
            Host.Frame(0.05f);
            said += GameObject.Find("PromptTxt2").GetComponent<TMPro.TextMeshProUGUI>().text + "|";
        }
        Assert.Contains("It didn't work.", said);
        Assert.True(c.PlayerHealthBar.parent.gameObject.activeSelf);
        PlayOut();
        Assert.Equal(State.BountyShot, Globals.CurrentState);
        Assert.Equal("EndLevel", Scene);

        // A worn-out hunter (aim 80% of energy + 5) drawing on a crack shot (bounty Aim 3) with a bad gun gets shot.
        // Each side's reload sound plays through once its clip is empty: the outlaw's after one shot, the hunter's after six.
        sfc = Hunt(0, () => { Globals.PlayerAim = 0; Globals.Bounties[0].Trait = "Bad gun"; }, bountyAim: 3);
        c = sfc.Confrontation;
        (c.PlayerAudioReload, c.BountyAudioReload) = (new AudioClip(), new AudioClip());
        sfc.Player.Energy = 3;
        Corner(sfc);
        Assert.InRange(sfc.Player.Aim, 5, 8);
        Assert.InRange(sfc.Bounty.Aim, 80, 99);
        sfc.BountyDraw();
        Assert.Equal("Draw", sfc.Confrontation.Mode);
        foreach (var (side, reload) in new[] { (1, c.BountyAudioReload), (0, c.PlayerAudioReload) })
        {
            var gun = c.GunfirePoint[side].GetChild(0).GetComponent<AudioSource>();
            for (int i = 0; i < 400 && gun.clip != reload; i++)
                Host.Frame(0.05f);
            Assert.True(gun.isPlaying);
            gun.time = 0.5f;
            Host.Frame(0.05f);
            Assert.Equal(0.5f, gun.time);
        }
        PlayOut();
        Assert.Equal(State.GotShot, Globals.CurrentState);
        Assert.Equal("EndLevel", Scene);
    }

    [Fact]
    public void TheRifleAimsAtAVisibleBountyWhileTimeRunsAndShootsIt()
    {
        // The bounty waits in its corner; the player passed close by (clearing the fog there) and stands 2 away.
        var sfc = Hunt();
        Vector3 b = sfc.BountyOnMap.position, player = b - b.normalized * 2;
        sfc.Bounty.SetDest(b);
        sfc.PlayerOnMap.position = b - b.normalized * 0.3f;
        Host.Run(0.3f);
        sfc.PlayerOnMap.position = player;
        Host.Run(1.5f);
        Assert.True(sfc.Bounty.Unit.IsVisible);

        // Aiming fills the line toward the target at (10 - distance) x 0.008 per second, draining energy.
        var aim = GameObject.Find("SniperLR").GetComponent<LineRenderer>();
        var fill = GameObject.Find("SniperFillLR").GetComponent<LineRenderer>();
        float energy = sfc.Player.Energy, hour = sfc.Hour;
        sfc.ToggleSnipe();
        Assert.Equal("Sniping", sfc.Mode);
        Host.Run(5);
        Assert.True(aim.enabled);
        Assert.Equal((Vector2)b, (Vector2)aim.GetPosition(1));
        Assert.Equal(5 * 8 * 0.008f * 2, Vector2.Distance(player, fill.GetPosition(1)), 1);
        Assert.InRange(energy - sfc.Player.Energy, 1.2f, 1.3f);
        Assert.True(sfc.Hour > hour);

        // Stop lowers the rifle; aimed again long enough it fires, and a moment later the bounty is shot.
        Tap(KeyCode.Mouse1);
        Assert.Equal("Map", sfc.Mode);
        Assert.False(aim.enabled);
        sfc.ToggleSnipe();
        for (int i = 0; i < 400 && Globals.Bounties[0].Status != 4; i++)
            Host.Frame(0.05f);
        Assert.Equal(4, Globals.Bounties[0].Status);
        Assert.True(GameObject.Find("AudioClips").transform.GetChild(1).GetComponent<AudioSource>().isPlaying);
        PlayOut();
        Assert.Equal(State.BountyShot, Globals.CurrentState);
        Assert.Equal(3, Globals.Bounties[0].Status);
        Assert.Equal("EndLevel", Scene);
    }

    [Fact]
    public void WithTwoTargetsInSightGoTurnsTheRifleToTheHenchmanAndShootingItCostsMorality()
    {
        // The bounty and a henchman wait in the cleared corner; the rifle first takes the bounty.
        var sfc = Hunt(5, () => Globals.Bounties[5].Henchmen = 1);
        Vector3 b = sfc.BountyOnMap.position, h = b - b.normalized * 0.4f;
        var hench = sfc.Bounty.Henchmen[0].GetComponent<Henchman>();
        hench.transform.position = h;
        hench.SetDest(h);
        sfc.Bounty.SetDest(b);
        sfc.PlayerOnMap.position = b - b.normalized * 0.3f;
        Host.Run(0.3f);
        sfc.PlayerOnMap.position = b - b.normalized * 2;
        Host.Run(1.5f);
        var aim = GameObject.Find("SniperLR").GetComponent<LineRenderer>();
        sfc.ToggleSnipe();
        Host.Run(1);
        Assert.Equal((Vector2)b, (Vector2)aim.GetPosition(1));

        // Go takes the next one, and the aim starts over on it; shot, the henchman is gone from both lists.
        Tap(KeyCode.Mouse0);
        Assert.Equal((Vector2)h, (Vector2)aim.GetPosition(1));
        for (int i = 0; i < 600 && hench != null; i++)
            Host.Frame(0.05f);
        Assert.True(hench == null);
        Assert.Empty(sfc.Bounty.Henchmen);
        Assert.Equal(new[] { sfc.Bounty.Unit }, sfc.Opponents);
        Assert.Equal(-1, Globals.Morality);
        Assert.NotNull(GameObject.Find("BulletHole"));
        Assert.Equal(1, Globals.Bounties[5].Status);

        // The rifle then settles back on the bounty, still aiming.
        Host.Run(10);
        Assert.Equal("Sniping", sfc.Mode);
        Assert.Equal((Vector2)b, (Vector2)aim.GetPosition(1));
        Assert.Equal(State.Playing, Globals.CurrentState);
    }

    /// <summary>Plays a hunt of a bounty worth 100 (XP 100/5, plus 30% for day 1 and 20 a day) with 1 gold (20 money)
    /// to the given end and checks its state, the XP, money and days it books, and that they were saved: the XP
    /// is spoiled before the scene changes and the next scene's load brings it back.</summary>
    static void End(System.Action<SFCode> play, State state, int xp, float money, int days, string scene = "EndLevel", int bounty = 0, System.Action prepare = null)
    {
        var sfc = Hunt(bounty, prepare);
        sfc.AddGold(1);
        int xp0 = Globals.XP, day0 = Globals.DayNum;
        float budget0 = Globals.TotalBudget;
        play(sfc);
        for (int i = 0; i < 2000 && Globals.CurrentState == State.Playing; i++)
            Host.Frame(0.05f);
        Assert.Equal(state, Globals.CurrentState);
        Globals.XP = -1;
        Host.Run(2);
        Assert.Equal(scene, Scene);
        Assert.Equal(xp0 + xp, Globals.XP);
        Assert.Equal(budget0 + money, Globals.TotalBudget);
        Assert.Equal(day0 + days, Globals.DayNum);
    }

    [Fact]
    public void EachOutcomeBooksItsStateAndGainsSavesAndLeavesForEndLevelOrOnTheEndingsTheOutro()
    {
        // Arrested: the bounty's money and full XP, a day, morality up.
        End(sfc => sfc.Arrest(), State.BountyCaught, 20 + 6 + 20, 100 + 20 - 50, 1);
        Assert.Equal(2, Globals.Bounties[0].Status);
        Assert.Contains(0, Globals.CaughtBounties);
        Assert.Equal(200, Globals.DayHistory[Globals.DayNum - 1]);
        Assert.Equal((1f, 1), (Globals.Morality, Globals.Stats[3]));

        // Shot: half the XP, morality down; without the hunter's health from a duel it costs a sick day too.
        End(sfc => sfc.Shoot(), State.BountyShot, 10 + 6 + 20, 100 + 20 - 50, 2);
        Assert.Equal(3, Globals.Bounties[0].Status);
        Assert.Equal((0f, 1, 1), (Globals.Morality, Globals.Stats[4], Globals.Stats[7]));

        // Escaped when the days run out: 1% of the value as XP, no bounty money.
        End(sfc => sfc.PassTime((24 - sfc.Hour) * 10), State.Lost, 1 + 4 + 40, 20 - 50, 1, prepare: () => Globals.Bounties[0].Days = 1);
        Assert.Equal(1, Globals.Bounties[0].Status);

        // Shot by the bounty: half the gold, two sick days.
        End(sfc => sfc.GetShot(), State.GotShot, 6 + 20, 10 - 50, 3);
        Assert.Equal(4, Globals.DayHistory[Globals.DayNum]);

        // Beaten up: a brawl begun with too little energy; half the gold, one sick day, booked once.
        End(sfc =>
        {
            Vector3 player = sfc.PlayerOnMap.position * 0.5f;
            sfc.PlayerOnMap.position = player;
            sfc.Bounty.Henchmen[0].transform.position = player - player.normalized * 0.6f;
            sfc.Player.Energy = 10;
            Host.Run(0.3f);
            GameScene.Click(player - player.normalized * 2);
        }, State.GotBeatenUp, 6 + 20, 10 - 50, 2, bounty: 5, prepare: () => Globals.Bounties[5].Henchmen = 1);
        Assert.Equal(4, Globals.Stats[7]);

        // On the endings (a last bounty, never valued) every outcome leads to the outro; shot or beaten, it is ending 3.
        Globals.Ending = 2;
        End(sfc => sfc.GetShot(), State.GotShot, 20, 10 - 50, 3, "Outro");
        Assert.Equal(3, Globals.Ending);
    }
}
