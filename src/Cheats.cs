/*
 * Watches keystrokes for two typed codes, echoing each correct letter on CheatText and playing
 * click, wrong or success sounds. A completed NOCHEAT turns Globals.Cheats off. PERKMEUP unlocks
 * every perk, saves and refreshes the upgrade stats.
 */
using UnityEngine;
using TMPro;
using I2.Loc;
public class Cheats : MonoBehaviour
{
    AgencyCode AC;
    SaveCode SC;
    string[] cheatNo = { "n", "o", "c", "h", "e", "a", "t" };
    string[] cheatAllPerks = { "p", "e", "r", "k", "m", "e", "u", "p" };
    /// <summary>
    /// longestIndex is the progress of the code being typed, so only that code can advance; a value
    /// of 99 blocks both codes for the rest of a keypress after a mistake.
    /// </summary>
    int cheatNoIndex, cheatAllPerksIndex, longestIndex;
    public TextMeshProUGUI CheatText;
    float TextTimer;
    string laststr;
    AudioSource Audio;
    public AudioClip audio_click, audio_wrong, audio_success;
    // Start is called before the first frame update
    void Start()
    {
        AC = GameObject.Find("GameStuff").GetComponent<AgencyCode>();
        SC = GameObject.Find("StandardStuff").GetComponent<SaveCode>();
        Audio = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {

      
        if (Input.anyKeyDown)
        {
                // NOCHEAT only advances while Globals.Cheats is true.
                if (Input.GetKeyDown(cheatNo[cheatNoIndex]) && cheatNoIndex == longestIndex && Globals.Cheats)
                {
                TypeText(laststr + cheatNo[cheatNoIndex].ToUpper());
                    cheatNoIndex++;
                    longestIndex = cheatNoIndex;
                    PlaySound(1);
            }

                else
                {
                    // A wrong key only counts as a mistake if this code already had progress.
                    if (cheatNoIndex > 0)
                    {
                        PlaySound(2);
                    }
                    cheatNoIndex = 0;




                }





                if (Input.GetKeyDown(cheatAllPerks[cheatAllPerksIndex]) && cheatAllPerksIndex == longestIndex)
                {
                TypeText(laststr + cheatAllPerks[cheatAllPerksIndex].ToUpper());
                cheatAllPerksIndex++;
                    longestIndex = cheatAllPerksIndex;
                    PlaySound(1);

                }

                else
                {
                    if (cheatAllPerksIndex > 0)
                    {
                        PlaySound(2);
                    }
                    cheatAllPerksIndex = 0;

                }
            // Clears the block set by a mistake so the next key can start either code.
            if(longestIndex == 99)
            {
                longestIndex = 0;
            }




        }

        if (cheatNoIndex == cheatNo.Length && Globals.Cheats)
        {
            TypeText("NOCHEAT: All cheats disabled.");
            // PlaySound(3) sets Globals.Cheats to true, so the assignment to false has to follow
            // it.
            PlaySound(3);
            Globals.Cheats = false;
        }

        // PlaySound(3) also resets both indexes, so this block runs only once per completion.
        if (cheatAllPerksIndex == cheatAllPerks.Length)
        {
            TypeText("PERKMEUP: All Perks discovered.");
            Globals.Perks.Clear();
            for (int i = 0; i < Globals.PerksUnlocked.Length; i++)
            {
                Globals.PerksUnlocked[i] = 1;
            }
            SC.Save();
            AC.Upgrades.UpdateStats(true);
            PlaySound(3);
        }

        if (CheatText.text != null)
        {

            // The text clears 3 seconds after the last TypeText.
            if(TextTimer > 3)
            {
                CheatText.text = "";
            }
            else
            {
                TextTimer = TextTimer + Time.deltaTime;
            }
        }
    }
    void TypeText(string str)
    {
        laststr = str;
        CheatText.text = str;
        TextTimer = 0;
    }
    void PlaySound(int i)
    {
        if (i == 1)
        {
            Audio.clip = audio_click;
        }
        else if (i == 2)
        {
            Audio.clip = audio_wrong;
            TypeText("-");
            laststr = "";
            // Stops the second code's check from matching in the same keypress; Update resets this
            // to 0 at the end of that keypress.
            longestIndex = 99;
            

        }
        else if (i == 3)
        {
            Audio.clip = audio_success;
            longestIndex = 0;
            cheatNoIndex = 0;
            cheatAllPerksIndex = 0;
            laststr = "";
            Globals.Cheats = true;
        }
        Audio.Play();
    }
}
