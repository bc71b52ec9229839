/*
 * Lets the player spend Globals.XP to raise four stats, speed, perception, aim and negotiation,
 * each up to level 5. Start finds the AgencyCode on the object named GameStuff and calls
 * UpdateStats. UpdateStats prices each stat from its current level, writes that into the matching
 * button's label, saves through Standard.ins.SC and asks AgencyCode to refresh. Each Increase
 * method charges the price from the last UpdateStats call and then calls UpdateStats again, so the
 * next price follows the new level.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UpgradesMenu : MonoBehaviour
{

    private AgencyCode AC;

    public GameObject btnSpeed;
    public GameObject btnPerception;
    public GameObject btnAim;
    public GameObject btnNegotiation;
    private int PriceSpeed;
    private int PricePerception;
    private int PriceAim;
    private int PriceNegotiation;

    // Start is called before the first frame update
    void Start()
    {
        AC = GameObject.Find("GameStuff").GetComponent<AgencyCode>();
        UpdateStats();
    }

    public void UpdateStats()
    {
        // The cast applies to the level alone, so any fraction is dropped before multiplying.
        // Level 3 costs 300 XP, and level 0 costs nothing.
        PriceSpeed = (int)Globals.PlayerSpeed * 100;
        PricePerception = (int)Globals.PlayerPerception * 100;
        PriceAim = (int)Globals.PlayerAim * 100;
        PriceNegotiation = (int)Globals.PlayerNegotiation * 100;

        // Level 5 is the cap. The label shows a price only below it, matching the check in the
        // Increase methods.
        if (Globals.PlayerSpeed < 5)
            btnSpeed.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = 
                "Speed: Lv" + Globals.PlayerSpeed.ToString() + " (" + PriceSpeed.ToString() + "XP)";
        else
            btnSpeed.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text =
                "Speed: Lv" + Globals.PlayerSpeed.ToString() + " (Max Level)";

        if (Globals.PlayerPerception < 5)
            btnPerception.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text =
                "Perception: Lv" + Globals.PlayerPerception.ToString() + " (" + PricePerception.ToString() + "XP)";
        else
            btnPerception.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text =
                "Perception: Lv" + Globals.PlayerPerception.ToString() + " (Max Level)";

        if (Globals.PlayerAim < 5)
            btnAim.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text =
                "Aim: Lv" + Globals.PlayerAim.ToString() + " (" + PriceAim.ToString() + "XP)";
        else
            btnAim.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text =
                "Aim: Lv" + Globals.PlayerAim.ToString() + " (Max Level)";

        if (Globals.PlayerNegotiation < 5)
            btnNegotiation.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text =
                "Negotiation: Lv" + Globals.PlayerNegotiation.ToString() + " (" + PriceNegotiation.ToString() + "XP)";
        else
            btnNegotiation.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text =
                "Negotiation: Lv" + Globals.PlayerNegotiation.ToString() + " (Max Level)";

        // Saving happens on every refresh, including the one from Start, before AgencyCode updates
        // its own view.
        Standard.ins.SC.Save();
        AC.UpdateStats();
    }

    public void IncreaseSpeed()
    {
        // Both the XP check and the cap check must pass. If either fails, nothing changes and no
        // message is shown.
        if ((Globals.XP >= PriceSpeed) && (Globals.PlayerSpeed < 5))
        {
            Globals.XP -= PriceSpeed;
            Globals.PlayerSpeed+=1;
            UpdateStats();
        }
    }

    public void IncreasePerception()
    {
        if ((Globals.XP >= PricePerception) && (Globals.PlayerPerception < 5))
        {
            Globals.XP -= PricePerception;
            Globals.PlayerPerception += 1;
            UpdateStats();
        }
    }

    public void IncreaseAim()
    {
        if ((Globals.XP >= PriceAim) && (Globals.PlayerAim < 5))
        {
            Globals.XP -= PriceAim;
            Globals.PlayerAim += 1;
            UpdateStats();
        }
    }

    public void IncreaseNegotiation()
    {
        if ((Globals.XP >= PriceNegotiation) && (Globals.PlayerNegotiation < 5))
        {
            Globals.XP -= PriceNegotiation;
            Globals.PlayerNegotiation += 1;
            UpdateStats();
        }
    }

}
