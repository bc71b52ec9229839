/*
 * Shows a territory's localized welcome header, description and portrait. It stores the localized
 * name in Standard.ins.LocParam.Item before looking up the header, and sets Tut[20 + id] to 1.
 */
using UnityEngine;
using TMPro;

public class WelcomeScreen : MonoBehaviour
{
    public TextMeshProUGUI Header;
    public TextMeshProUGUI Desc;
    public UnityEngine.UI.Image Img;
    public void SetDesc(TerritoryInfo territory)
    {
        print("Welcome to " + territory.Name);
        gameObject.SetActive(true);
        Standard.ins.LocParam.Item = GlobFunc.Loc("Territory/" + territory.Name);
        Header.text = GlobFunc.LocString("Territory/Welcome");
        Desc.text = GlobFunc.Loc("Territory/" + territory.Name + " Desc");

        Img.sprite = territory.Portrait;
        Globals.Tut[20 + territory.id] = 1;
    }
}
