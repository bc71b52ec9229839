/*
 * Shows a popup for a learned trait through the localization keys "Traits/<name>" and
 * "Traits/<name> Desc"; Okay hides it, returns to Map mode and records "Trait" once in the active
 * bounty's found info.
 */
using UnityEngine;

public class ImportantInfo : MonoBehaviour
{
    public SFCode SFC;
    public PlacePopup PP;
    public string DebugTrait;

    public void LearnedThis(string str)
    {
        gameObject.SetActive(true);

        print("Learned: " + str);

        PP.PPName.text = GlobFunc.Loc("Traits/" + str);
        PP.PPDesc.text = GlobFunc.Loc("Traits/" + str + " Desc");
    }

    public void Okay()
    {
        gameObject.SetActive(false);
        SFC.SetMode("Map");

        if (!Globals.Bounties[Globals.ActiveBounty].InfoFound.Contains("Trait"))
        {
            Globals.Bounties[Globals.ActiveBounty].InfoFound += "Trait";
            SFC.BountyStats.SetStats();
            SFC.BountyStats.Inspect = 3f;
            SFC.PlayAudioClip(11);
        }
    }
}
