/*
 * Sleep grants 15 energy, or 30 with perk 4. Start writes that amount and a 4-hour cost into the
 * button label, and removes the give-up button once Ending is above 1. Each frame the energy
 * preview bar is as wide as SleepEnergy while menu index 0 is selected, and zero otherwise.
 */
using UnityEngine;
using TMPro;

public class CampScreen : MonoBehaviour
{
    public MenuInteract MI;
    public RectTransform EnergyAdd;
    public TextMeshProUGUI CampSleepBtnTxt;
    float SleepEnergy = 15;
    public GameObject GiveUpBtn;
    // Start is called before the first frame update
    void Start()
    {
        if (Globals.Perks.Contains(4))
        {
            SleepEnergy = 30;
        }
        CampSleepBtnTxt.text = "(+" + SleepEnergy.ToString("0") + " " + GlobFunc.LocString("Game/Energy") + " / -4 " + GlobFunc.LocString("unit_hour") + ")";
        if (Globals.Ending > 1)
        {
            Destroy(GiveUpBtn);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (MI.IndNum == 0)
        {
            EnergyAdd.sizeDelta = new Vector2(SleepEnergy, 15);
        }
        else
        {
            EnergyAdd.sizeDelta = new Vector2(0, 15);
        }
    }

    public void Close()
    {
        EnergyAdd.sizeDelta = new Vector2(0, 15);
    }
}
