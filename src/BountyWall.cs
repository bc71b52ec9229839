/*
 * Shows a poster on the wall for each caught bounty. Posters are filled in the order of
 * Globals.CaughtBounties with the bounty's name, image and a status stamp taken from StatImg.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class BountyWall : MonoBehaviour
{
    public Sprite[] StatImg;
    public GameObject[] Posters;
    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < Posters.Length; i++)
        {
            Posters[i].SetActive(false);
        }
        for (int i = 0; i < Globals.CaughtBounties.Count; i++)
        {
            Posters[i].SetActive(true);
            // The tilt is a whole number of tenths from -2.0 to 1.9 degrees. Posters must have at
            // least as many entries as CaughtBounties.
            Posters[i].GetComponent<RectTransform>().eulerAngles = new Vector3(0, 0, Random.Range(-20, 20) * 0.1f);
            Posters[i].transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = GlobFunc.Loc("Bounty/" + Globals.Bounties[Globals.CaughtBounties[i]].Name);
            Posters[i].transform.GetChild(1).GetComponent<Image>().sprite = Globals.Bounties[Globals.CaughtBounties[i]].Img;
            Posters[i].transform.GetChild(2).GetComponent<Image>().sprite = StatImg[Globals.Bounties[Globals.CaughtBounties[i]].Status];
        }
    }
}
