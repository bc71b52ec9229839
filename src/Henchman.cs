/*
 * Drives a roaming henchman on the map by walking straight two-waypoint legs and advancing
 * TravelTime in distance units along each one. Each frame Update works out visibility from the
 * unit's vision hit and the fog-of-war pixel. It then either idles at night or, by day, speeds up
 * on roads, slows on rough ground and chases the player while within hunt distance. RandomDest,
 * DestNearTarget and PlaceDest all end in SetDest, which resets the leg, so any new destination
 * restarts motion from the current position. All of this runs only while the active bounty's
 * Status is below 3.
 */
using System.Collections.Generic;
using UnityEngine;

public class Henchman : MonoBehaviour
{
    private Unit Unit;
    public SFCode SFC;
    public MapGen Map;
    public FogOfWar FOW;
    public Transform BountyTransform;
    public Bounty BountyCode;

    private float TravelSpeed = 0.35f;
    private Vector2 Destination;
    private Vector2 DestRnd;
    private Vector2 DestRndNew;
    private Vector2 DestRndOld;
    private float DestRndTimer;
    private int State;
    private float SpeedMod = 1f;
    private float Stamina = 10f;
    public float TravelTime;
    private int CurrentAnim;

    private float HuntDistanceStandard = 1f;
    private float Agitation;
    public float Distance;
    private float DistanceLeft;
    public float DistanceToPlayer;
    public float HuntDistance;
    public float ExtraDist;
    private float FirstVizTimer;
    public List<Vector2> WayPoints;
    private GameObject PlaceToGo;

    public SpriteRenderer SR;
    public float RoadCheckTimer;
    public float VizTimer;
    public float MapEdgeWidth;
    public float MapEdgeHeight;

    private Animator AC;

    private void Start()
    {
        Unit = GetComponent<Unit>();
        AC = transform.GetChild(0).GetComponent<Animator>();

        // Map half-extents in world units: destinations are drawn from -MapEdgeWidth..MapEdgeWidth
        // and -MapEdgeHeight..MapEdgeHeight.
        MapEdgeWidth = Map.BufferWidth / 100f;
        MapEdgeHeight = Map.BufferHeight / 100f;

        // A henchman left at the origin is placed at a random x and in the lower half of the map
        // (y from -MapEdgeHeight to 0).
        if (transform.position == Vector3.zero)
        {
            transform.position = new Vector2(Random.Range(-MapEdgeWidth, MapEdgeWidth),
                    Random.Range(-MapEdgeHeight, 0f));
        }

        RandomDest();
        
        // With perk 2 the base hunt distance drops from 1 to 0.6, which also scales the halved
        // hidden distance and the daytime extra distance.
        if (Globals.Perks.Contains(2))
        {
            HuntDistanceStandard = 0.6f;
        }
    }

    public void RandomDest()
    {
        // A non-zero HenchRoamDist keeps roaming within a square of that half-size around the
        // bounty's destination; zero lets it roam the whole map.
        if (Globals.Bounties[Globals.ActiveBounty].HenchRoamDist != 0f)
        {
            DestNearTarget(BountyCode.Destination, Globals.Bounties[Globals.ActiveBounty].HenchRoamDist);
        }
        else
        {
            Destination = new Vector2(Random.Range(-MapEdgeWidth, MapEdgeWidth), Random.Range(-MapEdgeHeight, MapEdgeHeight));
            Destination = new Vector2(Mathf.Clamp(Destination.x, -MapEdgeWidth, MapEdgeWidth), 
                Mathf.Clamp(Destination.y, -MapEdgeHeight, MapEdgeHeight));

            SetDest(Destination);
        }
    }

    public void DestNearTarget(Vector2 target, float dist)
    {
        // Picks a point in a square of half-size dist around target, then clamps it to the map;
        // e.g. target (3, 0), dist 1 and MapEdgeWidth 3.5 give x in 2..4, clamped to at most 3.5.
        Destination = new Vector2(Random.Range(target.x - dist, target.x + dist),
                    Random.Range(target.y - dist, target.y + dist));

        Destination = new Vector2(Mathf.Clamp(Destination.x, -MapEdgeWidth, MapEdgeWidth), 
            Mathf.Clamp(Destination.y, -MapEdgeHeight, MapEdgeHeight));

        SetDest(Destination);
    }

    public void PlaceDest(GameObject dest)
    {
        // PlaceToGo must be set after SetDest, because SetDest clears it.
        SetDest(dest.transform.position);

        PlaceToGo = dest;
    }

