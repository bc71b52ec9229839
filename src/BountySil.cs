/*
 * Animates the bounty silhouette. Start loads the active bounty's hat sprite and hides it, HatFlip
 * shows it with random launch speed and spin, and Update then moves it like a thrown object. Dust
 * plays the ground particles at GroundDustPoint.
 */
using UnityEngine;
using UnityEngine.UI;

public class BountySil : MonoBehaviour
{
    public ParticleSystem GroundDustPS;
    public RectTransform Hat;

    bool FlipHat;
    float hatX;
    float hatY;
    float hatRot;

    // Start is called before the first frame update
    void Start()
    {
        Hat.GetComponent<Image>().sprite = Globals.Bounties[Globals.ActiveBounty].Hat;
        Hat.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if(FlipHat)
        {
            Hat.eulerAngles += new Vector3(0, 0, hatRot * Time.deltaTime);
            // hatY falls by 160 per second each second, so a launch speed of 100 to 139 turns
            // downward in under a second.
            hatY -= (8 * 20) * Time.deltaTime;
            Hat.anchoredPosition += new Vector2(hatX * Time.deltaTime, hatY * Time.deltaTime);
        }
    }

    public void Dust()
    {
        GroundDustPS.transform.position = GameObject.Find("GroundDustPoint").transform.position;
        GroundDustPS.Play();
    }

    public void HatFlip()
    {
        Hat.gameObject.SetActive(true);
        hatX = Random.Range(10, 70);
        hatY = Random.Range(100, 140);
        hatRot = Random.Range(100, 400);
        FlipHat = true;
    }
}
