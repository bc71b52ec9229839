using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameTests : TestScene
{
    static void Near(Vector2 expected, Vector3 actual, float within = 0.1f) =>
        Assert.True(Vector2.Distance(expected, actual) < within, expected + " != " + actual);

    [Fact]
    public void StartingAHuntSetsUpTheTerritoryMapAndFogAndRunsTheOpeningInfo()
    {
        var sfc = GameScene.Hunt(0, () => Globals.Bounties[0].Territory = 1, opening: true);
        MapGen map = sfc.Map;
        TerritoryInfo red = Standard.ins.Territories[1];
        Assert.Equal((9f, 7f), (map.tHalfWidth, map.tHalfHeight));
        Assert.Equal(new Vector2(18, 14), map.MapSR.GetComponent<BoxCollider2D>().size);
        Assert.Equal(red.FogTexScale, sfc.FOW.transform.localScale.x);
        Assert.True(sfc.RainPs.isPlaying);
        Assert.Equal(sfc.PlacePopups[1].BtnsParent, sfc.WheelBtn.transform.parent);
        Assert.EndsWith("RED CANYON", sfc.DateTxt.text);
        Assert.Equal(100, Globals.DayHistory[Globals.DayNum]);
        Assert.Equal(1, Globals.Bounties[0].Status);

        // One town with roads from it to the map's edges; farms, debris and vantages per quarter, all inside.
        Assert.Single(map.Towns);
        Assert.Equal(red.FarmsMax, GameObject.Find("Farms").transform.childCount);
        Assert.Equal(4 * red.Debris, map.Debris.Count);
        Assert.Equal(4 * red.Vantages, map.Vantages.Count);
        foreach (string parent in new[] { "Towns", "Farms", "Debris", "Vantage", "TerrainBits" })
            foreach (Transform t in GameObject.Find(parent).transform)
                Assert.True(Mathf.Abs(t.position.x) < map.tHalfWidth && Mathf.Abs(t.position.y) < map.tHalfHeight, t.name + t.position);
        Assert.NotEmpty(GameObject.Find("TerrainBits").transform.Cast<Transform>());
        var roads = map.RoadLR.Where(r => r.gameObject.activeSelf).ToList();
        Assert.NotEmpty(roads);
        foreach (LineRenderer road in roads)
        {
            Near(map.Towns[0].transform.position, road.GetPosition(0));
            Vector3 end = road.GetPosition(1);
            Assert.True(Mathf.Abs(Mathf.Abs(end.x) - 8.98f) < 1e-3f || Mathf.Abs(Mathf.Abs(end.y) - 6.98f) < 1e-3f, end.ToString());
            Near(end, road.GetComponent<EdgeCollider2D>().points[1]);
        }

        // Player and bounty at opposite corners; the fog is fresh but for a hole around the player.
        Vector3 corner = sfc.PlayerOnMap.position;
        Assert.Equal((8f, 6f), (Mathf.Abs(corner.x), Mathf.Abs(corner.y)));
        Near(-corner, sfc.BountyOnMap.position, 1e-4f);
        Assert.Equal(1, sfc.FOW.CheckPixel(corner).a);
        Assert.Equal(0, sfc.FOW.CheckPixel(corner * 0.8f).a);
        Assert.Equal(0, sfc.FOW.CheckPixel(sfc.BountyOnMap.position).a);

        // The opening: the first info screen, the scout's, the territory's welcome, then the intro to the map.
        Assert.Equal("StartInfo2", sfc.Mode);
        Assert.True(sfc.InfoScreens.GetChild(1).gameObject.activeSelf);
        Steamworks.SteamUserStats.GetAchievement("ach_Start", out bool achieved);
        Assert.True(achieved);
        sfc.InfoClose();
        Assert.True(sfc.InfoScreens.GetChild(7).gameObject.activeSelf);
        sfc.InfoClose();
        Host.Frame();
        Assert.Equal("Welcome to Red Canyon", sfc.WelcomeScreen.GetComponent<WelcomeScreen>().Header.text);
        Assert.Equal(1, Globals.Tut[21]);
        sfc.WelcomeClose();
        Host.Run(4.1f);
        Assert.Equal("Map", sfc.Mode);
        Near(corner, GameObject.Find("MapCamPivot").transform.position, 0.01f);

        // The scout's perk on a territory without towns or farms still clears the fog at the vantages.
        sfc = GameScene.Hunt(0, () => { Globals.Perks.Add(10); Globals.Bounties[0].Territory = 0; }, seed: 6, extend: _ =>
        {
            TerritoryInfo empty = GameObject.Find("StandardStuff").GetComponent<Standard>().Territories[0];
            (empty.Towns, empty.FarmsMax) = (0, 0);
        });
        Assert.Empty(sfc.Map.Towns);
        Assert.Equal(0, GameObject.Find("Farms").transform.childCount);
        Assert.Contains(sfc.Map.Vantages, v => sfc.FOW.CheckPixel(v.transform.position).a == 1);
        Assert.Equal("Map", sfc.Mode);
    }

    /// <summary>Speed per world second on each terrain, at Speed 2 (x1.2): road 0.9, rough 0.3, other 0.45.</summary>
    static readonly Dictionary<string, float> Speed = new Dictionary<string, float> { { "Road", 1.08f }, { "Rough", 0.36f }, { "Map", 0.54f } };

    /// <summary>Rides on, checking every frame away from the trip's end that the ride goes at the terrain's speed.</summary>
    static void RideAtTerrainSpeed(SFCode sfc)
    {
        while (sfc.Player.Traveling)
        {
            string terrain = sfc.PlayerUnit.TerrainHit.collider.tag;
            float before = sfc.TravelTime, left = sfc.Distance - before;
            Host.Frame(0.05f);
            if (sfc.Player.Traveling && left > 0.3f && sfc.TravelTime > before)
                Assert.Equal(Speed[terrain] * 0.05f, sfc.TravelTime - before, 4);
        }
    }

    [Fact]
    public void GoOnAPointRidesThereAtTheTerrainsSpeedAndAlongRoadsAsTimeEnergyAndFogGoAndStopHalts()
    {
        var sfc = GameScene.Hunt(0, () => Globals.PlayerSpeed = 2);
        Vector2 start = sfc.PlayerOnMap.position, point = start - start.normalized * 2, half = (start + point) / 2;
        Assert.Equal(0, sfc.FOW.CheckPixel(half).a);
        GameScene.Click(point);
        Assert.True(sfc.Player.Traveling);
        Near(point, sfc.WayPoints[1], 1e-4f);
        RideAtTerrainSpeed(sfc);
        Near(point, sfc.PlayerOnMap.position);
        Assert.Equal(1, sfc.FOW.CheckPixel(half).a);
        float ridden = (sfc.Hour - 12) * 10;
        Assert.InRange(ridden, 2 / 0.54f - 0.2f, 2 / 0.36f + 0.2f);
        Assert.Equal(100 - ridden, sfc.Player.Energy, 2);

        // The rough ground is a terrain bit's drawn shape: at its middle, away from the bit's own position, the ride is rough.
        Transform bit = GameObject.Find("TerrainBits").transform.GetChild(0);
        var spline = bit.GetComponent<UnityEngine.U2D.SpriteShapeController>().spline;
        Vector2 middle = Vector2.zero;
        for (int i = 0; i < spline.GetPointCount(); i++)
            middle += (Vector2)bit.TransformPoint(spline.GetPosition(i)) / spline.GetPointCount();
        Assert.True(Vector2.Distance(middle, bit.position) > 1);
        sfc.PlayerOnMap.position = middle - new Vector2(0.5f, 0);
        Host.Run(0.15f);
        GameScene.Click(middle + new Vector2(0.5f, 0));
        float rode = sfc.TravelTime;
        Host.Frame(0.05f);
        Assert.Equal("Rough", sfc.PlayerUnit.TerrainHit.collider.tag);
        Assert.Equal(Speed["Rough"] * 0.05f, sfc.TravelTime - rode, 4);
        GameScene.RideOn();

        // Go on a road: the ride reaches it, then follows the road, here toward the town (the arrow points there).
        LineRenderer road = sfc.Map.RoadLR.First(r => r.gameObject.activeSelf);
        Vector2 town = road.GetPosition(0), end = road.GetPosition(1);
        sfc.PlayerOnMap.position = Vector2.Lerp(town, end, 0.5f);
        Host.Run(0.15f);
        GameScene.Click(sfc.PlayerOnMap.position + (Vector3)(town - end).normalized * 0.5f);
        RideAtTerrainSpeed(sfc);
        Assert.True(sfc.PlacePopups[1].gameObject.activeSelf);
        Near(town, sfc.PlayerOnMap.position);
        sfc.ExitPlace();

        // Riding past midnight starts the next day.
        sfc.PassTime((24 - sfc.Hour) * 10 - 0.5f);
        GameScene.Click(town + (start - town).normalized);
        GameScene.RideOn();
        Assert.Equal(2, sfc.Days);
        Assert.Equal(2, Globals.DayNum);
        Assert.Equal(100, Globals.DayHistory[2]);
        Assert.Equal("Day 2 / 5", GameObject.Find("DayTxt").GetComponent<TMPro.TextMeshProUGUI>().text);

        // Stop (the right mouse button) halts a ride where it is.
        GameScene.Click(start);
        Host.Run(1);
        Tap(KeyCode.Mouse1);
        Vector3 stopped = sfc.PlayerOnMap.position;
        Host.Run(1);
        Assert.False(sfc.Player.Traveling);
        Assert.Empty(sfc.WayPoints);
        Assert.Equal(stopped, sfc.PlayerOnMap.position);

        // With no path drawn, Space has nowhere to ride.
        Tap(KeyCode.Space);
        Assert.False(sfc.Player.Traveling);
    }

    [Fact]
    public void ArrivingAtTownFarmVantageAndDigSitesAndCampingDoWhatEachPlaceOffers()
    {
        var sfc = GameScene.Hunt(0);
        MapGen map = sfc.Map;

        // Town: the town's menu; asking there, nobody has seen the bounty.
        GameScene.GoTo(map.Towns[0]);
        Assert.Equal("Place", sfc.Mode);
        Assert.True(sfc.PlacePopups[1].gameObject.activeSelf);
        float info = sfc.Info;
        sfc.AskAboutBounty();
        Assert.InRange(sfc.Info - info, 3, 5);
        Assert.StartsWith("Nobody has seen the bounty", sfc.LogTxt.text);
        sfc.ExitPlace();

        // The bounty waits in its corner, out of sight of the vantage and dig sites visited next.
        sfc.Bounty.SetDest(sfc.BountyOnMap.position);
        GameObject[] far = map.Vantages.Concat(map.Debris).OrderBy(g => -Vector2.Distance(g.transform.position, sfc.BountyOnMap.position)).ToArray();

        // Vantage: surveying for two hours clears the fog out to the widest view.
        GameObject vantage = far.First(g => g.GetComponent<PlaceInfo>().Type == 3);
        Vector3 inward = -vantage.transform.position.normalized;
        float hour = sfc.Hour;
        GameScene.GoTo(vantage);
        Assert.Equal("Surveying", sfc.Mode);
        for (int i = 0; i < 300 && sfc.Mode != "Map"; i++)
            Host.Frame();
        Assert.InRange(sfc.Hour - hour, 2, 2.2f);
        Assert.Equal(1, sfc.FOW.CheckPixel(vantage.transform.position + inward * (sfc.MaxViewDist - 0.3f)).a);
        Assert.Equal(0, sfc.FOW.CheckPixel(vantage.transform.position + inward * (sfc.MaxViewDist + 0.5f)).a);
        Assert.True(vantage.GetComponent<PlaceInfo>().Used);
        Assert.False(vantage.GetComponent<CircleCollider2D>().enabled);

        // Dig sites: digging finds debris gold, or the item hidden there.
        var sites = far.Where(g => g.GetComponent<PlaceInfo>().Type == 2).Take(2).ToArray();
        sites[0].GetComponent<PlaceInfo>().ObjectToFind = null;
        sites[1].GetComponent<PlaceInfo>().ObjectToFind = Standard.ins.Items[9];
        foreach (GameObject site in sites)
        {
            Item hidden = site.GetComponent<PlaceInfo>().ObjectToFind;
            float gold = sfc.Gold;
            // At the first site the pointer stays on it: on arrival SFCode.Update throws, Unity logs it and the dig goes on.
            GameScene.GoTo(site, stays: hidden == null);
            for (int i = 0; i < 300 && sfc.Mode != "Map"; i++)
                Host.Frame();
            if (hidden == null)
            {
                Assert.NotEmpty(Debug.Logged);
                Assert.All(Debug.Logged, e => Assert.IsType<System.NullReferenceException>(e));
                Debug.Logged.Clear();
            }
            Assert.True(site.GetComponent<PlaceInfo>().Used);
            Assert.Equal(site.GetComponent<PlaceInfo>().UsedSprite, site.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite);
            if (hidden == null)
                Assert.True(sfc.Gold > gold);
            else
                Assert.Equal(hidden, Globals.Inventory.Last());
        }

        // Farm: the farmer saw the bounty pass and points where it went.
        var farm = GameObject.Find("Farms").transform.GetChild(0).gameObject;
        Vector3 seen = farm.transform.position + new Vector3(0, 0.5f, 0), went = seen - new Vector3(seen.x > 0 ? 4 : -4, 0, 0);
        sfc.BountyOnMap.position = seen;
        sfc.Bounty.SetDest(seen);
        Host.Frame();
        sfc.BountyOnMap.position = went;
        sfc.Bounty.SetDest(went);
        info = sfc.Info;
        GameScene.GoTo(farm);
        Assert.StartsWith("The bounty just passed by, heading " + (seen.x > 0 ? "west" : "east"), sfc.LogTxt.text);
        var farmer = farm.GetComponent<FarmGuy>();
        Assert.Equal(farmer.sprites[seen.x > 0 ? 7 : 3], farmer.SR.sprite);
        Assert.True(sfc.Info > info);
        Assert.True(farm.GetComponent<PlaceInfo>().Used);
        Assert.Equal("Map", sfc.Mode);

        // Camp: sleeping four hours gives 15 energy, eating the food 20; giving up ends the hunt.
        Tap(KeyCode.C);
        Assert.Equal("Menu", sfc.Mode);
        Assert.True(sfc.PlacePopups[4].gameObject.activeSelf);
        Assert.Equal("(+15 Energy / -4 h)", sfc.PlacePopups[4].GetComponent<CampScreen>().CampSleepBtnTxt.text);
        sfc.Player.Energy = 50;
        hour = sfc.Hour;
        sfc.CampSleep();
        for (int i = 0; i < 300 && sfc.Mode == "Sleep"; i++)
            Host.Frame();
        Assert.Equal("Menu", sfc.Mode);
        Assert.InRange(sfc.Player.Energy, 64.5f, 65);
        Assert.InRange(sfc.Hour - hour, 4, 4.1f);
        int food = Globals.Inventory.Count(i => i.Name == "Food");
        sfc.Eat();
        Assert.InRange(sfc.Player.Energy, 84.5f, 85);
        Assert.Equal(food - 1, Globals.Inventory.Count(i => i.Name == "Food"));
        sfc.GiveUp();
        Assert.Equal(State.GiveUp, Globals.CurrentState);
        Assert.Equal(1, Globals.Stats[13]);
        Host.Run(2);
        Assert.Equal("EndLevel", SceneManager.GetActiveScene().name);
    }
}
