using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.U2D;
using UnityEngine.UI;

/// <summary>
/// The "Game" scene as its scene file and prefabs would hold it: SFCode on "Code" with MapGen, the map
/// (sprite, edge, roads, terrain bits, the place and item prefabs), the player, the bounty with its
/// henchman prefab, the scout, the binoculars, the fog, the cameras, the game canvas with the place
/// popups, inventory, store, wheel, occurrences and confrontation panels, and the sounds SFCode finds.
/// Entry points: Hunt starts a hunt and returns SFCode (everything else hangs off its public fields);
/// Click, RideOn and GoTo drive it with the mouse. Panels of later jobs carry their component and the
/// references SFCode needs; their own inspector fields are for the builder of that job to add.
/// </summary>
public static class GameScene
{
    /// <summary>Layers the raycasts use: Viz (the stand-in's 8) the view circles; Terrain the map, roads and
    /// rough ground (Unit.LM); Henchman 10, as SFCode.Brawl tests; Places the places and the bounty
    /// (SFCode.ObjVizLayer); Ground the buried items (SFCode.ItemOnGroundVizLayer).</summary>
    public const int Viz = 8, Terrain = 9, Henchman = 10, Places = 11, Ground = 12;

    public static SFCode SFC => GameObject.Find("Code").GetComponent<SFCode>();

    /// <summary>
    /// Starts a hunt as the agency would: in the "Agency" scene (blank unless a builder is registered) the
    /// profile is loaded, bounty <paramref name="bounty"/> made active, <paramref name="prepare"/> run (skills,
    /// the bounty's Territory/Days/Henchmen, Perks ...) and the profile saved; then "Game" is loaded, built
    /// by Build and then <paramref name="extend"/> (a later job's own inspector fields), and one frame runs
    /// SFCode.Start. With opening false every tutorial counts as seen and the hunt runs through the intro
    /// into "Map" mode; quiet sets the scene's territories' OccuranceMax to 0, so no random occurrence
    /// interrupts. The map is drawn from Random seeded with <paramref name="seed"/>.
    /// </summary>
    public static SFCode Hunt(int bounty = 0, Action prepare = null, bool opening = false, bool quiet = true, int seed = 1, Action<SFCode> extend = null)
    {
        Scenes.Builders["Game"] = () =>
        {
            SFCode built = Build();
            extend?.Invoke(built);
        };
        Host.LoadScene("Agency");
        Host.Frame();
        Globals.ActiveBounty = bounty;
        if (!opening)
            Array.Fill(Globals.Tut, 1);
        prepare?.Invoke();
        Standard.ins.SC.Save();
        UnityEngine.Random.InitState(seed);
        Host.LoadScene("Game");
        Host.Frame();
        SFCode sfc = SFC;
        if (quiet)
            Standard.ins.Territories.ForEach(t => t.OccuranceMax = 0);
        for (int i = 0; i < 600 && !opening && sfc.Mode != "Map"; i++)
            Host.Frame();
        return sfc;
    }

    /// <summary>Presses and releases a mouse button (Go by default) with the pointer on a world point.</summary>
    public static void Click(Vector2 world, KeyCode button = KeyCode.Mouse0)
    {
        Host.MoveMouse(Camera.main.WorldToScreenPoint(world));
        Host.Press(button);
        Host.Frame();
        Host.MoveMouse(Camera.main.WorldToScreenPoint(world));
        Host.Release(button);
        Host.Frame();
    }

    /// <summary>Runs frames of 1/20 s while the player travels, at most the given seconds.</summary>
    public static void RideOn(float seconds = 30)
    {
        SFCode sfc = SFC;
        for (float t = 0; t < seconds && sfc.Player.Traveling; t += 0.05f)
            Host.Frame(0.05f);
    }

    /// <summary>Puts the player 0.4 from a place (on the side of the map's centre), lets the fog clear,
    /// clicks the place and rides there: the arrival is the game's own. The pointer then moves back to
    /// where the player stood, unless it <paramref name="stays"/>: while the pointer is on a dig site after
    /// arriving there, SFCode.Update throws each frame (Scavenge switches the site's collider off before the
    /// hover check raycasts for it), which Unity logs.</summary>
    public static void GoTo(GameObject place, bool stays = false)
    {
        Vector3 p = place.transform.position, from = p - new Vector3(p.x > 0 ? 0.4f : -0.4f, 0, 0);
        SFC.PlayerOnMap.position = from;
        Host.Run(0.15f);
        Click(p);
        if (!stays)
            Host.MoveMouse(Camera.main.WorldToScreenPoint(from));
        RideOn();
    }

