/*
 * Moves a map unit in straight segments, and picks a random point inside the map buffer when a
 * segment nearly ends. Each frame it sets the ClearFog check interval from the fog and the game
 * speed. It also sets its travel speed from the terrain under the Unit raycast and sometimes heads
 * toward a road's midpoint. Between hours 6 and 20 it moves and plays animation 0; at other hours
 * it stands still with animation 3.
 */
using UnityEngine;
using System.Collections.Generic;

public class Spy : MonoBehaviour
{
    public SFCode SFC;
    public MapGen Map;
    public Unit Unit;
    public FogOfWar FOW;
    private ClearFog CF;
    private Vector2 Destination;
    public float TravelTime;//On a segment.
    private float TravelSpeed;
    private float TravelSpeedNormal = 0.4f;
    public float Distance;
    private float DistanceLeft;
    public List<Vector2> WayPoints;
    private GameObject PlaceToGo;
    public float RoadCheckTimer;

    void Start()
    {
        CF = GetComponent<ClearFog>();

        RandomDest();
    }

    public void RandomDest()
    {
        // The target is the buffer extents times 0.01; for example, a BufferWidth of 500 gives x
        // between about -5 and 5.
        Destination = new Vector2(Random.Range(-Map.BufferWidth, Map.BufferWidth) * .01f, Random.Range(-Map.BufferHeight, Map.BufferHeight) * .01f);
        SetDest(Destination);
    }

    public void PlaceDest(GameObject dest)
    {
        SetDest(dest.transform.position);
        // PlaceToGo must be set after SetDest, because SetDest clears it.
        PlaceToGo = dest;
    }

    public void SetDest(Vector2 Dest)
    {
        WayPoints.Clear();
        // Waypoint 0 is the current local position, so every segment starts where the unit stands.
        // TravelTime measures distance covered along the segment, not seconds.
        WayPoints.Add(transform.localPosition);
        WayPoints.Add(Dest);
        TravelTime = 0;
        Distance = Vector2.Distance(WayPoints[0], WayPoints[1]);
        PlaceToGo = null;
    }

    void Update()
    {
        //handle fog/efficiency
        if (FOW.CheckPixel(transform.position).a == 1)
        {
            // Where the fog texture alpha is exactly 1, fog clearing is checked only every 10;
            // otherwise higher game speed checks more often.
            CF.checkInterval = 10;
        }
        else if (Globals.GameSpeed <= 1.05f)
        {
            CF.checkInterval = .2f;
        }
        else
        {
            CF.checkInterval = .06f;
        }

            //Handle roads/dirt:
            RoadCheckTimer += Time.deltaTime;
        // With no terrain hit, TravelSpeed keeps its last value, which is zero before the first
        // hit.
        if (Unit.TerrainHit.collider != null)
        {
            if (Unit.TerrainHit.collider.tag == "Road")
            {
                TravelSpeed = TravelSpeedNormal * 2;
                // Every 10 seconds on a road, Random.Range(0, 100) > 50 (49 of the 100 values)
                // picks a new destination halfway between the unit and one end of the road's line.
                if(RoadCheckTimer > 10)
                {
                    if(Random.Range(0, 100)>50)
                    {
                        int r = 0;
                        if (Random.Range(0, 100) > 50)
                            r = 1;
                        Vector2 Temp = Vector2.Lerp(Unit.TerrainHit.collider.GetComponent<LineRenderer>().GetPosition(r), transform.position, .5f);
                        SetDest(Temp);
                    }
                    RoadCheckTimer = 0;
                }
            }
            else if (Unit.TerrainHit.collider.tag == "Rough")
            {
                TravelSpeed = TravelSpeedNormal * .7f;
            }
            else
            {
                TravelSpeed = TravelSpeedNormal;
            }
        }


        if ((SFC.Hour > 5 && SFC.Hour < 21))
        {
            if (WayPoints.Count > 1)
            {
                if (TravelTime < Distance)
                {
                    // Progress grows by a fixed amount each frame, not by deltaTime, so speed
                    // depends on frame rate and WorldSpeed.
                    TravelTime += TravelSpeed * Globals.WorldSpeed;
                    DistanceLeft = Distance - TravelTime;
                    // Within 0.1 of the end a random destination replaces the current one and
                    // clears PlaceToGo. With a placed target, the 0.2 check below fires first: it
                    // sets progress to the end, so the unit stops there and later frames skip
                    // movement.
                    if (DistanceLeft < .1f)
                        RandomDest();
                    if (PlaceToGo != null)
                        if (DistanceLeft < .2f)
                            TravelTime = Distance;
                    // Right after RandomDest, TravelTime is 0, so this keeps the unit at the start
                    // of the new segment.
                    transform.localPosition = Vector2.Lerp(WayPoints[0], WayPoints[1], TravelTime / Distance);
                }
            }
            Unit.Anim(0);
        }
        else
        {
            Unit.Anim(3);
        }
    }
}
