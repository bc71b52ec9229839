/*
 * Plays a hunter silhouette's effects: Dust moves the ground-dust particles to the
 * "GroundDustPoint" object and plays them, and HatFlip reveals the hat and launches it.
 */
using UnityEngine;

public class HunterSil : MonoBehaviour
{
    public ParticleSystem GroundDustPS;
    public RectTransform Hat;




    private bool FlipHat;
    private float hatX;
    private float hatY;
    private float hatRot;

    private void Start()
    {
        Hat.gameObject.SetActive(false);
    }

    private void Update()
    {
        if (FlipHat)
        {
            Hat.eulerAngles += new Vector3(0, 0, hatRot * Time.deltaTime);
            hatY -= 160 * Time.deltaTime;
            // hatY loses 160 per second, so the hat rises, then falls, while drifting left and
            // spinning at its fixed rate.
            Hat.anchoredPosition +=  new Vector2(hatX * Time.deltaTime, hatY * Time.deltaTime);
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

        // Integer Random.Range excludes its upper bound: drift 10..69, lift 100..139, spin
        // 100..399 degrees per second.
        hatX = -Random.Range(10, 70);
        hatY = Random.Range(100, 140);
        hatRot = -Random.Range(100, 400);

        FlipHat = true;
    }
}
