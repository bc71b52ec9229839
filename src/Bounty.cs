/*
 * Drives the active bounty on the map. Start loads its profile from Globals, sets the map corners
 * and spawns henchmen, then picks a first destination. Each frame Update sets speed from terrain,
 * traits and perks, decides visibility from the fog and the viz collider, and flees when the
 * player comes within escape distance. Movement is a straight lerp between the two WayPoints,
 * driven by TravelTime against Distance. SetDest resets that leg, and RandomDest, PlaceDest, road
 * following and fleeing all go through it. Henchmen are spawned here, given destinations here and
 * registered in SFC.Opponents.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Bounty : MonoBehaviour
{
    public Unit Unit;
    public SFCode SFC;
    public MapGen Map;
    public FogOfWar FOW;
    BountyInfo BI;
    /// <summary>
    /// Holds the four map corners, set in Start from the buffer size. Within 1.5 units of any
    /// corner the bounty does not flee.
    /// </summary>
    Vector2[] Corners = new Vector2[4];
    public Vector2 Destination;
    /// <summary>
    /// Jitter added to flee targets: DestRnd is lerped from DestRndOld to DestRndNew as
    /// DestRndTimer grows, and a new target is drawn once the timer passes 3.
    /// </summary>
    Vector2 DestRnd;
    Vector2 DestRndNew;
    Vector2 DestRndOld;
    float DestRndTimer;
    bool CornerZone;
    float TravelSpeed = 0.35f;
    float SpeedMod = 1;
    /// <summary>
    /// Holds the distance covered on the current leg, in the same units as Distance. SetDest resets
    /// it to 0.
    /// </summary>
    public float TravelTime;
    /// <summary>
    /// Drains while Agitation is above zero and refills toward BI.StaminaMax otherwise, so it
    /// limits how long and how often the bounty can flee.
    /// </summary>
    float Stamina = 10;
    /// <summary>
    /// Set to 5 on each flee. It blends TravelSpeed from travel speed toward flee speed and decays
    /// over time in Update.
    /// </summary>
    float Agitation;
    int CurrentAnim;
    bool Paniced;
    public float Distance;
    float DistanceLeft;
    public float DistanceToPlayer;
    float EscapeDistanceStandard = 1;
    float EscapeDistanceMod = 1;
    public float EscapeDistance;
    public float ExtraDist;
    /// <summary>
    /// Set to 20 on the first sighting and never lowered in this class, so the spotted stinger and
    /// camera jump happen only once.
    /// </summary>
    float FirstVizTimer;
    /// <summary>
    /// Sets where the question marker is placed while the bounty is unseen. It stays at (2000,
    /// 2000) until the bounty is first seen in clear fog.
    /// </summary>
    Vector2 LastKnownPos = new Vector2(2000, 2000);
    public List<Vector2> WayPoints;
    GameObject PlaceToGo;
    public SpriteRenderer SR;
    public float RoadCheckTimer;
    /// <summary>
    /// Grace period: once the fog no longer shows the bounty, it stays visible for up to 0.25
    /// seconds before being hidden.
    /// </summary>
    public float VizTimer;
    public float MapEdgeWidth;
    public float MapEdgeHeight;
    bool Awoken;
    bool FirstFlee;
    bool FirstExhaust;
    bool AwakeTime;
    public float Will;
    public float WillMin;
    public float WillMax;
    public float Aim;
    public float AimMin;
    public GameObject Traces;
    public GameObject Litter;
    public GameObject Tracks;
    public GameObject HenchmanPrefab;
    public List<GameObject> Henchmen;
    GameObject Question;
    LineRenderer LassoLR;
    // Start is called before the first frame update
    void Start()
    {
        // BI holds the active bounty's profile. Its flee speed is the starting TravelSpeed, and
        // its perception is the base escape distance.
        BI = Globals.Bounties[Globals.ActiveBounty];
        print("Starting Bounty " + Globals.ActiveBounty + ": " + BI.Name);
        SR.sprite = BI.Img;
        TravelSpeed = BI.FleeSpeed;
        EscapeDistanceStandard = BI.Perception;
        LassoLR = GameObject.Find("LassoLR").GetComponent<LineRenderer>();
        LassoLR.gameObject.SetActive(false);
        // Buffer size is divided by 100 to get world units; for example, a BufferWidth of 800 puts
        // the edges at x = -8 and 8.
        MapEdgeWidth = Map.BufferWidth / 100f;
        MapEdgeHeight = Map.BufferHeight / 100f;
        Corners[0] = new Vector2(-MapEdgeWidth, -MapEdgeHeight);
        Corners[1] = new Vector2(MapEdgeWidth, -MapEdgeHeight);
        Corners[2] = new Vector2(-MapEdgeWidth, MapEdgeHeight);
        Corners[3] = new Vector2(MapEdgeWidth, MapEdgeHeight);
        Question = GameObject.Find("Question");
        // A bounty with no travel speed targets its own position. That gives a zero-length leg, so
        // Update never moves it.
        if (BI.TravelSpeed > 0)
        {
            RandomDest();
        }
        else
        {
            Destination = transform.position;
        }
        for (int i = 0; i < BI.Henchmen; i++)
        {
            SpawnHenchman();
        }
        // Perk 2 halves the base before Eagle eyed adds 2: perception 2 with both gives 2 * 0.5 +
        // 2 = 3.
        if (Globals.Perks.Contains(2))
        {
            EscapeDistanceStandard *= 0.5f;
        }
        if(Globals.PlayerPerception >= 4)
        {
            Tracks.SetActive(true);
        }
        // Oblivious zeroes the multiplier, so EscapeDistance is always 0 and only ExtraDist can
        // trigger a flee.
        if (BI.Trait == "Oblivious")
        {
            EscapeDistanceMod = 0;
        }
        if (BI.Trait == "Eagle eyed")
        {
            EscapeDistanceStandard += 2;
        }
        if (BI.Trait == "Litterbug")
        {
            Litter.SetActive(true);
        }
    }

    public void RandomDest()
    {
        // Picks a uniform point inside the map edges. Cityslicker has a 2 in 10 chance of heading
        // to the first town instead.
        Destination = new Vector2(Random.Range(-MapEdgeWidth, MapEdgeWidth), Random.Range(-MapEdgeHeight, MapEdgeHeight));
        if (BI.Trait == "Cityslicker" && Random.Range(0, 10) < 2)
        {
            Destination = SFC.Map.Towns[0].transform.position;
        }
        SetDest(Destination);
        // Each henchman gets its own target within HenchRoamDist of the new destination on each
        // axis, clamped to the map edges.
        if (Henchmen.Count > 0 && BI.HenchRoamDist > 0)
        {
            for (int i = 0; i < Henchmen.Count; i++)
            {
                Vector2 HenchMod = Destination + new Vector2(Random.Range(-BI.HenchRoamDist, BI.HenchRoamDist), Random.Range(-BI.HenchRoamDist, BI.HenchRoamDist));
                HenchMod = new Vector2(Mathf.Clamp(HenchMod.x, -MapEdgeWidth,MapEdgeWidth), Mathf.Clamp(HenchMod.y, -MapEdgeHeight, MapEdgeHeight));
                Henchmen[i].GetComponent<Henchman>().SetDest(HenchMod);
            }
        }
    }

    /// <summary>
    /// SetDest clears PlaceToGo, so PlaceToGo must be assigned after the call. While it is set,
    /// Update snaps the bounty onto the place once 0.2 units remain.
    /// </summary>
    public void PlaceDest(GameObject dest)
    {
        SetDest(dest.transform.position);
        PlaceToGo = dest;
    }

    public void SpawnHenchman()
    {
        GameObject NewHench = Instantiate(HenchmanPrefab, transform.parent);
        // Integer Random.Range excludes its maximum, so each axis offset is -2, -1, 0 or 1.
        NewHench.transform.position = transform.position + new Vector3(Random.Range(-2, 2), Random.Range(-2, 2), 0);
        NewHench.GetComponent<Henchman>().SFC = SFC;
        NewHench.GetComponent<Henchman>().Map = Map;
        NewHench.GetComponent<Henchman>().FOW = FOW;
        NewHench.GetComponent<Henchman>().BountyCode = this;
        NewHench.name = "Henchman";
        Henchmen.Add(NewHench);
        // The henchman is added to both Henchmen and SFC.Opponents, and RemoveHenchman undoes both
        // before destroying it.
        SFC.Opponents.Add(NewHench.GetComponent<Unit>());
    }

    public void RemoveHenchman(GameObject obj)
    {
        Henchmen.Remove(obj);
        SFC.Opponents.Remove(obj.GetComponent<Unit>());
        Destroy(obj);
    }

    public void SetDest(Vector2 Dest)
    {
        // Each leg starts at the current local position, so movement continues from where the
        // bounty stands. A destination equal to that position gives Distance 0 and no movement.
        WayPoints.Clear();
        WayPoints.Add(transform.localPosition);
        WayPoints.Add(Dest);
        TravelTime = 0;
        Distance = Vector2.Distance(WayPoints[0], WayPoints[1]);
        PlaceToGo = null;
    }

    void Panic()
    {
        if(Henchmen.Count > 0)
        {
            for (int i = 0; i < Henchmen.Count; i++)
            {
                // Henchmen scatter within half of HenchRoamDist around the bounty, clamped to the
                // map. Panic runs once per flee episode, because Paniced is only cleared after
                // Agitation falls to zero.
                Vector3 HenchMod = transform.position + new Vector3(Random.Range(-BI.HenchRoamDist, BI.HenchRoamDist), Random.Range(-BI.HenchRoamDist, BI.HenchRoamDist), 0) * 0.5f;
                HenchMod = new Vector3(Mathf.Clamp(HenchMod.x, -MapEdgeWidth, MapEdgeWidth), Mathf.Clamp(HenchMod.y, -MapEdgeHeight, MapEdgeHeight), 0);
                Henchmen[i].GetComponent<Henchman>().SetDest(HenchMod);
            }
        }
        CurrentAnim = 1;
        Paniced = true;
    }
    // Update is called once per frame
    void Update()
    {
        RoadCheckTimer += Time.deltaTime;
        // SpeedMod is rebuilt each frame. Roads double it, rough terrain gives 0.7 unless
        // Outdoorsy, trait multipliers then apply, and the lasso perk can override it with 0.2.
        SpeedMod = 1;
        // Once the active bounty's status reaches 3, only the animation and depth lines at the end
        // still run.
        if (Globals.Bounties[Globals.ActiveBounty].Status < 3)
        {
            if (Unit.TerrainHit.collider != null)
            {
                if (Unit.TerrainHit.collider.tag == "Road")
                {
                    SpeedMod = 2;
                    // On a road, at most once per 10 seconds and with a 54 in 100 chance, the
                    // bounty aims halfway toward one road end. That point is then snapped onto the
                    // road's edge line.
                    if (RoadCheckTimer > 10)
                    {
                        if (Random.Range(0, 100) > 45)
                        {
                            int Point = 0;
                            if (Random.Range(0, 100) > 50)
                            {
                                Point = 1;
                            }
                            Vector2 Destination = Vector2.Lerp(Unit.TerrainHit.collider.GetComponent<LineRenderer>().GetPosition(Point), transform.position, 0.5f);
                            Destination = SFC.FindNearestPointOnLine(Unit.TerrainHit.collider.GetComponent<EdgeCollider2D>().points[0], Unit.TerrainHit.collider.GetComponent<EdgeCollider2D>().points[1], Destination);
                            SetDest(Destination);
                        }
                        RoadCheckTimer = 0;
                    }
                }
                if (Unit.TerrainHit.collider.tag == "Rough")
                {
                    if (BI.Trait == "Outdoorsy")
                    {
                        SpeedMod = 1;
                    }
                    else
                    {
                        SpeedMod = 0.7f;
                    }
                }
            }
            if (BI.Trait == "Morning grogginess" && SFC.Hour > 4 && SFC.Hour < 12)
            {
                SpeedMod *= 0.7f;
            }
            if (BI.Trait == "Soggy boots" && SFC.WeatherType == 1 && SFC.WeatherTimer > 0)
            {
                SpeedMod *= 0.5f;
            }
            DistanceToPlayer = Vector2.Distance(transform.position, SFC.PlayerOnMap.position);
            if (Globals.Perks.Contains(6))
            {
                // Perk 6 lassos the bounty within 0.6 units. Speed drops to 0.2, the prompt shows
                // only when the line is first enabled, and both line ends are redrawn every frame.
                if (DistanceToPlayer < 0.6f)
                {
                    SpeedMod = 0.2f;
                    if (LassoLR.gameObject.activeSelf == false)
                    {
                        SFC.SetPrompt(GlobFunc.LocString("Game/Lassod"));
                        LassoLR.gameObject.SetActive(true);
                    }
                    LassoLR.SetPosition(0, LassoLR.transform.position);
                    LassoLR.SetPosition(1, transform.position);
                }
                else
                {
                    LassoLR.gameObject.SetActive(false);
                }
            }
            if (Unit.VizHit.collider == null)
            {
                Unit.IsVisible = false;
            }
            else
            {
                // The bounty counts as seen only where the fog texture at its position is fully
                // clear, with alpha exactly 1.
                if (FOW.CheckPixel(transform.position).a == 1)
                {
                    
                    LastKnownPos = transform.position;
                    if (!Unit.IsVisible && Unit.VizHit.collider.name == "SpyViz")
                    {
                        SFC.SetPrompt(GlobFunc.LocString("Game/ScoutSeenBounty"));
                    }
                    // On the first sighting in map mode, the stinger plays, the camera centers on
                    // the bounty and riding stops. The game freezes for 1.5 seconds with tutorial
                    // 2 queued if that tutorial is unseen, otherwise for 0.5.
                    if (FirstVizTimer < 0.1f && SFC.Mode == "Map")
                    {
                        GameObject.Find("StingerSpotted").GetComponent<AudioSource>().Play();
                        FirstVizTimer = 20;
                        SFC.CenterCamOn(transform);
                        SFC.Ride(false);
                        if (Globals.Tut[2] == 0)
                        {
                            SFC.Freeze(1.5f);
                            SFC.QueueTut = 2;
                        }
                        else
                        {
                            SFC.Freeze(0.5f);
                        }
                    }
                    Unit.IsVisible = true;
                    // A seen bounty uses the full escape distance. After the grace period it drops
                    // to half, so an unseen bounty lets the player get closer.
                    EscapeDistance = EscapeDistanceStandard * EscapeDistanceMod;
                    VizTimer = 0;
                }
                else if (VizTimer < 0.25f)
                {
                    VizTimer += Time.deltaTime;
                }
                else
                {
                    Unit.IsVisible = false;
                    EscapeDistance = EscapeDistanceStandard * 0.5f * EscapeDistanceMod;
                }
                // Non-agro bounties get extra margin early on: 1.5 on day 1, and 0.5 on day 2 if
                // the bounty lasts 4 or more days.
                if (SFC.Days == 1 && !BI.Agro)
                {
                    ExtraDist = 1.5f;
                }
                else
                {
                    if (SFC.Days == 2 && BI.Days >= 4 && !BI.Agro)
                    {
                        ExtraDist = 0.5f;
                    }
                    else
                    {
                        ExtraDist = 0;
                    }
                }
                CornerZone = false;
                for (int i = 0; i < Corners.Length; i++)
                {
                    if (Vector2.Distance(transform.position, Corners[i]) < 1.5f)
                    {
                        CornerZone = true;
                    }
                }
                // Example: perception 1, seen, day 1 and not agro gives a trigger range of 1 + 1.5
                // = 2.5 units.
                if (DistanceToPlayer < EscapeDistance + ExtraDist && !CornerZone)
                {
                    // DestRndTimer grows by WorldSpeed per frame, and Lerp clamps at 1. The jitter
                    // glides to the new offset, then holds until the timer passes 3 and a new
                    // offset in [-0.4, 0.36] per axis is drawn.
                    if (DestRndTimer < 3)
                    {
                        DestRndTimer += Globals.WorldSpeed;
                        DestRnd = Vector2.Lerp(DestRndOld, DestRndNew, DestRndTimer);
                    }
                    else
                    {
                        DestRndOld = DestRnd;
                        DestRndNew = new Vector2(Random.Range(-10, 10) * 0.04f, Random.Range(-10, 10) * 0.04f);
                        DestRndTimer = 0;
                    }

                    float Custom = 2;
                    if (SFC.Mode == "Sniping")
                    {
                        Custom = 8f;
                    }
                    // The flee target extends the player-to-bounty offset outward: with Custom 2,
                    // a bounty 1 unit east of the player aims 2 units further east. Agro bounties
                    // target the player's position instead.
                    Vector2 NewDest = transform.position + ((transform.position - SFC.PlayerOnMap.position) * Custom);
                    if (BI.Agro)
                    {
                        NewDest = transform.position - (transform.position - SFC.PlayerOnMap.position);
                    }
                    NewDest =new Vector2 (Mathf.Clamp(NewDest.x + DestRnd.x, -MapEdgeWidth, MapEdgeWidth), Mathf.Clamp(NewDest.y + DestRnd.y, -MapEdgeHeight, MapEdgeHeight));
                    SetDest(NewDest);
                    // Since | binds tighter than &&, this needs Agitation under 4.5 and Stamina
                    // above 0, plus Stamina above 5 or Agitation above 0.1. A calm bounty needs
                    // over 5 stamina to start fleeing; an agitated one needs only some left.
                    if (Agitation < 4.5f && Stamina > 5 | Agitation > 0.1f && Stamina > 0)
                    {
                        Agitation = 5;
                        if (Paniced == false)
                        {
                            Panic();
                        }
                        // The first visible flee reveals the Speed stat in InfoFound once and
                        // refreshes the stats panel.
                        if (Unit.IsVisible && !FirstFlee)
                        {                   
                            if (!Globals.Bounties[Globals.ActiveBounty].InfoFound.Contains("Speed"))
                            {
                                Globals.Bounties[Globals.ActiveBounty].InfoFound += "Speed";
                                SFC.BountyStats.SetStats();
                                SFC.BountyStats.Inspect = 3;
                                SFC.PlayAudioClip(11);
                            }
                            FirstFlee = true;
                        }
                    }
                }
                // Perk 8 wakes a sleeping player when a seen bounty comes within 2.5 units. Awoken
                // blocks repeats until the bounty is unseen or out of that range.
                if (Globals.Perks.Contains(8))
                {
                    if (Unit.IsVisible && DistanceToPlayer < 2.5f)
                    {
                        if (SFC.Mode == "Sleep" && Awoken == false)
                        {
                            SFC.StopWaiting();
                            SFC.WakeUp();
                            SFC.ExitPlace();
                            SFC.SetPrompt(GlobFunc.LocString("Game/Awaken"));
                            Awoken = true;
                        }
                    }
                    else
                    {
                        Awoken = false;
                    }
                }
            }
            if (Unit.IsVisible)
            {
                Question.SetActive(false);
            }
            else
            {
                Question.SetActive(true);
                Question.transform.position = LastKnownPos;
                Question.GetComponent<Animator>().speed = 0.08f * Globals.WorldSpeed;
            }
            // Above 1, agitation falls by WorldSpeed per frame; below 1, it falls at a quarter of
            // that rate.
            if (Agitation > 0)
            {
                if (Agitation > 1)
                {
                    Agitation -= Globals.WorldSpeed;
                }
                else
                {
                    if (Agitation < 1)
                    {
                        Agitation -= Globals.WorldSpeed * 0.25f;
                    }
                }
                if (Stamina > 0)
                {
                    Stamina -= Globals.WorldSpeed;
                }
                else
                {
                    // The first time a seen, agitated bounty runs out of stamina, the Stamina stat
                    // is revealed.
                    if (Unit.IsVisible && !FirstExhaust)
                    {
                        if (!Globals.Bounties[Globals.ActiveBounty].InfoFound.Contains("Stamina"))
                        {
                            Globals.Bounties[Globals.ActiveBounty].InfoFound += "Stamina";
                            SFC.BountyStats.SetStats();
                            SFC.BountyStats.Inspect = 3;
                            SFC.PlayAudioClip(11);
                        }
                        FirstExhaust = true;
                    }
                }
            }
            else
            {
                Paniced = false;
                if (Stamina < BI.StaminaMax)
                {
                    Stamina += Globals.WorldSpeed;
                }
            }
            // The collider and sprite follow visibility.
            GetComponent<CircleCollider2D>().enabled = Unit.IsVisible;
            SR.gameObject.SetActive(Unit.IsVisible);
            // Traces are shown only when litter or tracks are active and the player is within view
            // distance.
            if (Litter.activeSelf || Tracks.activeSelf)
            {
                if (DistanceToPlayer < SFC.ViewDist)
                {
                    Traces.SetActive(true);
                }
                else
                {
                    Traces.SetActive(false);
                }
            }
            // Lerp clamps Agitation to 0..1, so any agitation of 1 or more gives full flee speed.
            // For example, travel 0.2, flee 0.6 and Agitation 0.5 on a road give 0.4 * 2 = 0.8.
            TravelSpeed = Mathf.Lerp(BI.TravelSpeed, BI.FleeSpeed, Agitation) * SpeedMod;
            // Night owls are awake before hour 8 and after 16; others are awake from past 4 until
            // before 22.
            if (BI.Trait == "Night owl")
            {
                if (SFC.Hour < 8 || SFC.Hour > 16)
                {
                    AwakeTime = true;
                }
                else
                {
                    AwakeTime = false;
                }
            }
            else
            {
                if (SFC.Hour > 4 && SFC.Hour < 22)
                {
                    AwakeTime = true;
                }
                else
                {
                    AwakeTime = false;
                }
            }
            // The bounty moves when awake, seen in clear fog or agitated above 1. Otherwise it
            // sleeps with animation 3, and Heavy sleeper loses its escape range.
            if (AwakeTime || FOW.CheckPixel(transform.position).a == 1 || Agitation > 1)
            {
                if (WayPoints.Count > 1)
                {
                    if (TravelTime < Distance)
                    {
                        // When under 0.1 remains, RandomDest starts a new leg from here, which
                        // clears PlaceToGo. With PlaceToGo set and under 0.2 left, TravelTime
                        // jumps to Distance, so the bounty lands on the place and stops.
                        TravelTime += TravelSpeed * Globals.WorldSpeed;
                        DistanceLeft = Distance - TravelTime;
                        if (DistanceLeft < 0.1f)
                        {
                            RandomDest();
                        }
                        if (PlaceToGo != null && DistanceLeft < 0.2f)
                        {
                            TravelTime = Distance;
                        }
                        transform.localPosition = Vector2.Lerp(WayPoints[0], WayPoints[1], TravelTime / Distance);
                    }
                }
                if (Agitation <= 0)
                {
                    CurrentAnim = 0;
                }
                else
                {
                    // Animation 2 shows only below 0.2 stamina; otherwise the panic animation set
                    // by Panic stays.
                    if (Stamina < 0.2f)
                    {
                        CurrentAnim = 2;
                    }
                }
                if (BI.Trait == "Heavy sleeper")
                {
                    EscapeDistanceMod = 1;
                }
            }
            else
            {
                CurrentAnim = 3;
                if (BI.Trait == "Heavy sleeper")
                {
                    EscapeDistanceMod = 0;
                }
            }
        }
        // An unseen bounty always reports animation 0, overriding sleep or flight.
        if (Unit.IsVisible == false)
        {
            CurrentAnim = 0;
        }
        Unit.Anim(CurrentAnim);
        // Z is pinned to -1.1 every frame, because assigning a Vector2 to localPosition sets z to
        // 0.
        transform.position = new Vector3(transform.position.x, transform.position.y, -1.1f);
    }
}