    /// <summary>Builds the scene (after Scenes.Common(), as a scene load does) and returns its SFCode.</summary>
    public static SFCode Build()
    {
        var sfc = Make("Code", null, typeof(SFCode)).GetComponent<SFCode>();
        Scenes.Data(sfc, "SFCode");
        var map = Make("MapGen", null, typeof(MapGen)).GetComponent<MapGen>();
        Scenes.Data(map, "MapGen");
        sfc.Map = map;
        map.SFC = sfc;
        sfc.ObjVizLayer = 1 << Henchman | 1 << Places;
        sfc.ItemOnGroundVizLayer = 1 << Ground;
        sfc.CursorMask = 1 << Viz | 1 << Ground;
        sfc.Volume = new VolumeProfile();
        sfc.Volume.Add<LiftGammaGain>();
        sfc.Volume.Add<ColorAdjustments>();

        var cam = Make("MapCam", Make("MapCamPivot", null).transform, typeof(Camera));
        cam.tag = "MainCamera";
        cam.transform.localPosition = new Vector3(0, 0, -10);
        Make("UICam", null, typeof(Camera));
        var fow = Make("FogOfWar", null, typeof(FogOfWar)).GetComponent<FogOfWar>();
        sfc.FOW = map.FOW = fow;

        // The map, bottom to top as the point raycasts meet them: ground, rough ground, roads, places, buried items.
        var ground = Make("Map", null, typeof(SpriteRenderer), typeof(BoxCollider2D));
        Tag(ground, "Map", Terrain);
        map.MapSR = ground.GetComponent<SpriteRenderer>();
        Make("Edge", null, typeof(SpriteRenderer));
        Make("TerrainBits", null);
        var roads = Make("Roads", null).transform;
        map.RoadLR = new LineRenderer[4];
        for (int i = 0; i < 4; i++)
            map.RoadLR[i] = Tag(Make("Road" + i, roads, typeof(LineRenderer), typeof(EdgeCollider2D)), "Road", Terrain).GetComponent<LineRenderer>();
        foreach (string parent in new[] { "Towns", "Farms", "Debris", "Vantage", "ItemsOnGround" })
            Make(parent, null);

        map.PlacePrefab = new GameObject[7];
        map.PlacePrefab[1] = Prefab(Asking(Place("Town", null, 1)));
        map.PlacePrefab[2] = Prefab(Place("Debris", null, 2));
        map.PlacePrefab[3] = Prefab(Place("Vantage", null, 3));
        map.PlacePrefab[6] = Prefab(Asking(Place("Farm", null, 6)));
        var treasure = Tag(Make("Treasure", null, typeof(ItemOnGroundInfo), typeof(CircleCollider2D)), "Untagged", Ground);
        treasure.GetComponent<CircleCollider2D>().radius = 0.3f;
        map.ItemOnGroundPrefab = new[] { null, Prefab(treasure), Prefab(Make("DugHole", null, typeof(SpriteRenderer))) };
        map.LandscapeObjects = new[] { Prefab(Make("BulletHole", null, typeof(SpriteRenderer))), Prefab(Make("BrawlDust", null, typeof(SpriteRenderer))) };
        var bit = Tag(Make("TerrainBit", null, typeof(SpriteShapeRenderer), typeof(SpriteShapeController), typeof(PolygonCollider2D), typeof(TerrainShape)), "Rough", Terrain);
        // Eight slices turned 45 degrees apart clockwise from the top (the order TerrainShape's shifts use), each with its point.
        bit.GetComponent<TerrainShape>().Slices = Enumerable.Range(0, 8).Select(i => Make("Slice" + i, bit.transform).transform).ToArray();
        foreach (Transform slice in bit.GetComponent<TerrainShape>().Slices)
        {
            slice.localRotation = Quaternion.Euler(0, 0, -45 * slice.GetSiblingIndex());
            Make("Point", slice);
        }
        map.TerrainBitsPrefab = Prefab(bit);

        BuildUnits(sfc, map, fow);
        BuildMapMarks(sfc);
        BuildCanvas(sfc);
        return sfc;
    }

