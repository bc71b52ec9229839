/*
 * Builds the Agency scene's object tree for the tests. Build makes each object with Make and Text,
 * adds the components the game scripts need and assigns their fields, so each script starts with
 * everything it refers to already in place. The helpers each build one menu and return its root,
 * which Build stores in AgencyCode.Menus at the index the class summary gives. Build's order
 * matters: a menu that refers to another is wired only after both exist, such as the bank to the
 * main menu and month interlude, the calendar to the bank, and the wheel to the upgrades. Several
 * objects are kept only by their names and child order, which the tests reach with GameObject.Find
 * or GetChild.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Scenes;

/// <summary>
/// The "Agency" scene: the office with its stats, the main menu and its hidden buttons, and the menus
/// AgencyCode.Menus holds: 0 main menu, 1 bounty board, 2 calendar, 3 upgrades, 4 bank, 5 month interlude,
/// 6 perk wheel, 7 perk view, 8 secret map, 9 bounty wall, 10 the older upgrades menu.
/// </summary>
public static class AgencyScene
{
    public static void Build()
    {
        // GameStuff holds the AgencyCode that the rest of Build fills in; Statstxt and DateTxt are
        // stored in no field and are reached by name only.
        var ac = Make("GameStuff", null, typeof(AgencyCode)).GetComponent<AgencyCode>();
        Text("Statstxt", null);
        Text("DateTxt", null);
        Make("Chair", null);
        var cam = Make("Main Camera", null, typeof(Camera));
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        ac.Ambiance = Make("Ambiance", null).transform;
        foreach (var a in new[] { "Day", "Night", "Rain" })
            Make(a, ac.Ambiance).SetActive(false);
        // The RandomSound is set to play on start with one clip but begins inactive, so it sounds
        // only once something turns it on; the calendar test expects it active after the calendar
        // hides.
        ac.RS = Make("RS", null, typeof(AudioSource), typeof(RandomSound)).GetComponent<RandomSound>();
        ac.RS.PlayOnStart = true;
        ac.RS.Clips = new[] { new AudioClip() };
        ac.RS.gameObject.SetActive(false);
        // Eleven slots, filled out of index order below because some menus need others to exist
        // first.
        ac.Menus = new GameObject[11];

        var main = Menu("MainMenu", out Transform mainBtns);
        ac.Menus[0] = main.gameObject;
        ac.MainMenuBtns = mainBtns;
        // Each main button gets a text child named Label that shows its name; the
        // Find("Upgrades/Label") below depends on this name and nesting.
        foreach (var b in new[] { "Bounties", "Upgrades", "Calendar", "Practice", "Reload" })
            Text("Label", Button(b, mainBtns).transform).text = b;
        ac.ReloadBtn = mainBtns.Find("Reload").gameObject;
        // The hidden buttons start under an inactive parent, and their order fixes the HiddenBtns
        // indices (0 Map, 1 HuntEdward) that the wiring below and the tests use.
        var hidden = Make("HiddenBtns", null);
        hidden.SetActive(false);
        ac.HiddenBtns = new[] { "Map", "HuntEdward", "Perks", "Wall" }.Select(n => Button(n, hidden.transform).gameObject).ToArray();
        foreach (var b in ac.HiddenBtns)
            Text("Label", b.transform);
        var edward = Make("EdwardPoster", null, typeof(Edward)).GetComponent<Edward>();
        edward.TxtWanted = Text("TxtWanted", edward.transform);
        edward.TxtDays = Text("TxtDays", edward.transform);
        edward.TxtPlace = Text("TxtPlace", edward.transform);
        // Persistent listeners, like the stub's UnityEvent keeps them, survive RemoveAllListeners
        // and the copy made on Instantiate, so hovering HuntEdward keeps filling the poster
        // through SetValues.
        ac.HiddenBtns[1].GetComponent<HoverCode>().UE_Hover.AddPersistentListener(edward.SetValues);

        ac.Menus[1] = BountyBoard();
        ac.Menus[2] = CalendarPages(ac);
        // The upgrade count label is found through the main Upgrades button made above, so this
        // must come after the main menu's buttons.
        ac.Upgrades = Upgrades(ac, mainBtns.Find("Upgrades/Label").GetComponent<TextMeshProUGUI>());
        ac.Menus[3] = ac.Upgrades.gameObject;
        var interlude = Make("MonthInterlude", null, typeof(MonthInterlude)).GetComponent<MonthInterlude>();
        interlude.Header = Text("Header", interlude.transform);
        interlude.Desc = Text("Desc", interlude.transform);
        ac.Menus[5] = interlude.gameObject;
        // The bank needs Menus[0] and the interlude, so it is built after both; the calendar, made
        // earlier, gets its BankCode only once the bank exists.
        ac.Menus[4] = Bank(ac, interlude);
        ac.Menus[2].GetComponent<Calendar>().BankCode = ac.Menus[4].GetComponent<Bank>();
        // The wheel keeps a reference to the upgrades menu, and the upgrades menu gets the wheel
        // back as PerksMenu on the next line.
        ac.Menus[6] = Wheel(ac.Menus[3]);
        ac.Upgrades.PerksMenu = ac.Menus[6];
        // Fifteen perk slices; PS collects them from the children in sibling order, and the perk
        // view test reads each sibling index as a perk id.
        ac.Menus[7] = Slices("PerkView", 15, typeof(PerkView)).gameObject;
        ac.Menus[7].GetComponent<PerkView>().PS = ac.Menus[7].GetComponentsInChildren<PerkSlice>();
        ac.Menus[7].GetComponent<PerkView>().MenuCanvas = ac.Menus[0];
        ac.Menus[8] = Map();
        // Clicking the Map hidden button opens the secret map through another persistent listener.
        ac.HiddenBtns[0].GetComponent<HoverCode>().UE_Click.AddPersistentListener(ac.Menus[8].GetComponent<SecretMap>().Open);
        ac.Menus[9] = Wall();
        var old = Make("UpgradesMenu", null, typeof(UpgradesMenu)).GetComponent<UpgradesMenu>();
        // The older menu only gets its four buttons, each an object whose text child is named
        // Label.
        old.btnSpeed = Label("btnSpeed", old.transform);
        old.btnPerception = Label("btnPerception", old.transform);
        old.btnAim = Label("btnAim", old.transform);
        old.btnNegotiation = Label("btnNegotiation", old.transform);
        ac.Menus[10] = old.gameObject;

        // The message box points back to the main menu and AgencyCode and starts hidden; the
        // tutorial tips in the tests appear in it.
        ac.Message = Make("Message", null, typeof(Messages)).GetComponent<Messages>();
        ac.Message.HeaderTxt = Text("HeaderTxt", ac.Message.transform);
        ac.Message.DescTxt = Text("DescTxt", ac.Message.transform);
        ac.Message.MainMenu = ac.Menus[0];
        ac.Message.AC = ac;
        ac.Message.gameObject.SetActive(false);

        // Cheats gets an AudioSource and three clips, for its click, wrong and success sounds.
        var cheats = Make("Cheats", null, typeof(Cheats), typeof(AudioSource)).GetComponent<Cheats>();
        cheats.CheatText = Text("CheatText", cheats.transform);
        cheats.audio_click = new AudioClip();
        cheats.audio_wrong = new AudioClip();
        cheats.audio_success = new AudioClip();
    }

    /// <summary>A MenuInteract with its own button column and indicator.</summary>
    static MenuInteract Menu(string name, out Transform buttons, params Type[] components)
    {
        // The extra components are added first and MenuInteract last; the menu starts with a
        // single button column, which Upgrades replaces with four.
        var menu = Make(name, null, components.Append(typeof(MenuInteract)).ToArray()).GetComponent<MenuInteract>();
        buttons = Make("Buttons", menu.transform).transform;
        menu.ButtonsParent = new[] { buttons.gameObject };
        menu.SelectIndicator = Make("SelectIndicator", menu.transform);
        return menu;
    }

    /// <summary>
    /// Wraps a text child named Label in its own object; the tests' Label helper reads the first
    /// child's text.
    /// </summary>
    static GameObject Label(string name, Transform parent)
    {
        var g = Make(name, parent);
        Text("Label", g.transform);
        return g;
    }

    static GameObject BountyBoard()
    {
        var m = Make("BountyMenu", null, typeof(BountyMenu)).GetComponent<BountyMenu>();
        // Three offer texts, Offer0 to Offer2, and a poster whose images, texts and notes are all
        // children of Poster.
        m.BtnNames = Enumerable.Range(0, 3).Select(i => Text("Offer" + i, m.transform)).ToArray();
        m.Poster = Make("Poster", m.transform);
        m.PosterBG = Make("PosterBG", m.Poster.transform, typeof(Image)).GetComponent<Image>();
        m.PosterBGMask = Make("PosterBGMask", m.Poster.transform, typeof(Image)).GetComponent<Image>();
        m.PosterImg = Make("PosterImg", m.Poster.transform, typeof(Image)).GetComponent<Image>();
        m.PosterName = Text("PosterName", m.Poster.transform);
        m.PosterReason = Text("PosterReason", m.Poster.transform);
        m.PosterValue = Text("PosterValue", m.Poster.transform);
        m.PosterDays = Text("PosterDays", m.Poster.transform);
        m.PosterPlace = Text("PosterPlace", m.Poster.transform);
        m.NoteHunted = Make("NoteHunted", m.Poster.transform);
        m.NoteLastChance = Make("NoteLastChance", m.Poster.transform);
        m.Additional = Make("Additional", m.transform);
        m.AdditionalTxt = Text("AdditionalTxt", m.Additional.transform);
        m.EmptySprite = new Sprite();
        // The six stat texts are stored in no field; they are reached by name, as the board test
        // does with BountyNameTxt and BountyWantedTxt.
        var stats = Make("BountyStats", m.transform, typeof(BountyStats));
        foreach (var t in new[] { "BountyNameTxt", "BountyWantedTxt", "BountySpeedTxt", "BountyStaminaTxt", "BountyHenchTxt", "BountyTraitTxt" })
            Text(t, stats.transform);
        return m.gameObject;
    }

    /// <summary>The calendar: a page per month (Months[0] is never shown) of 42 day boxes, the debt bar and the days-left banner.</summary>
    static GameObject CalendarPages(AgencyCode ac)
    {
        // The Animator receives the calendar's hide trigger, which the tests read back from its
        // triggers list.
        var cal = Make("Calendar", null, typeof(Calendar), typeof(Animator)).GetComponent<Calendar>();
        cal.Agency = ac;
        var symbols = Enumerable.Range(0, 6).Select(i => new Sprite { name = "Symbol" + i }).ToArray();
        // Data/CalendarMonth.json next to the test binaries must hold a Months array; each element
        // is kept as raw JSON text for its page.
        string file = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "CalendarMonth.json"));
        var months = JsonDocument.Parse(file).RootElement.GetProperty("Months").EnumerateArray().Select(e => e.GetRawText()).ToList();
        // Months gets one slot more than the file has months, and slot 0 is a bare placeholder:
        // with five months in the file, pages Month1 to Month5 take months[0] to months[4].
        cal.Months = new GameObject[months.Count + 1];
        cal.Months[0] = Make("Month0", cal.transform);
        for (int m = 1; m < cal.Months.Length; m++)
        {
            var page = Make("Month" + m, cal.transform, typeof(CalendarMonth)).GetComponent<CalendarMonth>();
            // The page's fields are set from its month's JSON first; header, Symbols and DayBoxes
            // are assigned afterwards, so any such keys in the file are replaced.
            JsonUtility.FromJsonOverwrite(months[m - 1], page);
            page.header = Text("Header", page.transform);
            page.Symbols = symbols;
            page.DayBoxes = new GameObject[42];
            for (int i = 0; i < 42; i++)
            {
                // Each box's child order is fixed as 0 Num, 1 Past, 2 Today, 3 Symbol, 4 Mark, and
                // the calendar test reads Past, Today, Symbol and Mark by these indices; Past and
                // Today start hidden.
                var box = Make("Box" + i, page.transform, typeof(Image));
                Text("Num", box.transform);
                Make("Past", box.transform).SetActive(false);
                Make("Today", box.transform).SetActive(false);
                Make("Symbol", box.transform, typeof(Image));
                Make("Mark", box.transform, typeof(Image));
                page.DayBoxes[i] = box;
            }
            page.gameObject.SetActive(false);
            cal.Months[m] = page.gameObject;
        }
        // DebtProg and DebtTxt are kept by name only; the tests read DebtTxt's text and DebtProg's
        // width.
        Make("DebtProg", cal.transform);
        Text("DebtTxt", cal.transform);
        // DaysRemain is the parent of both banner texts, so hiding it hides both.
        cal.DaysRemain = Make("DaysRemain", cal.transform);
        cal.DaysRemainTxt = Text("DaysRemainTxt", cal.DaysRemain.transform);
        cal.TillPaymentTxt = Text("TillPaymentTxt", cal.DaysRemain.transform);
        return cal.gameObject;
    }

    /// <summary>The level grid: a marker and six level buttons per skill, whose levels 1-5 show their info on hover and buy on click.</summary>
    static UpgradesMenu02 Upgrades(AgencyCode ac, TextMeshProUGUI buttonText)
    {
        // Menu adds UpgradesMenu02 beside MenuInteract; Data runs before the loop, which indexes
        // u.Cats from 1 to 4, so Cats needs at least five entries by then.
        var menu = Menu("Upgrades", out Transform column, typeof(UpgradesMenu02));
        var u = menu.GetComponent<UpgradesMenu02>();
        Data(u, "UpgradesMenu02");
        u.AC = ac;
        // Sounds is looked up by name and not made in Build, so that object must already be in the
        // scene when Build runs.
        u.Sounds = GameObject.Find("Sounds").GetComponent<Sounds>();
        u.UpgradeBtnTxt = buttonText;
        // buys[0] is null so that the buy actions, like Cats, are indexed by category 1 to 4.
        var buys = new Action[] { null, u.IncreaseSpeed, u.IncreasePerception, u.IncreaseAim, u.IncreaseNegotiation };
        var columns = new GameObject[5][];
        var currents = new GameObject[5];
        // The one column Menu made is replaced by four, one per skill: column 1 reuses the Buttons
        // object, the others are new, and each is renamed after its category.
        menu.ButtonsParent = new GameObject[4];
        for (int c = 1; c <= 4; c++)
        {
            // cat and lvl copy the loop variables because a C# for loop shares one variable across
            // all iterations; without the copies every hover lambda would see c = 5 and l = 6 once
            // the loops end.
            int cat = c;
            menu.ButtonsParent[c - 1] = c == 1 ? column.gameObject : Make("Buttons" + c, u.transform);
            menu.ButtonsParent[c - 1].name = u.Cats[c];
            currents[c] = Make(u.Cats[c] + "Current", u.transform);
            Make("Icon", currents[c].transform);
            Make("Frame", currents[c].transform);
            Text("Level", currents[c].transform);
            columns[c] = new GameObject[6];
            // Level 0 is a plain Image and not a button, so it has no hover or buy; levels 1 to 5
            // are buttons stored at their own index.
            columns[c][0] = Make(u.Cats[c] + "0", u.transform, typeof(Image));
            for (int l = 1; l < 6; l++)
            {
                int lvl = l;
                // Every level button of a skill gets the same buy action, buys[c].
                var b = Button(u.Cats[c] + l, menu.ButtonsParent[c - 1].transform, buys[c]);
                b.gameObject.AddComponent<Image>();
                // Hovering selects the category first and then shows that level's info.
                b.UE_Hover.AddPersistentListener(() => { u.SetCat(cat); u.ShowInfo(lvl); });
                columns[c][l] = b.gameObject;
            }
        }
        (u.SpeedCurrent, u.PerceptionCurrent, u.AimCurrent, u.NegotiationCurrent) = (currents[1], currents[2], currents[3], currents[4]);
        (u.SpeedBtns, u.PerceptionBtns, u.AimBtns, u.NegotiationBtns) = (columns[1], columns[2], columns[3], columns[4]);
        u.PlayerLvl = Make("PlayerLvl", u.transform).GetComponent<RectTransform>();
        u.PlayerLvlNums = Make("PlayerLvlNums", u.transform).transform;
        // Lvl0 to Lvl20 sit 20 units apart, so Lvl5 is at x = 100, the position the upgrade test
        // expects for player level 5.
        for (int i = 0; i <= 20; i++)
            Make("Lvl" + i, u.PlayerLvlNums).GetComponent<RectTransform>().anchoredPosition = new Vector2(i * 20, 0);
        u.InfoHeader = Text("InfoHeader", u.transform);
        u.InfoText = Text("InfoText", u.transform);
        u.XPtxt = Text("XPtxt", u.transform);
        u.PerksCount = Text("PerksCount", u.transform);
        // The Animation lets the upgrade test read which clip the perks count plays after a level
        // up.
        u.PerksCount.gameObject.AddComponent<Animation>();
        u.InfoImgsParent = Make("InfoImgs", u.transform).transform;
        u.InfoImgs = Enumerable.Range(0, 46).Select(i => Make("Info" + i, u.InfoImgsParent)).ToArray();
        u.HorseGallopAC = Make("HorseGallop", u.transform, typeof(Animator)).GetComponent<Animator>();
        return u;
    }

    /// <summary>The bank: money, debt and paid texts, the message, and its buttons 0 pay, 1 start over, 2 reload checkpoint, 3 quit.</summary>
    static GameObject Bank(AgencyCode ac, MonthInterlude interlude)
    {
        var menu = Menu("Bank", out Transform buttons, typeof(Bank));
        var bank = menu.GetComponent<Bank>();
        bank.AC = ac;
        bank.MainMenu = ac.Menus[0];
        bank.Month = interlude;
        // The bank keeps its Buttons column, and the tests read which of its buttons remain for
        // each case.
        bank.Buttons = buttons;
        Button("Pay", buttons, bank.PayDebt);
        Button("StartOver", buttons, bank.StartOver);
        // ReloadCheckpoint calls AgencyCode and not the bank, unlike the other three buttons.
        Button("ReloadCheckpoint", buttons, ac.ReloadCheckpoint);
        Button("Quit", buttons, bank.Quit);
        bank.Message = Text("BankMessage", bank.transform);
        bank.YourMoneyTxt = Text("YourMoneyTxt", bank.transform);
        bank.DebtTxt = Text("BankDebtTxt", bank.transform);
        bank.DebtPaidTxt = Text("DebtPaidTxt", bank.transform);
        return bank.gameObject;
    }

    /// <summary>Perk slices under a parent: an icon, title, description, back and animator each.</summary>
    static Transform Slices(string name, int count, params Type[] components)
    {
        var parent = Make(name, null, components).transform;
        for (int i = 0; i < count; i++)
        {
            var s = Make("Slice" + i, parent, typeof(PerkSlice), typeof(Animator), typeof(AudioSource), typeof(RandomSound)).GetComponent<PerkSlice>();
            s.Img = Make("Icon", s.transform, typeof(Image)).GetComponent<Image>();
            s.Title = Text("Title", s.transform);
            s.Desc = Text("Desc", s.transform);
            s.Back = Make("Back", s.transform);
            // AC is the slice's own Animator; the perk view test reads its state integer.
            s.AC = s.GetComponent<Animator>();
            // Each slice's RandomSound plays through the slice's own AudioSource, with a single
            // clip.
            s.GetComponent<RandomSound>().AS = s.GetComponent<AudioSource>();
            s.GetComponent<RandomSound>().Clips = new[] { new AudioClip() };
        }
        return parent;
    }

    /// <summary>
    /// The perk wheel: eight 45-degree wedges of radius 100 on layer 8 turning with the wheel's body, and the
    /// pointer above the centre. Its inertia makes the spin impulse start the wheel at about 110-150 degrees a
    /// second, the range the spin sound's volume is made for.
    /// </summary>
    static GameObject Wheel(GameObject upgrades)
    {
        var perks = Make("PerkWheel", null, typeof(Perks), typeof(AudioSource)).GetComponent<Perks>();
        var wheel = Slices("Wheel", 8, typeof(Rigidbody2D));
        // With false, SetParent keeps the wheel's local position, rotation and scale under
        // PerkWheel.
        wheel.SetParent(perks.transform, false);
        perks.WheelRB = wheel.GetComponent<Rigidbody2D>();
        perks.WheelRB.inertia = 17000;
        // s and c are 100·sin 22.5° ≈ 38.27 and 100·cos 22.5° ≈ 92.39, so each wedge is (0,0),
        // (38.27, 92.39), (0,100), (-38.27, 92.39): 22.5° either side of straight up.
        float s = 100 * MathF.Sin(MathF.PI / 8), c = 100 * MathF.Cos(MathF.PI / 8);
        foreach (Transform slice in wheel)
        {
            slice.gameObject.layer = 8;
            // Slice i is turned -45·i degrees, clockwise, so with the wheel at z degrees the slice
            // at the top is the one with 45·i equal to z; at z = 90 that is slice 2.
            slice.localRotation = Quaternion.Euler(0, 0, -45 * slice.GetSiblingIndex());
            slice.gameObject.AddComponent<PolygonCollider2D>().points = new[] { Vector2.zero, new Vector2(s, c), new Vector2(0, 100), new Vector2(-s, c) };
        }
        perks.Slices = wheel.GetComponentsInChildren<PerkSlice>();
        // The mask for layer 8 is 1 << 8 = 256, matching the layer each slice was given above.
        perks.SliceLayer = 1 << 8;
        perks.RayPos = Make("Pointer", perks.transform).transform;
        // The pointer at (0, 80) lies inside the top wedge, which at that height spans about ±33
        // (80·tan 22.5°).
        perks.RayPos.localPosition = new Vector3(0, 80, 0);
        perks.MessageOver = Text("MessageOver", perks.transform);
        perks.Message = Text("Message", perks.transform);
        perks.Title = Text("Title", perks.transform);
        perks.Btns = Make("Btns", perks.transform);
        perks.FinalBG = Make("FinalBG", perks.transform);
        perks.Upgrades = upgrades;
        return perks.gameObject;
    }

    /// <summary>The secret map: its three pages, and nine pieces with their places on a 3 x 3 grid on the map page.</summary>
    static GameObject Map()
    {
        var map = Make("SecretMap", null, typeof(SecretMap), typeof(Animator)).GetComponent<SecretMap>();
        Data(map, "SecretMap");
        // Page 0 is the map, 1 the explanation and 2 the outro; the pieces and their places all
        // sit under page 0.
        map.Page = new[] { "Map", "Explanation", "Outro" }.Select(p => Make(p, map.transform)).ToArray();
        map.PiecePos = new Transform[9];
        map.Pieces = new Transform[9];
        for (int i = 0; i < 9; i++)
        {
            // The places form a 3 x 3 grid, 60 apart across and 40 apart down: i = 0 is at (-60,
            // 40), i = 4 at the centre (0, 0) and i = 8 at (60, -40).
            map.PiecePos[i] = Make("Place" + i, map.Page[0].transform).transform;
            ((RectTransform)map.PiecePos[i]).anchoredPosition = new Vector2(60 * (i % 3 - 1), 40 * (1 - i / 3));
            map.Pieces[i] = Make("Piece" + i, map.Page[0].transform).transform;
            Make("Img", map.Pieces[i], typeof(Image));
            // Pieces start hidden; the map test expects the piece still to be placed to be active
            // once the map opens.
            map.Pieces[i].gameObject.SetActive(false);
        }
        return map.gameObject;
    }

    /// <summary>The bounty wall: twelve posters (name, picture, status stamp) and the statistics.</summary>
    static GameObject Wall()
    {
        var wall = Make("BountyWall", null, typeof(BountyWall)).GetComponent<BountyWall>();
        // Six status sprites named Status0 to Status5, so the tests can tell a poster's status by
        // its sprite's name.
        wall.StatImg = Enumerable.Range(0, 6).Select(i => new Sprite { name = "Status" + i }).ToArray();
        wall.Posters = new GameObject[12];
        for (int i = 0; i < wall.Posters.Length; i++)
        {
            // Each poster's children are 0 Name, 1 Img, 2 Status; the wall test reads the status
            // sprite at index 2 and the name through the first child.
            wall.Posters[i] = Make("Poster" + i, wall.transform);
            Text("Name", wall.Posters[i].transform);
            Make("Img", wall.Posters[i].transform, typeof(Image));
            Make("Status", wall.Posters[i].transform, typeof(Image));
        }
        // The Stats component sits on its own object, but its StatsNum text is a child of the wall
        // and not of Stats.
        Make("Stats", wall.transform, typeof(Stats)).GetComponent<Stats>().StatsNum = Text("StatsNum", wall.transform);
        return wall.gameObject;
    }
}
