/*
 * Rolls distinct random perks, reveals their slices one per second, then shows the Continue and
 * reroll buttons. Roll fills Globals.Perks and resets the reveal state. Update drives the reveal
 * through StateTimer and Interval, and Confirm saves and starts the game scene.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

public class PerkScene : MonoBehaviour
{
    float StateTimer = 0;
    int Rerolls;
    public Transform RerollBtn;
    
    public MenuInteract BtnsMI;
    string State = "Picking";
    int Interval = 1;
    public PerkSlice[] PS;
    public TextMeshProUGUI HeaderDesc;
    public TextMeshProUGUI Header;
    public GameObject BtnsCanvas;

    void Start()
    {


        Standard.ins.ShowBtns("");
        Rerolls = Globals.PerksReroll;
        if (Globals.PerksCount <= 1){ Standard.ins.LocParam.Num = Globals.PerksCount; HeaderDesc.text = GlobFunc.LocString("PerkSelect/YouveUnlocked"); }else{  HeaderDesc.text = ""; }
               
        if (Globals.PerksCount > 1){Header.text = GlobFunc.LocString("PerkSelect/YourPerks").ToUpper(); }else{Header.text = GlobFunc.LocString("PerkSelect/YourPerk").ToUpper(); }
        Roll();
        Cursor.visible = false;
    }

    void Update()
    {
        if (State == "Picking")
        {
            if (StateTimer < 10f)
            {
                StateTimer += Time.deltaTime;
                // Interval is the next slice number and also its reveal time in seconds. With 3
                // perks, slices appear at 1, 2 and 3 s; past 4 s the timer jumps to 9, so Done
                // follows about a second later.
                if (StateTimer > Interval)
                {
                    if (Interval < Globals.PerksCount + 1)
                    {
                        PS[Interval - 1].Reveal();
                        Interval += 1;
                    }
                    else
                    {
                        StateTimer = 9f;
                        Interval = 100;
                    }
                }
            }
            else
            {
                if (Rerolls > 0)
                {
                    // The label shows the rerolls left before this one is spent, and then the
                    // count drops; when none remain, the button is destroyed.
                    RerollBtn.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text = GlobFunc.LocString("PerkSelect/Reroll")+" (" + Rerolls.ToString() + ")";
                    Rerolls -= 1;
                }
                else
                {
                    Destroy(RerollBtn.gameObject);
                }
                Standard.ins.ShowBtns("Continue");
                BtnsCanvas.SetActive(true);
                State = "Done";
            }
        }
    }

    public void Roll()
    {
        
        Globals.Perks = new List<int>(){};
        BtnsCanvas.SetActive(false);
        for (int i = 0; i < PS.Length; i++)
        {
            if (i < Globals.PerksCount)
            {
                int rnd = Random.Range(0, Standard.ins.Perks.Count);
                // Redraws until the index is unused, which keeps the perks distinct; this needs at
                // least PerksCount entries in Standard.ins.Perks.
                while (Globals.Perks.Contains(rnd))
                {
                    rnd = Random.Range(0, Standard.ins.Perks.Count);
                }
                PS[i].Hide(); PS[i].SetSlice(rnd); Globals.Perks.Add(rnd);
                Globals.PerksUnlocked[rnd] = 1;
            }
            else
            {
                PS[i].gameObject.SetActive(false);
            }
            PS[i].Hide();
        }
        StateTimer = 0;Interval = 1; State = "Picking";
        print ("Rolling perks: "+Globals.Perks.Count);
    }

    public void Confirm()
    {
        Standard.ins.SC.Save();
        Standard.ins.ChangeScene("Game");
    }
}
