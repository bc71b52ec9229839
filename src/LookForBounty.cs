/*
 * Watches the bounty's map marker: within SpotDist, BountySpotted is set and LastSpottedTimer
 * restarts, then it counts WorldSpeed since the marker was last in range.
 */
using UnityEngine;

public class LookForBounty : MonoBehaviour
{
    SFCode SFC;
    Transform Bounty;
    float Dist;
    public bool BountySpotted;
    public float SpotDist;
    public float LastSpottedTimer;

    public bool SpecialInfo;

    // Start is called before the first frame update
    void Start()
    {
        SFC = GameObject.Find("Code").GetComponent<SFCode>();
        // Cached once in Start, so SFCode's BountyOnMap must be set before this object starts.
        Bounty = SFC.BountyOnMap;
    }

    // Update is called once per frame
    void Update()
    {
        Dist = Vector2.Distance(transform.position, Bounty.position);

        if (Dist < SpotDist)
        {
            BountySpotted = true;
            LastSpottedTimer = 0;
        }

        if (BountySpotted)
        {
            LastSpottedTimer += Globals.WorldSpeed;
        }
    }
}
