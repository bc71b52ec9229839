/*
 * Reveals the unlocked perk cards in random order, then freezes them and lets Close return to the
 * menu canvas. Update draws unvisited cards at random, showing unlocked ones 0.2 seconds apart and
 * passing over locked ones one per frame. It then uses Timer values 80 and 90 as stages for a
 * final 0.6-second wait before disabling the card animators.
 */
using UnityEngine;

public class PerkView : MonoBehaviour
{
    public PerkSlice[] PS;
    public GameObject MenuCanvas;
    int processed;
    float Timer;
    /// <summary>
    /// Holds one flag per card, so PS must have at most 15 entries.
    /// </summary>
    private int[] cardDone = new int[15];
    // Start is called before the first frame update
    void Start()
    {

    }
    public void Populate()
    {
        for (int i = 0; i < PS.Length; i++)
        {

            if (Globals.PerksUnlocked[i] == 1)
            {
                PS[i].SetSlice(i);
                PS[i].Reveal();
            }
        }
    }
    // Update is called once per frame
    public void Update()
    {
        if (processed < PS.Length)
        {
            if (Timer < 0.2f)
            {
                Timer = Timer + (1f * Time.deltaTime);
            }
            else
            {
                int CardNum = UnityEngine.Random.Range(0, PS.Length);
                // Redraws until an unvisited card comes up; one always exists while processed is
                // below PS.Length.
                while(cardDone[CardNum] == 1)
                {
                    CardNum = UnityEngine.Random.Range(0, PS.Length);
                }

                if (Globals.PerksUnlocked[CardNum] == 1)
                {
                    PS[CardNum].SetSlice(CardNum);
                    PS[CardNum].Reveal();

                    // Only an unlocked card restarts the wait; a locked one leaves Timer at 0.2 or
                    // more, so the next card is drawn on the next frame.
                    Timer = 0;
                }
                
                
                cardDone[CardNum] = 1;
               
                processed++;
            }
        }
        else
        {
            if (Timer < 80f)
            {
                Timer = 80f;
            }
            else
            {
                if (Timer < 80.6f)
                {
                    Timer = Timer + (1f * Time.deltaTime);
                }
                else
                {
                    if (Timer < 90f)
                    {
                        for (int i = 0; i < PS.Length; i++)
                        {
                            PS[i].DisableAC();
                        }

                        Timer = 90f;
                    }
                   
                }
                
            }
        }
    }


    public void Close()
    {
        // Only closes after every card is processed and the animators are disabled, which Timer
        // reaching 90 marks.
        if(processed == PS.Length && Timer >= 90f)
        {
            gameObject.SetActive(false);
            MenuCanvas.SetActive(true);
        }
    }
}