    static void BuildUnits(SFCode sfc, MapGen map, FogOfWar fow)
    {
        var units = Make("Units", null).transform;
        var player = Make("PlayerOnMap", units, typeof(PlayerCode), typeof(Unit), typeof(Animator), typeof(ClearFog), typeof(AudioSource));
        sfc.PlayerOnMap = player.transform;
        sfc.Player = player.GetComponent<PlayerCode>();
        sfc.Player.SFC = sfc;
        sfc.Player.Energy = 100;
        sfc.PlayerUnit = Unit(player);
        Make("PlayerOnMapGfx", player.transform, typeof(Animator));
        Make("CamFollowTarget", player.transform);
        sfc.PlayerViz = Tag(Make("PlayerViz", player.transform, typeof(CircleCollider2D)), "Untagged", Viz).transform;
        Sight(player, fow, 0);
        Make("PS_TrailDust", player.transform, typeof(ParticleSystem));
        Make("LassoLR", player.transform, typeof(LineRenderer));
        var boost = Make("HorseBoostViz", player.transform).transform;
        Make("HorseBoostDest", boost).transform.localPosition = new Vector3(0, 3, 0);
        Make("HorseBoostCursor", boost).transform.localPosition = new Vector3(0, 1.5f, 0);

        var target = Place("Bounty", units, 5, typeof(Bounty), typeof(Unit), typeof(Animator));
        var bounty = target.GetComponent<Bounty>();
        bounty.Unit = Unit(target);
        bounty.SFC = sfc;
        bounty.Map = map;
        bounty.FOW = fow;
        bounty.SR = target.transform.GetChild(0).GetComponent<SpriteRenderer>();
        bounty.Traces = Make("Traces", target.transform);
        bounty.Litter = Make("Litter", bounty.Traces.transform);
        bounty.Tracks = Make("Tracks", bounty.Traces.transform);
        bounty.Litter.SetActive(false);
        bounty.Tracks.SetActive(false);
        var hench = Tag(Make("Henchman", null, typeof(Henchman), typeof(Unit), typeof(BoxCollider2D)), "Untagged", Henchman);
        hench.GetComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.3f);
        var henchGfx = Make("Gfx", hench.transform, typeof(Animator), typeof(SpriteRenderer));
        hench.GetComponent<Henchman>().SR = henchGfx.GetComponent<SpriteRenderer>();
        Unit(hench).AC = henchGfx.GetComponent<Animator>();
        bounty.HenchmanPrefab = Prefab(hench);
        sfc.Bounty = bounty;
        sfc.BountyOnMap = target.transform;

        var spy = Make("Spy", units, typeof(Spy), typeof(Unit), typeof(Animator), typeof(ClearFog));
        var scout = spy.GetComponent<Spy>();
        scout.SFC = sfc;
        scout.Map = map;
        scout.FOW = fow;
        scout.Unit = Unit(spy);
        Sight(spy, fow, 0.7f);
        Tag(Make("SpyViz", spy.transform, typeof(CircleCollider2D)), "Untagged", Viz).GetComponent<CircleCollider2D>().radius = 0.7f;
        spy.SetActive(false);
        sfc.Spy = spy;