    public void SetDest(Vector2 Dest)
    {
        // A leg is always exactly two waypoints starting from the current local position, so
        // TravelTime / Distance is the Lerp fraction along it.
        WayPoints.Clear();
        WayPoints.Add(transform.localPosition);
        WayPoints.Add(Dest);

        TravelTime = 0;
        Distance = Vector2.Distance(WayPoints[0], WayPoints[1]);

        // Flips the sprite horizontally when the leg heads toward larger x.
        if (WayPoints[0].x < WayPoints[1].x)
        {
            SR.transform.localScale = new Vector3(-1f, 1f, 1f);
        }
        else
        {
            SR.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        PlaceToGo = null;
    }

    private void Update()
    {
        RoadCheckTimer += Time.deltaTime;

        // Reset every frame so the terrain checks below start from normal speed.
        SpeedMod = 1f;

        if (Globals.Bounties[Globals.ActiveBounty].Status < 3)
        {
            // No vision hit hides the henchman at once; a hit counts as a sighting only where the
            // fog-of-war pixel is fully opaque (alpha exactly 1).
            if (Unit.VizHit.collider == null)
            {
                Unit.IsVisible = false;
            }
            else if (FOW.CheckPixel(transform.position).a == 1f)
            {
                if (!Unit.IsVisible && Unit.VizHit.collider.name == "SpyViz")
                {
                    SFC.SetPrompt(GlobFunc.LocString("Game/ScoutSeenHenchman"));
                }

                // FirstVizTimer is private and set to 20 here with nothing lowering it, so the
                // stinger and the one-time "Hench" info update happen only on the first sighting.
                if (FirstVizTimer < 0.1f)
                {
                    GameObject.Find("StingerSpotted").GetComponent<AudioSource>().Play();

                    if (!Globals.Bounties[Globals.ActiveBounty].InfoFound.Contains("Hench"))
                    {
                        Globals.Bounties[Globals.ActiveBounty].InfoFound += "Hench";
                        SFC.BountyStats.SetStats();
                        SFC.BountyStats.Inspect = 3f;
                        SFC.PlayAudioClip(11);
                    }

                    FirstVizTimer = 20f;
                }

                Unit.IsVisible = true;

                HuntDistance = HuntDistanceStandard;

                VizTimer = 0f;
            }
            else
            {
                // Outside revealed fog the henchman stays visible for a 0.25 second grace before
                // hiding, and its hunt distance halves while hidden.
                if (VizTimer < 0.25f)
                {
                    VizTimer += Time.deltaTime;
                }
                else
                {
                    Unit.IsVisible = false;

                    HuntDistance = HuntDistanceStandard * 0.5f ;
                }
            }

            // An unseen henchman has neither its box collider nor its animated child active.
            GetComponent<BoxCollider2D>().enabled = Unit.IsVisible;
            transform.GetChild(0).gameObject.SetActive(Unit.IsVisible);

            DistanceToPlayer = Vector2.Distance(transform.position, SFC.PlayerOnMap.position);

            // Night hours (before 6 or after 20): it idles unless the player comes within half the
            // hunt distance.
            if (SFC.Hour < 6f || SFC.Hour > 20f)
            {
                State = 0;
                CurrentAnim = 3;

                SR.transform.localScale = new Vector3(1f, 1f, 1f);

                if (DistanceToPlayer < HuntDistance / 2f)
                {
                    // SetDest runs every frame here, so TravelTime restarts at 0 and each frame
                    // closes the fraction 0.4 * WorldSpeed / Distance of the gap; e.g. a 0.25 gap
                    // at WorldSpeed 0.1 closes by 16%, and Lerp clamps so a larger step lands on
                    // the player.
                    SetDest(SFC.PlayerOnMap.position);

                    State = 2;

                    if (WayPoints.Count > 1 && TravelTime < Distance)
                    {
                        TravelTime += 0.4f * Globals.WorldSpeed;
                        DistanceLeft = Distance - TravelTime;
                        transform.localPosition = Vector2.Lerp(WayPoints[0], WayPoints[1], TravelTime / Distance);
                    }
                }
            }
            else
            {
                State = 1;
                CurrentAnim = 0;

                if (Globals.WorldSpeed > 0)
                {
                    if (Unit.TerrainHit.collider != null)
                    {


                        // Roads double speed, and once RoadCheckTimer passes 10 there is a 54 in
                        // 100 chance (rolls 46..99) of heading for a point on the road.
                        if (Unit.TerrainHit.collider.tag == "Road")
                        {
                            SpeedMod = 2f;

                            if (RoadCheckTimer > 10f)
                            {
                                if (Random.Range(0, 100) > 45)
                                {
                                    // Endpoint 1 is chosen 49 times in 100 (rolls 51..99), else
                                    // endpoint 0; the midpoint between it and the henchman is then
                                    // projected onto the first segment of the road's edge
                                    // collider.
                                    int rnd = 0;

                                    if (Random.Range(0, 100) > 50)
                                    {
                                        rnd = 1;
                                    }

                                    Vector2 spot = Vector2.Lerp(Unit.TerrainHit.collider.GetComponent<LineRenderer>().GetPosition(rnd),
                                        transform.position, 0.5f);

                                    spot = SFC.FindNearestPointOnLine(Unit.TerrainHit.collider.GetComponent<EdgeCollider2D>().points[0],
                                         Unit.TerrainHit.collider.GetComponent<EdgeCollider2D>().points[1], spot);

                                    SetDest(spot);
                                }

                                // The timer resets whether or not a road point was chosen; off
                                // road it keeps counting, so entering a road after 10 seconds
                                // triggers the check at once.
                                RoadCheckTimer = 0;
                            }
                        }

                        if (Unit.TerrainHit.collider.tag == "Rough")
                        {
                            SpeedMod = 0.7f;
                        }
                    }

                    if (Unit.VizHit.collider != null)
                    {
                        // When the current day equals the bounty's Days value, the chase radius
                        // grows by half the base hunt distance.
                        if (SFC.Days == Globals.Bounties[Globals.ActiveBounty].Days)
                        {
                            ExtraDist = HuntDistanceStandard / 2f;
                        }
                        else
                        {
                            ExtraDist = 0f;
                        }

                        if (DistanceToPlayer < HuntDistance + ExtraDist)
                        {
                            // DestRnd eases from the old offset to the new one; Lerp clamps at t =
                            // 1, so it holds the new offset until the timer reaches 3, then draws
                            // a fresh offset with components from -0.4 to 0.36 in 0.04 steps.
                            if (DestRndTimer < 3.0f)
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

                            // In Map or Sniping mode it heads straight for the player every frame;
                            // otherwise it retargets only near the end of a leg, to a point around
                            // the player, e.g. HuntDistance 1 and ExtraDist 0.5 give a square of
                            // half-size 1.3, clamped to 0.5..10.
                            if (SFC.Mode == "Map" || SFC.Mode == "Sniping")
                            {
                                SetDest(SFC.PlayerOnMap.position);
                            }
                            else if (DistanceLeft < 0.1f)
                            {
                                DestNearTarget(SFC.PlayerOnMap.position, Mathf.Clamp(HuntDistance + ExtraDist - 0.2f, 0.5f, 10f));
                            }

                            // && binds tighter than ||: agitation starts when below 4.5 with
                            // Stamina above 5, or is topped back up to 5 while still above 0.1
                            // with any Stamina left.
                            if (Agitation < 4.5f && Stamina > 5 || Agitation > 0.1f && Stamina > 0)
                            {
                                Agitation = 5f;
                                CurrentAnim = 1;
                            }

                            State = 2;
                        }
                    }

                    // Agitation above 1 decays at full WorldSpeed and below 1 at a quarter of it,
                    // while Stamina drains; when calm, Stamina refills only while below 5, so it
                    // settles near 5 rather than the starting 10.
                    if (Agitation > 0f)
                    {
                        if (Agitation > 1f)
                        {
                            Agitation -= Globals.WorldSpeed;
                        }
                        else if (Agitation < 1f)
                        {
                            Agitation -= Globals.WorldSpeed * 0.25f;
                        }

                        if (Stamina > 0)
                        {
                            Stamina -= Globals.WorldSpeed;
                        }
                    }
                    else
                    {
                        if (Stamina < 5)
                        {
                            Stamina += Globals.WorldSpeed;
                        }
                    }

                    // Lerp clamps its t, so Agitation of 1 or more gives 0.4 and 0 gives 0.2; e.g.
                    // full agitation on a road moves 0.8 per unit of WorldSpeed.
                    TravelSpeed = Mathf.Lerp(0.2f, 0.4f, Agitation) * SpeedMod;

                    if (WayPoints.Count > 1 && TravelTime < Distance)
                    {
                        TravelTime += TravelSpeed * Globals.WorldSpeed;
                        DistanceLeft = Distance - TravelTime;

                        // Near the end a new random destination is picked; SetDest resets
                        // TravelTime to 0 and clears PlaceToGo, so the Lerp below keeps the
                        // henchman in place this frame.
                        if (DistanceLeft < 0.1f)
                        {
                            RandomDest();
                        }

                        if (PlaceToGo != null)
                        {
                            // With a place set and 0.1 to 0.2 left, it snaps to the end;
                            // TravelTime then equals Distance, so movement and random retargeting
                            // stop and it stays there.
                            if (DistanceLeft < 0.2f)
                            {
                                TravelTime = Distance;
                            }
                        }


                        transform.localPosition = Vector2.Lerp(WayPoints[0], WayPoints[1], TravelTime / Distance);
                    }
                }
                else
                {
                    // A stopped world (WorldSpeed not above 0) sets State 3 and skips all
                    // movement.
                    State = 3;
                }
            }


        }

        // Hidden henchmen always get animation 0, overriding the night and agitation choices.
        if (!Unit.IsVisible)
        {
            CurrentAnim = 0;
        }

        AC.SetInteger("state", State);

        Unit.Anim(CurrentAnim);
    }
}
