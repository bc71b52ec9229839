/*
 * Builds a randomized map for the active bounty's territory. It sizes the map sprite and
 * colliders, scatters towns near the center, runs one to four roads from the first town to the map
 * edges, then fills four quadrants with farms, debris and vantage points. Farms, debris, vantages
 * and terrain bits get their spots from GetGoodRandPos, which rerolls until a spot is clear of
 * roads and of earlier positions in ObjLocs, so the order of placement matters. The treasure is
 * offset from the first town in one of four directions, and AddSpecialLoot assigns finds to random
 * debris while recording them in SpecialLootAdded, which later decides whether the treasure keeps
 * its hinted spot. The lists are appended to and never cleared, so each call adds to what earlier
 * calls left.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

/// <summary>
/// The inspector arrays must be filled before GenerateMap runs, because the code indexes four
/// roads, four map areas, PlacePrefab slots 1, 2, 3 and 6, and ItemOnGroundPrefab slot 1 directly.
/// </summary>
public class MapGen : MonoBehaviour
{
    public SFCode SFC;
    public FogOfWar FOW;
    /// <summary>
    /// Holds the result of the point raycast and is only read inside GetGoodRandPos.
    /// </summary>
    RaycastHit2D UtilityHit;
    /// <summary>
    /// Set at the start of GenerateMap from the active bounty and read by every later step.
    /// </summary>
    TerritoryInfo Territory;
    /// <summary>
    /// Half the territory size in world units, at 0.01 per size unit; for example, SizeWidth 1000
    /// gives 5.
    /// </summary>
    public float tHalfWidth;
    public float tHalfHeight;
    public SpriteRenderer MapSR;
    SpriteRenderer EdgeSR;
    /// <summary>
    /// The half-size times 100, less a 50 margin; with tHalfWidth 5 this is 450, and the area loops
    /// scale it back down by 0.01, or by 0.008 for farms.
    /// </summary>
    public float BufferWidth;
    public float BufferHeight;

    public LineRenderer[] RoadLR;

    /// <summary>
    /// Four quadrant rectangles that meet at the origin: index 0 is bottom-left, 1 bottom-right, 2
    /// top-left and 3 top-right.
    /// </summary>
    public Vector2[] MapAreaMin;
    public Vector2[] MapAreaMax;

    public GameObject[] PlacePrefab;
    public List<GameObject> Towns = new List<GameObject>();
    List<GameObject> Farms = new List<GameObject>();
    public List<GameObject> Debris = new List<GameObject>();
    public List<GameObject> Vantages = new List<GameObject>();

    Transform TownsParent;
    Transform FarmsParent;
    Transform DebrisParent;
    Transform VantageParent;

    public GameObject[] ItemOnGroundPrefab;
    public Transform ItemsOnGroundParent;
    public List<GameObject> ItemsOnGround = new List<GameObject>();
    GameObject Treasure;

    Vector3 randPos;
    int OkPos = 0;

    /// <summary>
    /// Every item AddSpecialLoot has handed out, repeats included; it keeps the treasure map and
    /// the letter to one each and decides where the treasure ends up.
    /// </summary>
    List<Item> SpecialLootAdded = new List<Item>();

    public GameObject[] LandscapeObjects;

    [TextArea]public string[] Letters;
    [TextArea]public string[] TreasureMapHint;

    /// <summary>
    /// Positions already taken, starting with the towns and then each GetGoodRandPos result; a new
    /// spot must be at least 1.5 units from all of them.
    /// </summary>
    List<Vector2> ObjLocs = new List<Vector2>();

    Transform TerrainBitsParent;
    public GameObject TerrainBitsPrefab;

    private void Start()
    {
    }

    /// <summary>
    /// The step order matters: roads must already be active before GetGoodRandPos tests for them,
    /// and debris must exist before loot, hints and maps are assigned to it.
    /// </summary>
    public void GenerateMap()
    {
        Territory = Standard.ins.Territories[Globals.Bounties[Globals.ActiveBounty].Territory];
        TerrainBitsParent = GameObject.Find("TerrainBits").transform;


        tHalfWidth = (Territory.SizeWidth / 2) * 0.01f;
        tHalfHeight = (Territory.SizeHeight / 2) * 0.01f;
        MapSR.sprite = Territory.Img;
        MapSR.GetComponent<BoxCollider2D>().size = new Vector2(Territory.SizeWidth * 0.01f, Territory.SizeHeight * 0.01f);
        EdgeSR = GameObject.Find("Edge").GetComponent<SpriteRenderer>();
        EdgeSR.size = new Vector2(Territory.SizeWidth * 0.01f, Territory.SizeHeight * 0.01f);


        TownsParent = GameObject.Find("Towns").transform;
        FarmsParent = GameObject.Find("Farms").transform;

        DebrisParent = GameObject.Find("Debris").transform;
        VantageParent = GameObject.Find("Vantage").transform;

        ItemsOnGroundParent = GameObject.Find("ItemsOnGround").transform;


        BufferWidth = (tHalfWidth * 100) - 50;
        BufferHeight = (tHalfHeight * 100) - 50;

        MapAreaMin[0] = new Vector2(-BufferWidth, -BufferHeight);
        MapAreaMin[1] = new Vector2(0, -BufferHeight);
        MapAreaMin[2] = new Vector2(-BufferWidth, 0);
        MapAreaMin[3] = new Vector2(0, 0);

        MapAreaMax[0] = new Vector2(0, 0);
        MapAreaMax[1] = new Vector2(BufferWidth, 0);
        MapAreaMax[2] = new Vector2(0, BufferHeight);
        MapAreaMax[3] = new Vector2(BufferWidth, BufferHeight);

        //Towns
        for (int i = 0; i < Territory.Towns; i++)
        {
            // Towns land within the central 30% of each half-extent; for example, tHalfWidth 5
            // allows x from -1.5 to 1.5. They skip the spacing check, so two towns may sit close
            // together.
            randPos = new Vector3(Random.Range(-tHalfWidth, tHalfWidth) * 0.3f, Random.Range(-tHalfHeight, tHalfHeight) * 0.3f, 0);
            GameObject PlaceInstance = Instantiate(PlacePrefab[1], TownsParent);
            PlaceInstance.transform.localPosition = randPos;
            Towns.Add(PlaceInstance);
            //Keep track of town to not put objects on it or too close
            ObjLocs.Add(randPos);
        }

        if (Towns.Count > 0)
        {
            //Roads
            for (int i = 0; i < RoadLR.Length; i++)
            {
                // Every road starts at the first town's world position; the end point is set
                // below.
                RoadLR[i].SetPosition(0, Towns[0].transform.position);
            }

            // End points are pulled 0.02 in from the edge, and the coordinate along the edge is
            // scaled by 0.9 to keep it off the corners.
            float RMX = tHalfWidth - 0.02f;
            float RMY = tHalfHeight - 0.02f;
            float RMF = 0.9f;

            // Road 0 ends on the bottom edge, road 1 on the top, road 2 on the left and road 3 on
            // the right.
            RoadLR[0].SetPosition(1, new Vector3(Random.Range(-tHalfWidth, tHalfWidth) * RMF, -RMY, 0));
            RoadLR[1].SetPosition(1, new Vector3(Random.Range(-tHalfWidth, tHalfWidth) * RMF, RMY, 0));
            RoadLR[2].SetPosition(1, new Vector3(-RMX, Random.Range(-tHalfHeight, tHalfHeight) * RMF, 0));
            RoadLR[3].SetPosition(1, new Vector3(RMX, Random.Range(-tHalfHeight, tHalfHeight) * RMF, 0));

            for (int i = 0; i < RoadLR.Length; i++)
            {
                // The collider gets the same two points as the line, so the raycast in
                // GetGoodRandPos can detect the road.
                Vector2[] RoadColPoints = new Vector2[2];
                RoadColPoints[0] = RoadLR[i].GetPosition(0);
                RoadColPoints[1] = RoadLR[i].GetPosition(1);
                RoadLR[i].gameObject.GetComponent<EdgeCollider2D>().points = RoadColPoints;

                RoadLR[i].gameObject.SetActive(false);
            }

            // The integer Random.Range excludes its max, hence the +1. Clamping to 1–4 gives at
            // least one road and never more than the four that exist, which lets the loop below
            // finish.
            int RAmount = Mathf.Clamp(Random.Range(Territory.RoadMin, Territory.RoadMax + 1), 1, 4);
            List<GameObject> RandomNewRoads = new List<GameObject>();

            while (RandomNewRoads.Count < RAmount)
            {
                GameObject NewRoad = RoadLR[Random.Range(0, 4)].gameObject;
                if (!RandomNewRoads.Contains(NewRoad))
                {
                    RandomNewRoads.Add(NewRoad);
                    NewRoad.SetActive(true);
                }

            }
        }
        else
        {
            // Without towns there is no start point, so the parent holding the roads is switched
            // off.
            RoadLR[0].transform.parent.gameObject.SetActive(false);
        }


        //Other Places
        for (int MapArea = 0; MapArea < MapAreaMin.Length; MapArea++)
        {
            //Farms
            for (int i = 0; i < Territory.Farms; i++)
            {
                // Farms use 0.008 instead of 0.01, which keeps them to 80% of each quadrant; with
                // BufferWidth 450, farm x stays within 3.6 of the center, against 4.5 for debris.
                // Counts are per quadrant, so Territory.Farms 2 yields 8 farms before trimming.
                randPos = GetGoodRandPos(MapAreaMin[MapArea].x * 0.008f, MapAreaMax[MapArea].x * 0.008f, MapAreaMin[MapArea].y * 0.008f, MapAreaMax[MapArea].y * 0.008f);

                GameObject PlaceInstance = Instantiate(PlacePrefab[6], FarmsParent);
                PlaceInstance.transform.localPosition = randPos;
                Farms.Add(PlaceInstance);
            }
            //Debris
            for (int i = 0; i < Territory.Debris; i++)
            {
                randPos = GetGoodRandPos(MapAreaMin[MapArea].x * 0.01f, MapAreaMax[MapArea].x * 0.01f, MapAreaMin[MapArea].y * 0.01f, MapAreaMax[MapArea].y * 0.01f);

                GameObject PlaceInstance = Instantiate(PlacePrefab[2], DebrisParent);
                PlaceInstance.transform.localPosition = randPos;
                Debris.Add(PlaceInstance);
            }
            //Vantage
            for (int i = 0; i < Territory.Vantages; i++)
            {
                randPos = GetGoodRandPos(MapAreaMin[MapArea].x * 0.01f, MapAreaMax[MapArea].x * 0.01f, MapAreaMin[MapArea].y * 0.01f, MapAreaMax[MapArea].y * 0.01f);

                GameObject PlaceInstance = Instantiate(PlacePrefab[3], VantageParent);
                PlaceInstance.transform.localPosition = randPos;
                Vantages.Add(PlaceInstance);
            }
        }

        // For example, 8 farms with FarmsMax 5 loses 3 at random. Each one is also removed from
        // the list, so later steps see only the survivors.
        while (Farms.Count > Territory.FarmsMax)
        {
            int R = Random.Range(0, Farms.Count);
            Destroy(Farms[R]);
            Farms.RemoveAt(R);
        }

        // A farm carries the trait clue only while the bounty has a non-empty trait that has not
        // been found yet.
        if (Globals.Bounties[Globals.ActiveBounty].Trait != "" && Globals.Bounties[Globals.ActiveBounty].Trait != null && !Globals.Bounties[Globals.ActiveBounty].InfoFound.Contains("Trait") && Farms.Count > 0)
        {
            Farms[Random.Range(0, Farms.Count)].GetComponent<LookForBounty>().SpecialInfo = true;
        }

        if (Globals.Perks.Contains(10))//Scout
        {
            if (Farms.Count > 0)
            {
                // The picks are independent, so both holes may open on the same farm or the same
                // vantage.
                FOW.MakeHole(Farms[Random.Range(0, Farms.Count)].transform.position, 0.5f);
                FOW.MakeHole(Farms[Random.Range(0, Farms.Count)].transform.position, 0.5f);
            }
            if (Vantages.Count > 0)
            {
                FOW.MakeHole(Vantages[Random.Range(0, Vantages.Count)].transform.position, 0.5f);
                FOW.MakeHole(Vantages[Random.Range(0, Vantages.Count)].transform.position, 0.5f);
            }

            if (Random.Range(0, 100) < 20 && Towns.Count > 0)
            {
                FOW.MakeHole(Towns[0].transform.position, 0.5f);
            }
        }



        //Treasure
        if (Towns.Count > 0)
        {
            // The integer roll of 5–44 is scaled to 0.5–4.4 and rounded to 0–4. Values 1, 2 and 3
            // mean north, east and south, and any other value falls to the west branch.
            int TreasureDirection = Mathf.RoundToInt(Random.Range(5, 45) * 0.1f);
            int TreasureRange = 3;
            Vector3 TreasurePWor = new Vector3(0, -3, 0);

            if (TreasureDirection == 1)
            {
                // The distance to the edge in this direction, times 10 and less 10, caps a roll
                // that starts at 25. For example, tHalfHeight 5 with a town at y 1 gives 25–30,
                // which scales to 2.5–3.0, rounds to 2 or 3 units and is then clamped to 0–15.
                TreasureRange = Mathf.Clamp(Mathf.RoundToInt((Random.Range(25, Mathf.Abs(tHalfHeight - Towns[0].transform.position.y) * 10 - 10)) * 0.1f), 0, 15);
                TreasurePWor = new Vector3(0, TreasureRange, 0);
                // Set just before the LocString call for the map description; the same value gives
                // the offset above.
                Standard.ins.LocParam.Num = TreasureRange;
                Standard.ins.Items[10].Desc = GlobFunc.LocString("Items/Treasure Map North");


            }
            else if (TreasureDirection == 2)
            {
                TreasureRange = Mathf.Clamp(Mathf.RoundToInt((Random.Range(25, Mathf.Abs(tHalfWidth - Towns[0].transform.position.x) * 10 - 10)) * 0.1f), 0, 15);
                TreasurePWor = new Vector3(TreasureRange, 0, 0);
                Standard.ins.LocParam.Num = TreasureRange;
                Standard.ins.Items[10].Desc = GlobFunc.LocString("Items/Treasure Map East");

            }
            else if (TreasureDirection == 3)
            {
                TreasureRange = Mathf.Clamp(Mathf.RoundToInt((Random.Range(25, Mathf.Abs(-tHalfHeight - Towns[0].transform.position.y) * 10 - 10)) * 0.1f), 0, 15);
                TreasurePWor = new Vector3(0, -TreasureRange, 0);
                Standard.ins.LocParam.Num = TreasureRange;
                Standard.ins.Items[10].Desc = GlobFunc.LocString("Items/Treasure Map South");

            }
            else
            {
                TreasureRange = Mathf.Clamp(Mathf.RoundToInt((Random.Range(25, Mathf.Abs(-tHalfWidth - Towns[0].transform.position.x) * 10 - 10)) * 0.1f), 0, 15);
                TreasurePWor = new Vector3(-TreasureRange, 0, 0);
                Standard.ins.LocParam.Num = TreasureRange;
                Standard.ins.Items[10].Desc = GlobFunc.LocString("Items/Treasure Map West");

            }

            // Kept in Treasure so that it can be moved if no treasure map is handed out.
            Treasure = Instantiate(ItemOnGroundPrefab[1], ItemsOnGroundParent);
            Treasure.transform.localPosition = Towns[0].transform.position + TreasurePWor;

            ItemsOnGround.Add(Treasure);
        }


        //Special Loot
        int SLootAmount = Territory.SpecialLoot;
        if (Globals.Perks.Contains(3))//Treasure Hunter
        {
            // For example, DebrisMax 10 adds round(2.2) = 2 extra finds.
            SLootAmount += Mathf.RoundToInt(Territory.DebrisMax * 0.22f);
        }

        for (int i = 0; i < SLootAmount; i++)
        {
            AddSpecialLoot();
        }

        // With no treasure map among the finds, and Ending not 4, the treasure moves to a clear
        // random spot in the central 60%, away from the hinted offset.
        if (!SpecialLootAdded.Contains(Standard.ins.Items[10]) && Globals.Ending != 4)//TreasureMap
        {
            if (Treasure != null)
            {
                Treasure.transform.localPosition = GetGoodRandPos(-tHalfWidth * 0.6f, tHalfWidth * 0.6f, -tHalfHeight * 0.6f, tHalfHeight * 0.6f);
            }
        }
        else if (!SpecialLootAdded.Contains(Standard.ins.Items[11]) && Random.Range(0, 100) < 25)//TreasureMap Hint
        {
            Standard.ins.Items[11].Desc = GlobFunc.Loc("Letters/TreasureHint01");
            // This replaces any find the chosen debris already had.
            Debris[Random.Range(0, Debris.Count)].GetComponent<PlaceInfo>().ObjectToFind = Standard.ins.Items[11];//TreasureMap Hint
        }

        // The chance is 70%, 80% in month 3, and 100% in month 4 or while fewer than two secret
        // maps have been found; that last check overrides month 3.
        if (Globals.DayNum > 10 && Globals.SecretMapFound < 9)
        {
            int AddMap = 70;

            if (Globals.Month == 3)
            {
                AddMap = 80;
            }
            if (Globals.Month == 4 || Globals.SecretMapFound < 2)
            {
                AddMap = 100;
            }

            if (Random.Range(0, 100) < AddMap)
            {
                // This can overwrite a special-loot item or the hint on the same debris.
                Debris[Random.Range(0, Debris.Count)].GetComponent<PlaceInfo>().ObjectToFind = Standard.ins.Items[5];//Local Map
            }
        }


        for (int i = 0; i < RoadLR.Length; i++)
        {
            // Applied to all four road colliders, active or not, after all placement above has
            // finished.
            RoadLR[i].GetComponent<EdgeCollider2D>().edgeRadius = 0.15f;
        }

        if (Territory.TerrainMax > 0)
        {
            int TAmount = Random.Range(Territory.TerrainMin, Territory.TerrainMax + 1);

            for (int i = 0; i < TAmount; i++)
            {
                GameObject TBits = Instantiate(TerrainBitsPrefab, TerrainBitsParent);
                TBits.transform.position = GetGoodRandPos(-tHalfWidth * 0.5f, tHalfWidth * 0.5f, -tHalfHeight * 0.5f, tHalfHeight * 0.5f);
                // Y is snapped to a whole unit after the clear-spot search, so the final spot can
                // be up to 0.5 away from the one that was checked.
                TBits.transform.position = new Vector3(TBits.transform.position.x, Mathf.Round(TBits.transform.position.y), 0);
                TBits.GetComponent<SpriteShapeRenderer>().material = Territory.TerrainMat;
            }
        }
    }

    //Line up positions and try again if too close
    private Vector3 GetGoodRandPos(float Xmin, float Xmax, float Ymin, float Ymax)
    {
        // Returns a random point in the rectangle and records it in ObjLocs. Distance starts at
        // 100, so an empty ObjLocs never blocks a spot. Rerolling has no cap, so a crowded area
        // lengthens the search.
        Vector3 NewPos = Vector3.zero;
        float lDis;
        float Dis = 100;

        NewPos = new Vector3(Random.Range(Xmin, Xmax), Random.Range(Ymin, Ymax), 0);

        // A zero direction turns the raycast into a point test at NewPos, limited to the player
        // unit's layer mask.
        UtilityHit = Physics2D.Raycast(NewPos, Vector2.zero, 100, SFC.PlayerUnit.LM);

        foreach (Vector2 Loc in ObjLocs)
        {
            lDis = Vector2.Distance(NewPos, Loc);
            if (lDis < Dis)
            {
                Dis = lDis;
            }
        }

        while (Dis < 1.5f || UtilityHit.collider.tag == "Road")
        {
            NewPos = new Vector3(Random.Range(Xmin, Xmax), Random.Range(Ymin, Ymax), 0);

            UtilityHit = Physics2D.Raycast(NewPos, Vector2.zero, 100, SFC.PlayerUnit.LM);

            Dis = 100;

            foreach (Vector2 Loc in ObjLocs)
            {
                lDis = Vector2.Distance(NewPos, Loc);
                if (lDis < Dis)
                {
                    Dis = lDis;
                }
            }
        }

        ObjLocs.Add(NewPos);

        return NewPos;
    }

    //Special Loot
    void AddSpecialLoot()
    {
        // The integer Random.Range already gives 0–99, so the rounding changes nothing.
        int SLo = Mathf.RoundToInt(Random.Range(0, 100));
        int R1 = Random.Range(0, Debris.Count);

        // This default covers every value the bands below skip: exactly 20, 50, 70, 80 or 90; 0–19
        // once a treasure map is out; and 91–99 once a letter is out.
        Item LootItem = Standard.ins.Items[1];

        // The bands are 0–19 treasure map, 21–49 gold nugget, 51–69 cactus fruit, 71–79 old toy,
        // 81–89 farm egg and 91–99 letter.
        if (SLo < 20 && !SpecialLootAdded.Contains(Standard.ins.Items[10]))
        {
            LootItem = Standard.ins.Items[10];//Treasure Map
        }

        if (SLo > 20 && SLo < 50)
        {
            LootItem = Standard.ins.Items[1];//Gold Nugget
        }
        if (SLo > 50 && SLo < 70)
        {
            LootItem = Standard.ins.Items[2];//Cactus Fruit
        }
        if (SLo > 70 && SLo < 80)
        {
            LootItem = Standard.ins.Items[3];//Old Toy
        }
        if (SLo > 80 && SLo < 90)
        {
            LootItem = Standard.ins.Items[4];//Farm Egg
        }
        if (SLo > 90 && SLo < 100 && !SpecialLootAdded.Contains(Standard.ins.Items[11]))
        {
            // The integer range picks letters 01 to 09.
            Standard.ins.Items[11].Desc = GlobFunc.Loc("Letters/Letter" + Random.Range(1, 10).ToString("00"));
            LootItem = Standard.ins.Items[11];//Letter
        }
        // R1 can repeat across calls. A later call then replaces the earlier item on that debris,
        // while both items stay in SpecialLootAdded.
        Debris[R1].GetComponent<PlaceInfo>().ObjectToFind = LootItem;

        SpecialLootAdded.Add(LootItem);
    }
}
