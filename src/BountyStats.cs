/*
 * Fills the info panel for the active bounty. Start finds the texts by name, writes the name,
 * value and wanted line, and turns FleeSpeed and StaminaMax into localized rating words. SetStats
 * writes only the stats whose keys appear in InfoFound. Bounty calls SetStats again when it
 * reveals a stat, which relies on Start having already filled the texts and ratings.
 */
using UnityEngine;
using TMPro;

public class BountyStats : MonoBehaviour
{
    public float Inspect = 1;
    public RectTransform Rect;
    TextMeshProUGUI BountyNameTxt;
    TextMeshProUGUI BountyWantedTxt;
    TextMeshProUGUI BountySpeedTxt;
    TextMeshProUGUI BountyStaminaTxt;
    TextMeshProUGUI BountyHenchTxt;
    TextMeshProUGUI BountyTraitTxt;
    string Speed;
    string Stamina;
    // Start is called before the first frame update
    void Start()
    {
        BountyNameTxt = GameObject.Find("BountyNameTxt").GetComponent<TextMeshProUGUI>();
        BountyWantedTxt = GameObject.Find("BountyWantedTxt").GetComponent<TextMeshProUGUI>();
        BountySpeedTxt = GameObject.Find("BountySpeedTxt").GetComponent<TextMeshProUGUI>();
        BountyStaminaTxt = GameObject.Find("BountyStaminaTxt").GetComponent<TextMeshProUGUI>();
        BountyHenchTxt = GameObject.Find("BountyHenchTxt").GetComponent<TextMeshProUGUI>();
        BountyTraitTxt = GameObject.Find("BountyTraitTxt").GetComponent<TextMeshProUGUI>();
        BountyNameTxt.text = GlobFunc.Loc("Bounty/" + Globals.Bounties[Globals.ActiveBounty].Name) + " - $" + Globals.Bounties[Globals.ActiveBounty].Value;
        Standard.ins.LocParam.Item = GlobFunc.Loc("Bounty/" + Globals.Bounties[Globals.ActiveBounty].Name + " Wanted");
        BountyWantedTxt.text = GlobFunc.LocString("Game/Wanted for");

        // Average is the default, and later checks overwrite it. Gaps stay average: FleeSpeed
        // 0.005 or 0.45 stays average, while 0.65 becomes very fast.
        Speed = GlobFunc.LocString("Agency/InfoSpeedAverage");
        Stamina = GlobFunc.LocString("Agency/InfoStaminaAverage");

        if (Globals.Bounties[Globals.ActiveBounty].FleeSpeed == 0)
        {
            Speed = GlobFunc.LocString("Agency/InfoSpeedStationary");
        }
        if (Globals.Bounties[Globals.ActiveBounty].FleeSpeed > 0.01f && Globals.Bounties[Globals.ActiveBounty].FleeSpeed < 0.4f)
        {
            Speed = GlobFunc.LocString("Agency/InfoSpeedSlow");
        }
        if (Globals.Bounties[Globals.ActiveBounty].FleeSpeed > 0.51f && Globals.Bounties[Globals.ActiveBounty].FleeSpeed <= 0.61f)
        {
            Speed = GlobFunc.LocString("Agency/InfoSpeedFast");
        }
        if (Globals.Bounties[Globals.ActiveBounty].FleeSpeed > 0.61f && Globals.Bounties[Globals.ActiveBounty].FleeSpeed <= 0.71f)
        {
            Speed = GlobFunc.LocString("Agency/InfoSpeedVeryFast");
        }
        if (Globals.Bounties[Globals.ActiveBounty].FleeSpeed > 0.71)
        {
            Speed = GlobFunc.LocString("Agency/InfoSpeedReallyFast");
        }


        // Below 10 stamina is weak, above 13.1 up to 15.1 is high and above 15.1 is very high; 10
        // to 13.1 stays average.
        if(Globals.Bounties[Globals.ActiveBounty].StaminaMax < 10)
        {
            Stamina = GlobFunc.LocString("Agency/InfoStaminaWeak");
        }
        if (Globals.Bounties[Globals.ActiveBounty].StaminaMax > 13.1f && Globals.Bounties[Globals.ActiveBounty].StaminaMax <= 15.1f)
        {
            Stamina = GlobFunc.LocString("Agency/InfoStaminaHigh");
        }
        if (Globals.Bounties[Globals.ActiveBounty].StaminaMax > 15.1f)
        {
            Stamina = GlobFunc.LocString("Agency/InfoStaminaVeryHigh");
        }
        SetStats();
    }

    public void SetStats()
    {
        // InfoFound is one string searched for substrings, and Bounty appends keys such as Speed
        // and Stamina to it. A stat without its key keeps whatever text the field already had.
        if (Globals.Bounties[Globals.ActiveBounty].InfoFound.Contains("Speed"))
        {
            BountySpeedTxt.text = Speed;
        }
        if (Globals.Bounties[Globals.ActiveBounty].InfoFound.Contains("Stamina"))
        {
            BountyStaminaTxt.text = Stamina;
        }
        if (Globals.Bounties[Globals.ActiveBounty].InfoFound.Contains("Hench"))
        {
            // Shows the bounty's configured henchman count.
            BountyHenchTxt.text = Globals.Bounties[Globals.ActiveBounty].Henchmen.ToString();
        }
        if (Globals.Bounties[Globals.ActiveBounty].InfoFound.Contains("Trait"))
        {
            BountyTraitTxt.text = GlobFunc.Loc("Traits/" + Globals.Bounties[Globals.ActiveBounty].Trait) + " - " + GlobFunc.Loc("Traits/" + Globals.Bounties[Globals.ActiveBounty].Trait + " Desc");
        }
	}
}
