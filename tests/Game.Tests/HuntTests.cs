using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The hunt's panels: the bag, the store, the wheel in town and the occurrences on the way.</summary>
public class HuntTests : TestScene
{
    /// <summary>The layer of the wheel's slices, apart from the map's.</summary>
    const int SliceLayer = 13;

    /// <summary>
    /// What the Game scene holds for these panels beyond GameScene.Build: the town's Store and Wheel
    /// buttons also hide the town's menu (StoreClose and the wheel's Back bring it back), the wheel and
    /// the occurrence popup.
    /// </summary>
    static void Panels(SFCode sfc)
    {
        GameObject town = sfc.PlacePopups[1].gameObject;
        sfc.PlacePopups[1].BtnsParent.GetChild(2).GetComponent<HoverCode>().UE_Click.AddPersistentListener(() => town.SetActive(false));
        sfc.WheelBtn.GetComponent<HoverCode>().UE_Click.AddPersistentListener(() => town.SetActive(false));
        Wheel(sfc, town);
        Occurrences(sfc);
    }

    /// <summary>
    /// The wheel: twelve 30-degree wedges of radius 100 turning with its body; the even ones lose (id 0),
    /// the odd ones are the Slices Setup deals out. The pointer is above the centre. Its inertia makes
    /// the spin impulse start it at about 140-170 degrees a second, where the spin sound is silent and
    /// grows as it slows. Bet buttons in a menu whose Back closes the wheel and returns to the town.
    /// </summary>
    static void Wheel(SFCode sfc, GameObject town)
    {
        TheWheel wheel = sfc.TheWheel;
        var body = Scenes.Make("Wheel", wheel.transform, typeof(Rigidbody2D));
        wheel.WheelRB = body.GetComponent<Rigidbody2D>();
        wheel.WheelRB.inertia = 17000;
        float s = 100 * MathF.Sin(MathF.PI / 12), c = 100 * MathF.Cos(MathF.PI / 12);
        var slices = new List<WheelSlice>();
        for (int i = 0; i < 12; i++)
        {
            var slice = Scenes.Make("Slice" + i, body.transform, typeof(WheelSlice), typeof(PolygonCollider2D)).GetComponent<WheelSlice>();
            slice.gameObject.layer = SliceLayer;
            slice.transform.localRotation = Quaternion.Euler(0, 0, -30 * i);
            slice.GetComponent<PolygonCollider2D>().points = new[] { Vector2.zero, new Vector2(s, c), new Vector2(0, 100), new Vector2(-s, c) };
            slice.Title = Scenes.Text("Title", slice.transform);
            if (i % 2 == 1)
                slices.Add(slice);
        }
        wheel.Slices = slices.ToArray();
        wheel.SliceLayer = 1 << SliceLayer;
        wheel.RayPos = Scenes.Make("Pointer", wheel.transform).transform;
        wheel.RayPos.localPosition = new Vector3(0, 80, 0);
        wheel.MessageOver = Scenes.Text("MessageOver", wheel.transform);
        wheel.Message = Scenes.Text("Message", wheel.transform);
        wheel.Title = Scenes.Text("Title", wheel.transform);
        wheel.GoldTxt = Scenes.Text("GoldTxt", wheel.transform);
        wheel.AllInBtnTxt = Scenes.Text("AllInBtnTxt", wheel.transform);
        wheel.Result = Scenes.Make("Result", wheel.transform);
        wheel.ResultTxt = Scenes.Text("ResultTxt", wheel.Result.transform);
        wheel.FlipperCollSound = Scenes.Make("Flipper", wheel.transform, typeof(CollSound2D), typeof(AudioSource)).GetComponent<CollSound2D>();
        wheel.AS_good = Scenes.Make("Good", wheel.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        wheel.AS_bad = Scenes.Make("Bad", wheel.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        wheel.Btns = Scenes.Make("Btns", wheel.transform, typeof(MenuInteract));
        var bets = Scenes.Make("Bets", wheel.Btns.transform).transform;
        Scenes.Button("BetOne", bets, wheel.BetOne);
        Scenes.Button("BetAll", bets, wheel.BetAll);
        var menu = wheel.Btns.GetComponent<MenuInteract>();
        menu.ButtonsParent = new[] { bets.gameObject };
        menu.SelectIndicator = GameObject.Find("SelectIndicator");
        menu.UE_Back.AddPersistentListener(() => wheel.gameObject.SetActive(false));
        menu.UE_Back.AddPersistentListener(() => town.SetActive(true));
        menu.UE_Back.AddPersistentListener(() => sfc.SetMode("Place"));
    }

    /// <summary>The occurrence popup among the place popups: its list from Data, texts, and Yes/No buttons.</summary>
    static void Occurrences(SFCode sfc)
    {
        OccuranceCode occ = sfc.Occurances;
        Scenes.Data(occ, "OccuranceCode");
        occ.transform.SetParent(sfc.PopupsParent.transform, false);
        occ.PP = occ.gameObject.AddComponent<PlacePopup>();
        occ.PP.PPImg = Scenes.Make("Img", occ.transform, typeof(Image)).GetComponent<Image>();
        occ.PP.PPName = Scenes.Text("Name", occ.transform);
        occ.PP.PPDesc = Scenes.Text("Desc", occ.transform);
        occ.PP.BtnsParent = Scenes.Make("Buttons", occ.transform).transform;
        occ.MI = occ.gameObject.AddComponent<MenuInteract>();
        occ.MI.ButtonsParent = new[] { occ.PP.BtnsParent.gameObject };
        occ.MI.SelectIndicator = GameObject.Find("SelectIndicator");
        occ.BtnYes = Scenes.Button("Yes", occ.PP.BtnsParent, occ.Yes).gameObject;
        occ.BtnNo = Scenes.Button("No", occ.PP.BtnsParent, occ.No).gameObject;
        foreach (GameObject b in new[] { occ.BtnYes, occ.BtnNo })
            Scenes.Text("Label", b.transform);
        occ.ExtraBtns = Scenes.Make("ExtraBtns", occ.transform).transform;
    }

    static string[] Slots(SFCode sfc) => sfc.Inv.InvBtns.Select(b => b.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text).ToArray();

    /// <summary>Opens the bag (I) unless it is open, moves down to a slot and uses it (Return).</summary>
    static void Use(SFCode sfc, int slot)
    {
        if (sfc.Mode != "Inventory")
            Tap(KeyCode.I);
        for (int i = 0; i < slot; i++)
            Tap(KeyCode.DownArrow);
        Tap(KeyCode.Return);
    }

    [Fact]
    public void TheBagShowsItsItemsEachItemDoesWhatItIsForAndHoldingDiscardThrowsOneAway()
    {
        var sfc = GameScene.Hunt();
        foreach (int item in new[] { 2, 4, 3 })
            sfc.AddInventoryItem(item);
        Tap(KeyCode.I);
        Assert.Equal("Inventory", sfc.Mode);
        Assert.Equal(new[] { "food", "coffee", "horse boost pills", "binoculars", "Empty" }, Slots(sfc));
        Assert.Equal("A food.", sfc.Inv.TxtDesc.text);

        // Food is eaten with the bag open and gives 20 energy; coffee closes it and gives 20 and the boost.
        sfc.Player.Energy = 50;
        Use(sfc, 0);
        Assert.Equal("Eat", sfc.Mode);
        for (int i = 0; i < 300 && sfc.Mode == "Eat"; i++)
            Host.Frame();
        Assert.Equal("Inventory", sfc.Mode);
        Assert.Equal(new[] { "coffee", "horse boost pills", "binoculars", "Empty", "Empty" }, Slots(sfc));
        Assert.Equal(70, sfc.Player.Energy, 0);
        Use(sfc, 0);
        Assert.Equal("Map", sfc.Mode);
        Assert.False(sfc.Inv.gameObject.activeSelf);
        Assert.Equal(90, sfc.Player.Energy, 0);
        Assert.True(sfc.Player.CoffeeBoost > 0);

        // Pills, binoculars and the rifle get ready to boost, look and aim (Stop puts them away unused);
        // the catalogue opens the store anywhere.
        sfc.AddInventoryItem(6);
        sfc.AddInventoryItem(7);
        foreach (var (slot, mode) in new[] { (0, "HorseBoost"), (1, "Binocular"), (2, "Sniping") })
        {
            Use(sfc, slot);
            Assert.Equal(mode, sfc.Mode);
            Tap(KeyCode.Mouse1);
            Assert.Equal("Map", sfc.Mode);
        }
        Use(sfc, 3);
        Assert.Equal("Store", sfc.Mode);
        Assert.True(sfc.Store.gameObject.activeSelf);
        // Dry Flats' store sells food and coffee only, at full price without negotiation.
        Assert.Equal(3, sfc.Store.StoreBtns.Count);
        Assert.Equal(" (1.00)", sfc.Store.StoreBtns[1].transform.GetChild(1).GetComponent<TextMeshProUGUI>().text);
        Tap(KeyCode.Escape);
        Assert.Equal("Map", sfc.Mode);

        // Holding Discard (X) for a second throws the selected item away; Escape closes the bag.
        Tap(KeyCode.I);
        Tap(KeyCode.DownArrow);
        Host.Press(KeyCode.X);
        Host.Run(1.1f);
        Host.Release(KeyCode.X);
        Assert.Equal(new[] { "horse boost pills", "rifle", "catalogue", "Empty", "Empty" }, Slots(sfc));
        Assert.StartsWith("You threw away binoculars", sfc.LogTxt.text);
        Tap(KeyCode.Escape);
        Assert.Equal("Map", sfc.Mode);
        Assert.False(sfc.Inv.gameObject.activeSelf);
    }

    [Fact]
    public void TheStoreSellsAtTheNegotiatedPriceWhileTheGoldAndTheBagLast()
    {
        var sfc = GameScene.Hunt(0, () => { Globals.Bounties[0].Territory = 2; Globals.PlayerNegotiation = 3; }, extend: Panels);
        GameScene.GoTo(sfc.Map.Towns[0]);
        sfc.AddGold(2 - sfc.Gold);
        Host.Frame();
        Tap(KeyCode.DownArrow);
        Tap(KeyCode.DownArrow);
        Tap(KeyCode.Return);
        Assert.Equal("Store", sfc.Mode);

        // Gran Pradera's store has no pills; negotiation 3 takes 20% off.
        Assert.Equal(4, sfc.Store.StoreBtns.Count);
        TextMeshProUGUI[] prices = sfc.Store.StoreBtns.Skip(1).Select(b => b.transform.GetChild(1).GetComponent<TextMeshProUGUI>()).ToArray();
        Assert.Equal(new[] { " (0.80)", " (0.80)", " (2.40)" }, prices.Select(p => p.text));
        Assert.Equal(new[] { Standard.ins.Colors[5], Standard.ins.Colors[5], Standard.ins.Colors[2] }, prices.Select(p => p.color));

        // Binoculars cost more than the gold; coffee is bought; with the bag full nothing is.
        for (int i = 0; i < 3; i++)
            Tap(KeyCode.DownArrow);
        Tap(KeyCode.Return);
        Assert.Equal(2, sfc.Gold);
        Assert.StartsWith("Not enough gold", sfc.LogTxt.text);
        Tap(KeyCode.UpArrow);
        Tap(KeyCode.Return);
        Assert.Equal(1.2f, sfc.Gold);
        Assert.Equal("Coffee", Globals.Inventory.Last().Name);
        Assert.Equal(1, Globals.Stats[2]);
        Assert.StartsWith("Bought coffee", sfc.LogTxt.text);
        while (Globals.Inventory.Count < Globals.InventorySize)
            sfc.AddInventoryItem(1);
        Tap(KeyCode.UpArrow);
        Tap(KeyCode.Return);
        Assert.Equal(1.2f, sfc.Gold);
        Assert.StartsWith("You can't carry more", sfc.LogTxt.text);

        Tap(KeyCode.UpArrow);
        Tap(KeyCode.Return);
        Assert.False(sfc.Store.gameObject.activeSelf);
        Assert.True(sfc.PlacePopups[1].gameObject.activeSelf);
        Assert.Equal("Place", sfc.Mode);
    }

    [Fact]
    public void BettingOneOnTheWheelSpinsItAndPaysWhatTheSliceUnderThePointerSays()
    {
        var sfc = GameScene.Hunt(0, () => Globals.Bounties[0].Territory = 1, extend: Panels);
        GameScene.GoTo(sfc.Map.Towns[0]);
        sfc.AddGold(2 - sfc.Gold);
        Host.Frame();
        for (int i = 0; i < 3; i++)
            Tap(KeyCode.DownArrow);
        Tap(KeyCode.Return);
        TheWheel wheel = sfc.TheWheel;
        Assert.Equal("Wheel", sfc.Mode);
        Assert.Equal(new[] { 1, 2, 2, 2, 3, 4 }, wheel.Slices.Select(s => s.id).OrderBy(i => i));
        Assert.Equal("All in (2.00)", wheel.AllInBtnTxt.text);

        float hour = sfc.Hour;
        Tap(KeyCode.Return);
        Assert.Equal(1, sfc.Gold);
        Assert.Equal(hour + 0.5f, sfc.Hour, 3);
        Assert.InRange(wheel.WheelRB.angularVelocity, 100, 170);
        Assert.False(wheel.Btns.activeSelf);
        for (int i = 0; i < 3000 && !wheel.Result.activeSelf; i++)
            Host.Frame();
        Assert.True(wheel.Result.activeSelf);
        int id = Physics2D.Raycast(wheel.RayPos.position, Vector2.zero, 100, 1 << SliceLayer).collider.GetComponent<WheelSlice>().id;
        Assert.Equal(1 + id, sfc.Gold);
        Assert.Equal("Gold: " + sfc.Gold.ToString("0.00"), wheel.GoldTxt.text);

        // The result shows for two seconds, then the wheel's Back returns to the town.
        Host.Run(2);
        Assert.False(wheel.gameObject.activeSelf);
        Assert.Equal("Place", sfc.Mode);
    }

    [Fact]
    public void EachSliceLosesReturnsOrMultipliesTheBetAndTheStatsKeepTheNetWinsAndLosses()
    {
        var sfc = GameScene.Hunt(0, () => Globals.Bounties[0].Territory = 1, extend: Panels);
        TheWheel wheel = sfc.TheWheel;
        sfc.AddGold(10 - sfc.Gold);
        var wedges = wheel.WheelRB.transform.Cast<Transform>().ToList();
        foreach (var (id, gold) in new[] { (0, 9f), (1, 9f), (2, 10f), (3, 12f), (4, 48f) })
        {
            sfc.OpenTheWheel();
            Host.Frame();
            if (id < 4)
                wheel.BetOne();
            else
                wheel.BetAll();
            Host.Frame();
            // The wheel stops at once with a wedge of that id under the pointer.
            wheel.WheelRB.angularVelocity = 0;
            int k = wedges.FindIndex(w => w.GetComponent<WheelSlice>().id == id);
            wheel.WheelRB.transform.localRotation = Quaternion.Euler(0, 0, 30 * k);
            Host.Run(0.5f);
            Assert.Equal(gold, sfc.Gold);
        }
        Assert.Equal(100 + 200 + 3 * 1200, Globals.Stats[5]);
        Assert.Equal(-100, Globals.Stats[6]);
    }

    static Occurace Shown(OccuranceCode occ) => occ.Occuraces.Single(o => GlobFunc.Loc("Occurance/" + o.Name) == occ.PP.PPName.text);

    [Fact]
    public void RidingOnSomethingHappensAndItsNoButtonRidesOn()
    {
        var sfc = GameScene.Hunt(quiet: false, extend: Panels);
        Vector3 p = sfc.PlayerOnMap.position;
        GameScene.Click(new Vector2(-p.x, p.y) * 0.9f);
        GameScene.RideOn(40);
        Assert.Equal("Occurance", sfc.Mode);
        OccuranceCode occ = sfc.Occurances;
        Assert.True(occ.gameObject.activeInHierarchy);
        Occurace shown = Shown(occ);
        Assert.Equal(1, shown.Chapter);
        Assert.Equal(GlobFunc.Loc("Occurance/" + shown.Desc), occ.PP.PPDesc.text);
        Assert.Equal(GlobFunc.Loc("Occurance/" + shown.BtnYes), occ.BtnYes.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text);
        Assert.Equal(shown.BtnNo != "", occ.BtnNo.activeSelf);
        occ.No();
        Assert.False(occ.gameObject.activeSelf);
        Assert.Equal("Map", sfc.Mode);
    }

    [Fact]
    public void YesGivesTheEventsEnergyGoldInfoItemsAndMoralityAndChainsLeadToTheirNextChapter()
    {
        var sfc = GameScene.Hunt(extend: Panels);
        OccuranceCode occ = sfc.Occurances;
        void Happen(int n)
        {
            sfc.SetMode("Occurance");
            occ.gameObject.SetActive(true);
            occ.ThisHappens(n);
        }
        sfc.SetMode("Occurance");
        occ.gameObject.SetActive(true);
        occ.SomethingHappens();
        occ.No();

        sfc.Player.Energy = 50;
        Happen(0);
        occ.Yes();
        Assert.Equal(65, sfc.Player.Energy);
        Assert.Equal("Map", sfc.Mode);
        float gold = sfc.Gold, info = sfc.Info;
        occ.Occuraces[1].Min = 13; occ.Occuraces[1].Max = 14;
        Happen(1);
        occ.Yes();
        Assert.Equal(1.3f, sfc.Gold - gold, 4);
        Assert.Equal("You found 1.3 gold", GameObject.Find("PromptTxt").GetComponent<TextMeshProUGUI>().text);
        Happen(2);
        occ.Yes();
        Assert.InRange(sfc.Info - info, 3, 7);
        Happen(3);
        occ.Yes();
        Assert.Equal("Coffee", Globals.Inventory.Last().Name);
        Assert.False(occ.gameObject.activeSelf);

        // A chain: searching the camp costs morality, takes a while, then tells what was found.
        Happen(7);
        occ.Yes();
        Assert.Equal(-0.25f, Globals.Morality);
        for (int i = 0; i < 600 && occ.PP.PPName.text == "Camp"; i++)
            Host.Frame();
        Assert.Contains(occ.PP.PPName.text, new[] { "Stew", "Camp Owner" });
        occ.No();

        // Helping the fella in the tree; carried wounded into town, the sheriff pays for him.
        Happen(15);
        occ.Yes();
        for (int i = 0; i < 600 && occ.PP.PPName.text == "Tree Fella"; i++)
            Host.Frame();
        Assert.Contains(occ.PP.PPName.text, new[] { "Hurt Fella", "Reward", "Gone" });
        occ.No();
        Happen(16);
        occ.Yes();
        Assert.Equal("Wounded Fella", Globals.Inventory.Last().Name);
        gold = sfc.Gold;
        int met = Globals.Stats[10];
        GameScene.GoTo(sfc.Map.Towns[0]);
        Assert.Equal("Police", occ.PP.PPName.text);
        occ.Yes();
        Assert.Equal(gold + 2, sfc.Gold);
        Assert.DoesNotContain(Globals.Inventory, i => i.Name == "Wounded Fella");
        Assert.Equal(0.95f, Globals.Morality, 4);
        Assert.Equal(met + 1, Globals.Stats[10]);

        // A bitten cactus sends the horse stumbling; the camp's owner starts a brawl.
        Happen(12);
        occ.Yes();
        Assert.Equal("Cactus", sfc.Mode);
        sfc.StopWaiting();
        Happen(9);
        occ.Yes();
        Assert.Equal("Brawl", sfc.Mode);
    }

    [Fact]
    public void SomethingHappensPicksEachFirstChapterOnceNoPickupIntoAFullBagAndTheVigilantesOnlyForTheWicked()
    {
        var sfc = GameScene.Hunt(extend: Panels);
        OccuranceCode occ = sfc.Occurances;
        while (Globals.Inventory.Count < Globals.InventorySize)
            sfc.AddInventoryItem(1);
        Globals.Morality = -6;
        var picked = new List<string>();
        for (int i = 0; i < 12; i++)
        {
            occ.SomethingHappens();
            picked.Add(Shown(occ).Name);
        }
        var expected = occ.Occuraces.Where(o => o.Chapter == 1 && !o.ItemPickup).Select(o => o.Name);
        Assert.Equal(expected.OrderBy(n => n), picked.OrderBy(n => n));
        Assert.Contains("Vigilantes", picked);

        // With every one of them done, they can all happen again.
        occ.SomethingHappens();
        Assert.Contains(Shown(occ).Name, expected);
    }
}
