/*
 * Runs the perk wheel. Setup puts eight random unowned perks on the slices, the player can nudge
 * the wheel while inspecting, and Spin starts a physics spin. FixedUpdate moves the State string
 * from "StartSpin" to "Spinning" and slows the wheel with angular drag. Once the wheel stops, it
 * picks the slice under RayPos, adds its perk to Globals.Perks and opens the upgrades menu about
 * two seconds later.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using InControl;
using UnityEngine.SceneManagement;
public class Perks : MonoBehaviour
{
    public Rigidbody2D WheelRB;
    RaycastHit2D RayHit;
    public Transform RayPos;
    public LayerMask SliceLayer;
    public TextMeshProUGUI MessageOver, Message, Title;
    public PerkSlice[] Slices;
    public GameObject Btns;
    float InspectSpeed = 1500000, timer;
    string State = "inspect";
    public List<int> perkNum = new List<int>();
    int finalPerkNum = -1;
    public GameObject FinalBG;
    int finalSliceNum;
    public GameObject Upgrades;
    AudioSource AS;
    private void Start()
    {
        AS = GetComponent<AudioSource>();

    }
    public void Setup()
    {
        State = "inspect";
        timer = 0;
        finalPerkNum = -1;
        WheelRB.angularDrag = 3f;
        int TotalSize = Standard.ins.Perks.Count;

        
        perkNum = new List<int>();


        for(int i=0; i <8; i++)
        {
            int randPerkNum = UnityEngine.Random.Range(0, TotalSize);
            // Rejects perks already on the wheel or already owned, so at least eight others must
            // exist for the loop to end.
            while(perkNum.Contains(randPerkNum) || Globals.Perks.Contains(randPerkNum))
            {
                randPerkNum = UnityEngine.Random.Range(0, TotalSize);
            }
            perkNum.Add(randPerkNum);
            Slices[i].SetSlice(randPerkNum);
            Slices[i].gameObject.SetActive(true);
            // Slice icons start at 0.1 scale; the winner is later raised to 0.2.
            Slices[i].transform.GetChild(0).GetComponent<RectTransform>().localScale = new Vector3(0.1f, 0.1f,1);
        }

        FinalBG.SetActive(false);
        MessageOver.text = "You've reached level " + Globals.PlayerLvl.ToString() + ",\r\ntime to spin the";

        Message.gameObject.SetActive(true);
        Title.gameObject.SetActive(true);
        Btns.SetActive(true);
    }
    void FixedUpdate()
    {
        if (State == "StartSpin")
        {
            // One impulse per spin, applied in the physics step after Spin; the state change keeps
            // it from repeating.
            WheelRB.AddTorque(Random.Range(2000000, 2700000) * Time.unscaledDeltaTime, ForceMode2D.Impulse);
            State = "Spinning";
            Message.gameObject.SetActive(false);
            Btns.SetActive(false);
            AS.Play();
        }

        if (State == "inspect")
        {
            // The InControl actions are used as booleans here, pushing the wheel one way or the
            // other.
            if ((Globals.actions.MenuLeft))
            {
                WheelRB.AddTorque(InspectSpeed * Time.deltaTime);
            }
            if ((Globals.actions.MenuRight))
            {
                WheelRB.AddTorque(-InspectSpeed * Time.deltaTime);
            }
           
        }


        if (State == "Spinning")
        {
            // Volume rises as the wheel slows: 100 degrees per second gives 0.1, and a stopped
            // wheel gives 0.3.
            AS.volume = (150f - WheelRB.angularVelocity) * 0.002f;

            // Light drag lets the wheel coast; below 10 degrees per second the heavier drag brings
            // it to rest.
            if (WheelRB.angularVelocity < 10f)
            {
                WheelRB.angularDrag = 1f;
            }
            else
            {
                WheelRB.angularDrag = 0.12f;
            }

            if (finalPerkNum == -1)
            {
                // Waits for an exact stop, then another 0.25 seconds before picking.
                if (Mathf.Abs(WheelRB.angularVelocity) == 0)
                {
                    if (timer < 0.25f)
                    {
                        timer = timer + Time.deltaTime;
                    }
                    else
                    {
                        // A zero direction makes this a point test at RayPos. The hit collider's
                        // sibling index picks the slice, so the slice objects must be ordered as
                        // in Slices.
                        RayHit = Physics2D.Raycast(RayPos.position, Vector2.zero, 100f, SliceLayer);
                        finalSliceNum = RayHit.collider.transform.GetSiblingIndex();
                        Slices[finalSliceNum].transform.GetChild(0).GetComponent<RectTransform>().localScale = new Vector3(0.2f, 0.2f, 1);
                        finalPerkNum = Slices[finalSliceNum].id;
                        Globals.Perks.Add(finalPerkNum);
                        AS.Stop();
                        GameObject.Find("Sounds").GetComponent<Sounds>().PlayAudioClip(8);
                        for (int i = 0; i < Slices.Length; i++)
                        {
                            if (i != finalSliceNum)
                            {
                                Slices[i].gameObject.SetActive(false);
                            }
                        }
                        FinalBG.SetActive(true);
                        MessageOver.text = "";
                        Title.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                // timer is not reset after the pick, so the upgrades menu opens when it reaches 2,
                // about 1.75 seconds later.
                if (timer < 2f)
                {
                    timer = timer + Time.deltaTime;
                }
                else
                {
                    Upgrades.SetActive(true);
                    Upgrades.GetComponent<UpgradesMenu02>().UpdateStats(true);
                    gameObject.SetActive(false);
                    State = "inspect";
                }
            }
        }
    }

    void Update()
    {
    }

    public void Spin()
    {
        print("spinning");
        // Starting from rest makes the spin's speed depend only on the random impulse.
        WheelRB.angularVelocity = 0;
        State = "StartSpin";
    }
}