        var bino = Make("Binoculars", null, typeof(Binoc));
        sfc.Bino = bino.GetComponent<Binoc>();
        sfc.Bino.fogOfWar = fow;
        sfc.Bino.checkInterval = 0.1f;
        Tag(Make("BinocViz", bino.transform, typeof(CircleCollider2D)), "Untagged", Viz);
        bino.SetActive(false);
        sfc.BinoMaxViz = Make("BinoMaxViz", null).transform;
    }

    /// <summary>What SFCode finds on the map besides the units: path lines, markers, particles, sounds.</summary>
    static void BuildMapMarks(SFCode sfc)
    {
        foreach (string line in new[] { "MapLR", "DrawingLR", "SniperLR", "SniperFillLR" })
            Make(line, null, typeof(LineRenderer));
        Make("X", null);
        Make("Arrow", Make("RoadCursor", null).transform, typeof(SpriteRenderer));
        var roadDest = Make("RoadDest", null, typeof(PlaceInfo));
        roadDest.GetComponent<PlaceInfo>().Type = 7;
        Make("Arrow", roadDest.transform);
        Make("HoverDistViz", Make("HoverViz", null).transform);
        Make("Question", null, typeof(Animator));
        foreach (string ps in new[] { "PS_CampSmoke", "PS_CampSparks" })
            Make(ps, null, typeof(ParticleSystem));
        Make("CampSmokePoint", null);
        sfc.RainPs = Make("Rain", null, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        sfc.DustPs = Make("Dust", null, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        sfc.TumblePs = Make("Tumbleweeds", null, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        sfc.TumblePs.gameObject.SetActive(false);
        sfc.Dust = Enumerable.Range(0, 3).Select(i => Make("DustPuff" + i, null, typeof(Animator)).GetComponent<Animator>()).ToArray();
        var infoPop = Make("InfoPop", null);
        sfc.InfoPopTxt = Make("InfoPopTxt", infoPop.transform, typeof(TextMeshPro)).GetComponent<TextMeshPro>();
        infoPop.SetActive(false);
        sfc.InfoPop = infoPop;
        sfc.Hand = Make("Hand", null, typeof(SpriteRenderer), typeof(HandCursor)).GetComponent<HandCursor>();
        sfc.Hand.Hands = Sprites("Hand", 5);
        sfc.RoadHandCursorSprite = Sprites("RoadHand", 2);

        var clips = Make("AudioClips", null).transform;
        for (int i = 0; i < 12; i++)
            Make("Clip" + i, clips, typeof(AudioSource));
        foreach (string source in new[] { "GallopLoop", "TerritoryStinger", "AmbianceDay", "AmbianceNight" })
            Make(source, null, typeof(AudioSource));
        foreach (string loop in new[] { "AmbianceRain", "AmbianceStorm" })
        {
            var l = Make(loop, null, typeof(AudioSource), typeof(AudioLoop));
            l.GetComponent<AudioLoop>().AS = l.GetComponent<AudioSource>();
        }
    }

    static void BuildCanvas(SFCode sfc)
    {
        var canvas = Make("GameCanvas", null).transform;
        foreach (string txt in new[] { "GoldTxt", "InfoTxt", "DayTxt" })
            Make(txt, canvas, typeof(TextMeshProUGUI), typeof(Animation), typeof(AudioSource));
        foreach (string txt in new[] { "EnergyTxt", "EnergyNum", "TimeTxt", "DistTxt", "PromptTxt", "PromptTxt2", "MainTxt" })
            Scenes.Text(txt, canvas);
        Make("PromptAnim", canvas, typeof(Animation));
        Make("Hunter", canvas, typeof(Animator));
        foreach (string img in new[] { "EnergyBar", "DayTint", "CoffeeUI", "DayTimeIcon" })
            Make(img, canvas, typeof(Image));
        foreach (string rect in new[] { "BountyDir", "Silhouettes", "Cursor", "InfoAndCards", "SelectIndicator" })
            Make(rect, canvas);
        sfc.EventText = Scenes.Text("EventTxt", Make("Event", canvas).transform);
        sfc.EventCircle = Make("EventCircle", sfc.EventText.transform.parent, typeof(Image)).GetComponent<Image>();
        sfc.LogTxt = Scenes.Text("LogTxt", canvas);
        sfc.PlayerStatsTxt = Scenes.Text("PlayerStatsTxt", canvas);
        sfc.DateTxt = Scenes.Text("DateTxt", canvas);
        sfc.MapUI = Make("MapUI", canvas);
        sfc.MapView = Make("MapView", canvas);
        sfc.CampView = Make("CampView", canvas);
        sfc.InspectRect = Make("InspectRect", canvas).GetComponent<RectTransform>();
        sfc.CtrlsTut = Make("CtrlsTut", canvas);
        sfc.CtrlsTutReminder = Make("CtrlsTutReminder", canvas);
        sfc.CtrlsTut.SetActive(false);
        sfc.CtrlsTutReminder.SetActive(false);
        sfc.ZoomUI = Make("ZoomUI", canvas);
        Make("Bar", sfc.ZoomUI.transform);
        Scenes.Text("Level", sfc.ZoomUI.transform);
        sfc.DayIcons = Sprites("DayIcon", 5);
        sfc.SilGroundSprite = Sprites("SilGround", 2);
        sfc.SilGroundPrefab = Prefab(Make("SilGround", null, typeof(Image)));
        sfc.Discard = Make("Discard", canvas);
        sfc.DiscardLoad = Make("DiscardLoad", sfc.Discard.transform).GetComponent<RectTransform>();
        sfc.WheelBtn = Button("WheelBtn", canvas, null, sfc.OpenTheWheel).gameObject;

        var stats = Make("BountyStats", Make("BountyInfo", canvas).transform, typeof(BountyStats));
        sfc.BountyStats = stats.GetComponent<BountyStats>();
        sfc.BountyStats.Rect = stats.GetComponent<RectTransform>();
        foreach (string txt in new[] { "BountyNameTxt", "BountyWantedTxt", "BountySpeedTxt", "BountyStaminaTxt", "BountyHenchTxt", "BountyTraitTxt" })
            Scenes.Text(txt, stats.transform);
        sfc.PerkCards = Make("PerkCards", canvas).GetComponent<RectTransform>();
        var row = Make("Row", sfc.PerkCards, typeof(HorizontalLayoutGroup)).transform;
        sfc.PS = new PerkSlice[4];
        for (int i = 0; i < sfc.PS.Length; i++)
        {
            var s = Make("Perk" + i, row, typeof(PerkSlice), typeof(Animator), typeof(Image)).GetComponent<PerkSlice>();
            s.Title = Scenes.Text("Title", s.transform);
            s.Desc = Scenes.Text("Desc", s.transform);
            s.Img = s.GetComponent<Image>();
            s.Back = Make("Back", s.transform);
            s.AC = s.GetComponent<Animator>();
            sfc.PS[i] = s;
        }

        var welcome = Make("WelcomeScreen", canvas, typeof(WelcomeScreen));
        var ws = welcome.GetComponent<WelcomeScreen>();
        ws.Header = Scenes.Text("Header", welcome.transform);
        ws.Desc = Scenes.Text("Desc", welcome.transform);
        ws.Img = Make("Img", welcome.transform, typeof(Image)).GetComponent<Image>();
        welcome.SetActive(false);
        sfc.WelcomeScreen = welcome;
        sfc.InfoScreenMain = Make("InfoScreenMain", canvas);
        sfc.InfoScreens = Make("InfoScreens", sfc.InfoScreenMain.transform).transform;
        for (int i = 0; i < 8; i++)
            Button("Tutorial" + i, sfc.InfoScreens, null, sfc.InfoClose);
        sfc.InfoScreenMain.SetActive(false);

        BuildPopups(sfc, canvas);
        BuildPanels(sfc, canvas);
    }

    /// <summary>PlacePopups by PlaceInfo.Type: 0 anywhere, 1 town, 2 dig site, 3 vantage, 4 camp (its PlaceInfo is
    /// where Camp arrives), 5 confrontation, 6 farm; each a menu of buttons wired to SFCode as the scene would.</summary>
    static void BuildPopups(SFCode sfc, Transform canvas)
    {
        sfc.PopupsParent = Make("Popups", canvas);
        var buttons = new (string, UnityAction)[][]
        {
            new (string, UnityAction)[] { ("LookAround", sfc.LookAround), ("Leave", sfc.ExitPlace) },
            new (string, UnityAction)[] { ("Ask", sfc.AskAboutBounty), ("Hotel", sfc.HotelSleep), ("Store", sfc.StoreOpen), ("Leave", sfc.ExitPlace) },
            new (string, UnityAction)[] { ("Search", sfc.Vantage), ("Leave", sfc.ExitPlace) },
            new (string, UnityAction)[] { ("Survey", sfc.Vantage), ("Leave", sfc.ExitPlace) },
            new (string, UnityAction)[] { ("Sleep", sfc.CampSleep), ("Eat", () => sfc.Eat()), ("GiveUp", sfc.GiveUp), ("Leave", sfc.ExitPlace) },
            new (string, UnityAction)[] { ("Convince", sfc.BountyConvince), ("Draw", sfc.BountyDraw) },
            new (string, UnityAction)[] { ("Leave", sfc.ExitPlace) },
        };
        sfc.PlacePopups = new PlacePopup[buttons.Length];
        for (int i = 0; i < buttons.Length; i++)
        {
            var popup = Popup("Popup" + i, sfc.PopupsParent.transform);
            foreach (var (name, click) in buttons[i])
                Button(name, popup.BtnsParent, popup.GetComponent<MenuInteract>(), click);
            sfc.PlacePopups[i] = popup;
        }
        sfc.HotelBtn = sfc.PlacePopups[1].BtnsParent.GetChild(1);
        var camp = sfc.PlacePopups[4].gameObject;
        camp.AddComponent<PlaceInfo>().Type = 4;
        var screen = camp.AddComponent<CampScreen>();
        screen.MI = camp.GetComponent<MenuInteract>();
        screen.EnergyAdd = Make("EnergyAdd", camp.transform).GetComponent<RectTransform>();
        screen.CampSleepBtnTxt = sfc.PlacePopups[4].BtnsParent.GetChild(0).GetChild(1).GetComponent<TextMeshProUGUI>();
        screen.GiveUpBtn = sfc.PlacePopups[4].BtnsParent.GetChild(2).gameObject;
        sfc.PlacePopups[4].BtnsParent.GetChild(3).GetComponent<HoverCode>().UE_Click.AddPersistentListener(screen.Close);

        var important = Popup("Important", canvas);
        sfc.Important = important.gameObject.AddComponent<ImportantInfo>();
        sfc.Important.SFC = sfc;
        sfc.Important.PP = important;
        Button("Okay", important.BtnsParent, important.GetComponent<MenuInteract>(), sfc.Important.Okay);
    }

    /// <summary>The panels of the later jobs: inventory, store, wheel, occurrences, confrontation (inactive until opened).</summary>
    static void BuildPanels(SFCode sfc, Transform canvas)
    {
        var inv = Make("Inventory", canvas, typeof(Inventory), typeof(MenuInteract));
        sfc.Inv = inv.GetComponent<Inventory>();
        sfc.Inv.SFC = sfc;
        sfc.Inv.InvBtnsParent = Make("Buttons", inv.transform).transform;
        sfc.Inv.MI = Menu(inv, sfc.Inv.InvBtnsParent);
        sfc.Inv.MI.UE_Back.AddPersistentListener(sfc.Inv.CloseInventory);
        sfc.Inv.InvBtnPrefab = Prefab(Button("Slot", null, null, null).gameObject);
        sfc.Inv.TxtName = Scenes.Text("TxtName", inv.transform);
        sfc.Inv.TxtDesc = Scenes.Text("TxtDesc", inv.transform);
        sfc.Inv.TxtTime = Scenes.Text("TxtTime", inv.transform);
        sfc.Inv.Img = Make("Img", inv.transform, typeof(Image)).GetComponent<Image>();
        sfc.Inv.ImgEmpty = new Sprite { name = "Empty" };
        sfc.Inv.EnergyAdd = Make("EnergyAdd", inv.transform).GetComponent<RectTransform>();
        inv.SetActive(false);

        var store = Make("Store", canvas, typeof(StoreCode), typeof(MenuInteract));
        sfc.Store = store.GetComponent<StoreCode>();
        sfc.Store.SFC = sfc;
        var storeBtns = Make("Buttons", store.transform).transform;
        var storeMenu = Menu(store, storeBtns);
        storeMenu.UE_Back.AddPersistentListener(sfc.StoreClose);
        for (int i = 0; i < 5; i++)
        {
            int item = i;
            sfc.Store.StoreBtns.Add(Button("Item" + i, storeBtns, storeMenu, i == 0 ? sfc.StoreClose : () => sfc.Store.BuyItem(item)).gameObject);
        }
        sfc.Store.StoreItemDescTxt = Scenes.Text("StoreItemDescTxt", store.transform);
        store.SetActive(false);

        sfc.TheWheel = Make("TheWheel", canvas, typeof(TheWheel), typeof(AudioSource)).GetComponent<TheWheel>();
        sfc.TheWheel.SFC = sfc;
        sfc.TheWheel.gameObject.SetActive(false);
        sfc.Occurances = Make("Occurances", canvas, typeof(OccuranceCode)).GetComponent<OccuranceCode>();
        sfc.Occurances.SFC = sfc;
        sfc.Occurances.gameObject.SetActive(false);
        sfc.Confrontation = Make("Confrontation", canvas, typeof(Confrontation)).GetComponent<Confrontation>();
        sfc.Confrontation.SFC = sfc;
        sfc.Confrontation.Player = sfc.Player;
        sfc.Confrontation.Bounty = sfc.Bounty;
        sfc.Confrontation.gameObject.SetActive(false);
    }

    static GameObject Make(string name, Transform parent, params Type[] components) => Scenes.Make(name, parent, components);

    static GameObject Prefab(GameObject g) => Host.Asset(g);

    static GameObject Tag(GameObject g, string tag, int layer)
    {
        g.tag = tag;
        g.layer = layer;
        return g;
    }

    static Sprite[] Sprites(string name, int count) => Enumerable.Range(0, count).Select(i => new Sprite { name = name + i }).ToArray();

    /// <summary>A place: PlaceInfo of the type, its circle on the Places layer tagged "Place", and the sprite child.</summary>
    static GameObject Place(string name, Transform parent, int type, params Type[] more)
    {
        var g = Tag(Make(name, parent, new[] { typeof(PlaceInfo), typeof(CircleCollider2D) }.Concat(more).ToArray()), "Place", Places);
        g.GetComponent<CircleCollider2D>().radius = 0.3f;
        var info = g.GetComponent<PlaceInfo>();
        info.Type = type;
        info.Name = name;
        info.UsedSprite = new Sprite { name = name + "Used" };
        Make("Gfx", g.transform, typeof(SpriteRenderer));
        return g;
    }

    /// <summary>Where SFCode.AskAboutBounty can be called: the LookForBounty that spots the bounty and the
    /// person (FarmGuy) who points: sprites 1-8 the eight directions clockwise from north, 10 "dunno".</summary>
    static GameObject Asking(GameObject place)
    {
        place.AddComponent<LookForBounty>().SpotDist = 2;
        var person = place.AddComponent<FarmGuy>();
        var gfx = Make("Person", place.transform, typeof(Animator), typeof(SpriteRenderer));
        person.AC = gfx.GetComponent<Animator>();
        person.SR = gfx.GetComponent<SpriteRenderer>();
        person.sprites = Sprites("Points", 11);
        return place;
    }

    static Unit Unit(GameObject g)
    {
        var unit = g.GetComponent<Unit>();
        unit.LM = 1 << Terrain;
        unit.AC = g.GetComponent<Animator>();
        return unit;
    }

    static void Sight(GameObject g, FogOfWar fow, float distance)
    {
        var clear = g.GetComponent<ClearFog>();
        clear.fogOfWar = fow;
        clear.secondaryFogOfWar = Make("FogCircle", g.transform).transform;
        clear.sightDistance = distance;
        clear.checkInterval = 0.1f;
    }

    /// <summary>A menu button: HoverCode in the menu, two texts (label and note), its click wired as the scene would.</summary>
    static HoverCode Button(string name, Transform parent, MenuInteract menu, UnityAction click)
    {
        var b = Make(name, parent, typeof(HoverCode)).GetComponent<HoverCode>();
        b.MI = menu;
        Scenes.Text("Label", b.transform).text = name;
        Scenes.Text("Note", b.transform);
        if (click != null)
            b.UE_Click.AddPersistentListener(click);
        return b;
    }

    static PlacePopup Popup(string name, Transform parent)
    {
        var g = Make(name, parent, typeof(PlacePopup), typeof(MenuInteract));
        var popup = g.GetComponent<PlacePopup>();
        popup.PPImg = Make("Img", g.transform, typeof(Image)).GetComponent<Image>();
        popup.PPName = Scenes.Text("Name", g.transform);
        popup.PPDesc = Scenes.Text("Desc", g.transform);
        popup.BtnsParent = Make("Buttons", g.transform).transform;
        Menu(g, popup.BtnsParent);
        g.SetActive(false);
        return popup;
    }

    /// <summary>The object's MenuInteract over its buttons, with the scene's selection indicator.</summary>
    static MenuInteract Menu(GameObject g, Transform buttons)
    {
        var menu = g.GetComponent<MenuInteract>();
        menu.ButtonsParent = new[] { buttons.gameObject };
        menu.SelectIndicator = GameObject.Find("SelectIndicator");
        return menu;
    }
}
