/*
 * Runs a bounty showdown from UnityEngine.UI elements, driven by a Mode string that SetMode
 * changes and Update reads each frame. Start loads the active bounty's sprites, clip size and
 * sounds from Globals.Bounties, and scales the bounty's Will or Aim by its one Trait using the
 * hour, date and weather from SFC. In "Convince", Update animates two progress bars: the player's
 * Info against the bounty's Will. Arrest follows only if Info is strictly higher; otherwise
 * SFC.BountyDraw is called. In "Draw", both sides fire on two-second cycles until one health drops
 * to 1 or less, and then SFC.Shoot or SFC.GetShot ends the fight.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class Confrontation : MonoBehaviour
{
    public SFCode SFC;
    public PlayerCode Player;
    public Bounty Bounty;
    /// <summary>
    /// SetMode sets this; Update reacts only to "Convince" and "Draw", and other values such as
    /// "Confront" leave it idle.
    /// </summary>
    public string Mode;
    /// <summary>
    /// Guards the end effects so they fire once: "convinced" after a won persuasion, "shotFired"
    /// after the duel result.
    /// </summary>
    string EndStage;

    /// <summary>
    /// Phase clock for Update. In Convince it advances at varying rates, so its value marks a stage
    /// rather than elapsed seconds.
    /// </summary>
    private float ConfrontTimer;

    /// <summary>
    /// Each shooter's timer counts up to 2, then that shooter fires or reloads and the timer
    /// restarts at 0; starting at -1 delays the first shot by one second.
    /// </summary>
    private float PlayerShootTimer;
    private float BountyShootTimer;

    public GameObject PROG;
    public TextMeshProUGUI ProgHeaderTxt;
    /// <summary>
    /// Parent rects of the two bar labels; their width is set equal to the value shown, so a value
    /// of 100 gives a 100-unit bar.
    /// </summary>
    private RectTransform ProgPlayer;
    public TextMeshProUGUI ProgPlayerTxt;
    private RectTransform ProgBounty;
    public TextMeshProUGUI ProgBountyTxt;
    private AudioSource ProgNote;

    public RectTransform PlayerHealthBar;
    public RectTransform BountyHealthBar;
    public float PlayerHealth;
    private float BountyHealth;

    private float PlayerHitChance;
    private float BountyHitChance;
    public GameObject[] ReloadIcon;

    /// <summary>
    /// Index 0 is the hunter and 1 the bounty. HurtTimer acts as a recoil speed that decays, and
    /// Hurt is the offset it builds up.
    /// </summary>
    private float[] Hurt = new float[2];
    private float[] HurtTimer = new float[2];

    /// <summary>
    /// A six-round player clip; an empty clip costs one full cycle to refill.
    /// </summary>
    private int PlayerClip = 6;
    private int BountyClip = 5;
    /// <summary>
    /// Start replaces this with the bounty's own GunClip.
    /// </summary>
    private int BountyClipFull = 5;
    private RectTransform Silhouettes;
    public RectTransform HunterPos;
    public RectTransform BountyPos;

    public GameObject SilBounty;
    private Animator SilBountyAC;
    public Image[] SilBountyGfx;

    public GameObject ShowdownBG;
    public Sprite[] BGsprites;

    public Transform[] GunfirePoint;
    public Transform[] Effects;
    public ParticleSystem[] GunfirePS;
    public ParticleSystem[] HurtPS;
    public SilText[] SilTexts;

    /// <summary>
    /// An empty string means no reply has been picked yet; the Convince phase picks one and keeps
    /// it.
    /// </summary>
    private string BountyReply = "";
    /// <summary>
    /// Caps the bounty bar's speed while it is below the player's value; raised to 2 at InfoLvl 5
    /// or more.
    /// </summary>
    private float progSpeedDefault = 1;
    public List<AudioClip> audioSwoosh;
    public AudioClip PlayerAudioCock;
    public List<AudioClip> PlayerAudioShoot;
    public AudioClip PlayerAudioReload;
    public List<AudioClip> PlayerAudioHurt;

    public AudioClip BountyAudioCock;
    public List<AudioClip> BountyAudioShoot;
    public AudioClip BountyAudioReload;
    public List<AudioClip> BountyAudioHurt;

    // Start is called before the first frame update
    void Start()
    {
        ProgPlayer = ProgPlayerTxt.transform.parent.GetComponent<RectTransform>();
        ProgBounty = ProgBountyTxt.transform.parent.GetComponent<RectTransform>();
        ProgNote = PROG.GetComponent<AudioSource>();

        // Both bars start empty and the whole progress panel stays hidden until Convince shows it.
        ProgPlayerTxt.text = "";
        ProgBountyTxt.text = "";
        ProgPlayer.sizeDelta = new Vector2(0, 20);
        ProgBounty.sizeDelta = new Vector2(0, 20);

        PROG.SetActive(false);

        SilBountyAC = SilBounty.GetComponent<Animator>();

        // Silhouette image n takes sprite n of the bounty, so the bounty's sprite list needs at
        // least as many entries as SilBountyGfx.
        for (int n = 0; n < SilBountyGfx.Length; n++)
        {
            SilBountyGfx[n].sprite = Globals.Bounties[Globals.ActiveBounty].sprites[n];
        }

        BountyClipFull = Globals.Bounties[Globals.ActiveBounty].GunClip;
        // A bounty with the "Bad gun" trait holds one round, so it must reload after every shot.
        if (Globals.Bounties[Globals.ActiveBounty].Trait == "Bad gun") { BountyClipFull = 1; }
        BountyClip = BountyClipFull;

        // Each branch tests a different value of the single Trait string, so at most one of these
        // multipliers applies. Night here means an hour above 21 or below 4.
        if (SFC.Hour > 21 || SFC.Hour < 4)
        {
            if (Globals.Bounties[Globals.ActiveBounty].Trait == "Afraid of the dark") { Bounty.Will *= 0.5f; }

            if (Globals.Bounties[Globals.ActiveBounty].Trait == "Night blindness") { Bounty.Aim *= 0.5f; }
        }
        if (Globals.Bounties[Globals.ActiveBounty].Trait == "Morning person" && SFC.Hour > 6 && SFC.Hour < 12)
        {
            Bounty.Will *= 1.5f;
        }
        if (Globals.Bounties[Globals.ActiveBounty].Trait == "Hates Mondays")
        {
            System.DateTime date = Globals.Date;
            if (date.DayOfWeek == System.DayOfWeek.Monday)
            {
                Bounty.Will *= 0.5f;
            }
        }
        if (Globals.Bounties[Globals.ActiveBounty].Trait == "Dust allergy" && SFC.WeatherType == 2 && SFC.WeatherTimer > 0)
        {
            Bounty.Will *= 0.5f;
        }
        if (Globals.Bounties[Globals.ActiveBounty].Trait == "Happy when it rains" && SFC.WeatherType == 1 && SFC.WeatherTimer > 0)
        {
            Bounty.Will *= 1.5f;
        }

        // The reload sound always comes from the bounty. The cock and hurt sounds replace the
        // inspector defaults only when the bounty defines them, and the hurt list is emptied so
        // its one sound is the only choice.
        BountyAudioReload = Globals.Bounties[Globals.ActiveBounty].SoundGunReload;
        if (Globals.Bounties[Globals.ActiveBounty].SoundGunCock != null)
        {
            BountyAudioCock = Globals.Bounties[Globals.ActiveBounty].SoundGunCock;
        }
        if (Globals.Bounties[Globals.ActiveBounty].SoundHurt != null)
        {
            BountyAudioHurt.Clear();
            BountyAudioHurt.Add(Globals.Bounties[Globals.ActiveBounty].SoundHurt);
        }
    }

    /// <summary>
    /// Mode is assigned only at the end, so the checks below still see the previous mode.
    /// </summary>
    public void SetMode(string str)
    {
        if (str == "Confront")
        {
            // Picks the backdrop sprite from SFC.Hour and the weather, then shows it together with
            // the bounty silhouette.
            SilBounty.SetActive(true);

            // Hours strictly between 18 and 21 or 3 and 6 use background 1, late night from 21 to 3
            // uses 2 and the rest use 0. Active weather of type 1 or 2 swaps in 3, or 4 at night.
            if ((SFC.Hour > 18 && SFC.Hour < 21) || (SFC.Hour > 3 && SFC.Hour < 6))
            {
                if (SFC.WeatherTimer > 0)
                {
                    if (SFC.WeatherType == 1 || SFC.WeatherType == 2)
                    {
                        ShowdownBG.GetComponent<Image>().sprite = BGsprites[3];
                    }
                    else
                    {
                        ShowdownBG.GetComponent<Image>().sprite = BGsprites[1];
                    }
                }
                else
                {
                    ShowdownBG.GetComponent<Image>().sprite = BGsprites[1];
                }
            }
            else if ((SFC.Hour >= 21 && SFC.Hour < 25) || (SFC.Hour >= 0 && SFC.Hour <= 3))
            {
                if (SFC.WeatherTimer > 0)
                {
                    if (SFC.WeatherType == 1 || SFC.WeatherType == 2)
                    {
                        ShowdownBG.GetComponent<Image>().sprite = BGsprites[4];
                    }
                    else
                    {
                        ShowdownBG.GetComponent<Image>().sprite = BGsprites[2];
                    }
                }
                else
                {
                    ShowdownBG.GetComponent<Image>().sprite = BGsprites[2];
                }
            }
            else
            {
                if (SFC.WeatherTimer > 0)
                {
                    if (SFC.WeatherType == 1 || SFC.WeatherType == 2)
                    {
                        ShowdownBG.GetComponent<Image>().sprite = BGsprites[3];
                    }
                    else
                    {
                        ShowdownBG.GetComponent<Image>().sprite = BGsprites[0];
                    }
                }
                else
                {
                    ShowdownBG.GetComponent<Image>().sprite = BGsprites[0];
                }
            }
            ShowdownBG.SetActive(true);
        }
        if (str == "Draw")
        {
            // Coming from Convince, the player starts at -1 and the bounty at 0, so the bounty
            // fires first at 2 seconds and the player at 3. From any other mode, the player fires
            // first.
            PlayerShootTimer = 0;
            BountyShootTimer = 0;
            if (Mode == "Convince")
            {
                PlayerShootTimer = -1;
            } else
            {
                BountyShootTimer = -1;
            }
            PlayerHealthBar.transform.parent.gameObject.SetActive(true);
            BountyHealthBar.transform.parent.gameObject.SetActive(true);

            // Health bar widths match health in units, and are clamped to 0 to 100 when drawn.
            PlayerHealth = 100;
            BountyHealth = 100;

            // Hit chances begin as the Aim percentages and are restored to them after each hit.
            PlayerHitChance = Player.Aim;
            BountyHitChance = Bounty.Aim;
        }
        Mode = str;
        // Resetting the clock makes the new mode start from its first phase.
        ConfrontTimer = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (Mode == "Convince")
        {
            // First second in real time. The note plays at zero volume here, and the next phase
            // only raises its volume and pitch.
            if (ConfrontTimer <= 1)
            {
                ConfrontTimer += Time.deltaTime;
                PROG.SetActive(true);
                ProgNote.Play();
                ProgNote.volume = 0;
            }
            if (ConfrontTimer > 1 && ConfrontTimer <= 2)
            {
                // The bar value is 100 times the progress past 1, so at 0.25 per second it grows
                // 25 units a second, or 50 at InfoLvl 5 or more.
                float ispeed = 0.25f;
                if (SFC.InfoLvl >= 5) { ispeed = 0.5f; }
                ConfrontTimer += ispeed * Time.deltaTime;

                float txt = Mathf.Clamp(100 * (ConfrontTimer - 1), 0, SFC.Info);
                if (txt < SFC.Info)
                {
                    ProgPlayerTxt.text = Mathf.RoundToInt(txt).ToString();
                    ProgPlayer.sizeDelta = new Vector2(txt, 35);
                    ProgNote.volume = 0.8f;
                    // Pitch rises with the bar: at 50 it is 0.7 + 0.5 = 1.2.
                    ProgNote.pitch = 0.7f + txt * 0.01f;
                } else
                {
                    ProgPlayerTxt.text = Mathf.RoundToInt(SFC.Info).ToString();
                    ProgPlayer.sizeDelta = new Vector2(SFC.Info, 35);
                    ProgNote.volume = 0;
                    // Once the bar reaches Info the timer skips ahead to 1.85, leaving 0.15 of the
                    // phase, about 0.6 s at the slow rate, before the slide.
                    if (ConfrontTimer < 1.85f) { ConfrontTimer = 1.85f; }
                }
            }
            if (ConfrontTimer > 2 && ConfrontTimer <= 3)
            {
                ConfrontTimer += 1f * Time.deltaTime;
                // The player bar slides right so that it ends flush at 100. With Info 60 it moves
                // to x = 40, and because Lerp clamps t, the slide finishes when the timer reaches
                // 2.5.
                ProgPlayer.anchoredPosition = new Vector2(Mathf.Lerp(0, 100-SFC.Info, (ConfrontTimer - 2) * 2), 0);
            }
            if (ConfrontTimer > 3 && ConfrontTimer <= 7)
            {
                // The bounty bar starts at 3.1, so it stays empty for the first 0.1 of the phase.
                float txt = Mathf.Clamp(100 * (ConfrontTimer - 3.1f), 0, Bounty.Will);
                float progSpeed = 1;

                if (BountyReply == "")
                {
                    if (SFC.InfoLvl < 2)
                    {
                        // Random.Range with int bounds excludes the upper one, giving keys 01 to
                        // 03 here and 01 to 05 for the doubt replies.
                        BountyReply = ("Confrontation/BountyReplyMock" + Random.Range(1, 4).ToString("00"));
                    }
                    else if (SFC.InfoLvl >= 5)
                    {
                        BountyReply = "Confrontation/BountyReplyPanic";
                        progSpeedDefault = 2;
                    }
                    else
                    {
                        BountyReply = "Confrontation/BountyReplyDoubt" + Random.Range(1, 6).ToString("00");
                    }
                }

                if (txt < SFC.Info)
                {
                    // The bounty bar slows as it nears the player's value. With Info 70, bar 63
                    // and the default speed of 1, the speed is 7 / 14 = 0.5, and it never falls
                    // below 0.3. Once the bar passes Info, the speed stays at 1, not at the
                    // default.
                    progSpeed = Mathf.Clamp(progSpeedDefault * (Mathf.Abs(SFC.Info - txt) / 14), 0.3f, progSpeedDefault);
                }

                ConfrontTimer += 0.25f * progSpeed * Time.deltaTime;

                if (txt < Bounty.Will)
                {
                    // The reply prompt is reset on every frame while the bounty bar is still
                    // growing.
                    SFC.SetPrompt2(GlobFunc.LocString(BountyReply), TextAlignmentOptions.Right);

                    
                    ProgBountyTxt.text = Mathf.RoundToInt(txt).ToString();
                    ProgBounty.sizeDelta = new Vector2(txt, 35);
                    ProgNote.volume = 0.8f;
                    ProgNote.pitch = 0.7f + txt * 0.01f;
                } else
                {
                    ProgBountyTxt.text = Mathf.RoundToInt(Bounty.Will).ToString();
                    ProgBounty.sizeDelta = new Vector2(Bounty.Will, 35);
                    ProgNote.volume = 0;
                    // After the bar reaches Will, the timer jumps to 6.75, leaving 0.25 of the
                    // phase before the result.
                    if (ConfrontTimer < 6.75f) { ConfrontTimer = 6.75f; }
                }
            }
            if (ConfrontTimer > 7)
            {
                ConfrontTimer += Time.deltaTime;
                PROG.SetActive(false);

                // Info must strictly exceed Will, so a tie counts as a failure.
                if (SFC.Info > Bounty.Will)
                {
                    if (EndStage != "convinced")
                    {
                        Standard.ins.LocParam.Pronoun = GlobFunc.Loc("pronoun_" + Globals.Bounties[Globals.ActiveBounty].Pronoun);
                        SFC.SetPrompt2(GlobFunc.LocString("Confrontation/ConvinceSuccess"), TextAlignmentOptions.Center);

                        SilBountyAC.SetInteger("state", 21);
                        GunfirePoint[1].GetChild(0).GetComponent<AudioSource>().clip = audioSwoosh[Random.Range(0,audioSwoosh.Count)];
                        GunfirePoint[1].GetChild(0).GetComponent<AudioSource>().Play();
                        EndStage = "convinced";
                    }
                } else
                {
                    // Unlike success, the failure prompt has no EndStage guard and is set again
                    // every frame.
                    SFC.SetPrompt2(GlobFunc.LocString("Confrontation/ConvinceFail"), TextAlignmentOptions.Center);
                }
            }
            // After two more seconds the bars are cleared and the outcome is handed to SFC. This
            // block runs on every frame that the timer stays above 9 in this mode.
            if (ConfrontTimer > 9)
            {
                ProgPlayerTxt.text = "";
                ProgBountyTxt.text = "";
                ProgPlayer.sizeDelta = new Vector2(0, 20);
                ProgBounty.sizeDelta = new Vector2(0, 20);

                if (SFC.Info > Bounty.Will)
                {
                    SFC.Arrest();
                } else
                {
                    SFC.BountyDraw();
                }
            }
            
        }
        if (Mode == "Draw")
        {
            for (int i = 0; i < 2; i++)
            {
                // The shot and hurt effects follow the muzzle points as they move with the
                // silhouettes.
                Effects[i].transform.position = GunfirePoint[i].position;
            }

            // The duel clock is not advanced while both shooters are standing. The fight ends only
            // when the clock is set to 6.65 below.
            if (ConfrontTimer < 1)
            {
                // Between 1.1 and 2 the shooter shows the reload, whose sound starts once, or raises
                // the gun with a swoosh. The cock sound plays once after the swoosh ends.
                if (PlayerShootTimer > 1.1f && PlayerShootTimer < 2)
                {
                    // The reload sound starts once, because the clip is replaced only when it
                    // differs from the reload clip.
                    if (PlayerClip == 0)
                    {
                        ReloadIcon[0].SetActive(true);
                        if (GunfirePoint[0].GetChild(0).GetComponent<AudioSource>().clip != PlayerAudioReload)
                        {
                            GunfirePoint[0].GetChild(0).GetComponent<AudioSource>().clip = PlayerAudioReload;
                            GunfirePoint[0].GetChild(0).GetComponent<AudioSource>().Play();
                        }
                    }
                    else if (SFC.HunterACclip != 22)
                    {
                        ReloadIcon[0].SetActive(false);
                        SFC.HunterACclip = 22;
                        GunfirePoint[0].GetChild(0).GetComponent<AudioSource>().clip = audioSwoosh[Random.Range(0, audioSwoosh.Count)];
                        GunfirePoint[0].GetChild(0).GetComponent<AudioSource>().Play();
                    }
                    else if (GunfirePoint[0].GetChild(0).GetComponent<AudioSource>().clip != PlayerAudioCock && !GunfirePoint[0].GetChild(0).GetComponent<AudioSource>().isPlaying)
                    {
                        GunfirePoint[0].GetChild(0).GetComponent<AudioSource>().clip = PlayerAudioCock;
                        GunfirePoint[0].GetChild(0).GetComponent<AudioSource>().Play();
                    }
                }
                if (BountyShootTimer > 1.1f && BountyShootTimer < 2)
                {
                    if (BountyClip == 0)
                    {
                        ReloadIcon[1].SetActive(true);
                        if (GunfirePoint[1].GetChild(0).GetComponent<AudioSource>().clip != BountyAudioReload)
                        {
                            GunfirePoint[1].GetChild(0).GetComponent<AudioSource>().clip = BountyAudioReload;
                            GunfirePoint[1].GetChild(0).GetComponent<AudioSource>().Play();
                        }
                    }
                    else if (SilBountyAC.GetInteger("state") != 22)
                    {
                        ReloadIcon[1].SetActive(false);
                        SilBountyAC.SetInteger("state", 22);
                        GunfirePoint[1].GetChild(0).GetComponent<AudioSource>().clip = audioSwoosh[Random.Range(0, audioSwoosh.Count)];
                        GunfirePoint[1].GetChild(0).GetComponent<AudioSource>().Play();
                    }
                    else if (GunfirePoint[1].GetChild(0).GetComponent<AudioSource>().clip != BountyAudioCock && !GunfirePoint[1].GetChild(0).GetComponent<AudioSource>().isPlaying)
                    {
                        GunfirePoint[1].GetChild(0).GetComponent<AudioSource>().clip = BountyAudioCock;
                        GunfirePoint[1].GetChild(0).GetComponent<AudioSource>().Play();
                    }
                }

                // Each shooter cycles independently. The timer rises to 2, then either fires one
                // round or spends the turn reloading, and restarts at 0.
                if (PlayerShootTimer < 2)
                {
                    PlayerShootTimer += Time.deltaTime;
                }
                else
                {
                    if (PlayerClip > 0)
                    {
                        SFC.HunterACclip = 22;
                        GunfirePS[0].Play();
                        GunfirePoint[0].GetChild(2).GetComponent<AudioSource>().clip = PlayerAudioShoot[Random.Range(0, PlayerAudioShoot.Count)];
                        GunfirePoint[0].GetChild(2).GetComponent<AudioSource>().Play();
                        // Random.Range(0, 100) returns 0 to 99, so a hit chance of 40 hits on 40
                        // of the 100 values. Each miss adds 5: two misses take 40 to 50, and a hit
                        // resets it to Aim.
                        if (PlayerHitChance > Random.Range(0, 100))
                        {
                            // The player always deals 20 damage, while the bounty deals its
                            // GunDmg.
                            BountyHealth -= 20;
                            Ouch(1, 0.4f, true);
                            PlayerHitChance = Player.Aim;
                        }
                        else
                        {
                            PlayerHitChance += 5;
                        }
                        PlayerClip--;
                    }
                    else
                    {
                        // Reloading uses the whole cycle, and no shot is fired this turn.
                        SFC.HunterACclip = 23;
                        PlayerClip = 6;
                    }

                    PlayerShootTimer = 0;
                }
                if (BountyShootTimer < 2)
                {
                    BountyShootTimer += Time.deltaTime;
                }
                else
                {
                    if (BountyClip > 0)
                    {
                        SilBountyAC.SetInteger("state",22);
                        GunfirePS[1].Play();
                        GunfirePoint[1].GetChild(2).GetComponent<AudioSource>().clip = BountyAudioShoot[Random.Range(0, BountyAudioShoot.Count)];
                        GunfirePoint[1].GetChild(2).GetComponent<AudioSource>().Play();
                        if (BountyHitChance > Random.Range(0, 100))
                        {
                            PlayerHealth -= Globals.Bounties[Globals.ActiveBounty].GunDmg;
                            Ouch(0, 0.4f, true);
                            BountyHitChance = Bounty.Aim;
                        } else
                        {
                            BountyHitChance += 5;
                        }
                        BountyClip--;
                    }
                    else
                    {
                        SilBountyAC.SetInteger("state", 23);
                        BountyClip = BountyClipFull;
                    }
                    
                    BountyShootTimer = 0;
                }
                PlayerHealthBar.sizeDelta = new Vector2(Mathf.Clamp(PlayerHealth, 0, 100), 12);
                BountyHealthBar.sizeDelta = new Vector2(Mathf.Clamp(BountyHealth, 0, 100), 12);

                // Ending at 6.65 leaves a pause of about 0.35 s at real time before the result at
                // 7.
                if (PlayerHealth <= 1 || BountyHealth <= 1)
                {
                    ConfrontTimer = 6.65f;
                }
            }

            if (ConfrontTimer > 6 && ConfrontTimer < 7)
            {
                ConfrontTimer += Time.deltaTime;
            }


            if (ConfrontTimer >= 7)
            {
                ConfrontTimer += Time.deltaTime;
                PROG.SetActive(false);

                if (EndStage != "shotFired")
                {
                    PlayerHealthBar.transform.parent.gameObject.SetActive(false);
                    BountyHealthBar.transform.parent.gameObject.SetActive(false);

                    // Equal health falls to the else branch, so a tie is reported as a loss.
                    if (BountyHealth < PlayerHealth)
                    {
                        Standard.ins.LocParam.Pronoun = GlobFunc.Loc("pronoun_" + Globals.Bounties[Globals.ActiveBounty].Pronoun);
                        SFC.SetPrompt2(GlobFunc.LocString("Confrontation/DrawSuccess"), TextAlignmentOptions.Center);

                        if (SilBountyAC.GetInteger("state") != 25)
                        {
                            SilBountyAC.SetInteger("state", 25);
                        }
                        // The final reaction plays the hurt sound louder and without blood.
                        Ouch(1,0.8f,false);
                    }
                    else
                    {
                        SFC.SetPrompt2(GlobFunc.LocString("Confrontation/DrawFail"), TextAlignmentOptions.Center);
                        SFC.HunterACclip = 25;
                        Ouch(0, 0.8f, false);
                    }
                    EndStage = "shotFired";
                }
            }
            if (ConfrontTimer > 9)
            {
                // This uses the same strict comparison as the result above, so a tie leads to
                // GetShot.
                if (PlayerHealth > BountyHealth)
                {
                    SFC.Shoot();
                }
                else
                {
                    SFC.GetShot();
                }
            }

            // HurtTimer works as a recoil speed that loses 1200 per second. A bounty hit sets 200,
            // which lasts about 0.17 s and moves the silhouette roughly 17 units. Hurt is never
            // reset, so the offset stays.
            for (int i = 0; i < Hurt.Length; i++)
            {
                if (HurtTimer[i]>0)
                {
                    Hurt[i] += HurtTimer[i] * Time.deltaTime;
                    HurtTimer[i] -= 1200 * Time.deltaTime;
                }
            }
            // The hunter is pushed left from 0, and the bounty right from 400.
            HunterPos.anchoredPosition = new Vector2(-Hurt[0], 60);
            BountyPos.anchoredPosition = new Vector2(400+Hurt[1], 60);
        }
    }

    /// <summary>
    /// Plays hurt feedback for side i (0 is the hunter, 1 is the bounty) on child 3 of its muzzle
    /// point. It colours the health bar and starts the recoil from the current health, so callers
    /// lower health first.
    /// </summary>
    private void Ouch(int i, float vol = 0.8f, bool blood = true)
    {
        GunfirePoint[i].GetChild(3).GetComponent<AudioSource>().volume = vol;
        if (i==0)
        {
            GunfirePoint[i].GetChild(3).GetComponent<AudioSource>().clip = PlayerAudioHurt[Random.Range(0, PlayerAudioHurt.Count)];

            if (PlayerHealth < 50)
            {
                // The bar switches to the warning colour once health is under 50; nothing here
                // switches it back.
                PlayerHealthBar.GetComponent<Image>().color = Standard.ins.Colors[1];
            }
            if (PlayerHealth > 0)
            {
                // Hunter recoil scales with the bounty's damage: GunDmg 20 gives 200, the same as
                // a bounty hit.
                HurtTimer[0] = Globals.Bounties[Globals.ActiveBounty].GunDmg * 10;
            }
        } else
        {
            GunfirePoint[i].GetChild(3).GetComponent<AudioSource>().clip = BountyAudioHurt[Random.Range(0, BountyAudioHurt.Count)];
            if (BountyHealth < 50)
            {
                BountyHealthBar.GetComponent<Image>().color = Standard.ins.Colors[1];
            }
            if (BountyHealth > 0)
            {
                HurtTimer[1] = 200;
            }
            
        }
        GunfirePoint[i].GetChild(3).GetComponent<AudioSource>().Play();

        if (blood)
        {
            HurtPS[i].Play();
        }
    }
}
