/*
 * Plays an AudioSource that can loop between two times and fade its volume in or out over about
 * one second of game time. Start records the source's volume as the full level. Play, FadeIn and
 * FadeOut set the state string and the fade timer. Update scales the volume each frame and stops
 * the source when a fade-out reaches zero.
 */
using UnityEngine;

public class AudioLoop : MonoBehaviour
{
    public AudioSource AS;
    public float[] LoopTime;
    float Volume = 1;
    float fadeTimer = 1;
    public string state = "stop";

    // Start is called before the first frame update
    void Start()
    {
        Volume = AS.volume;
    }

    // Update is called once per frame
    void Update()
    {
        // LoopTime is read as a start and end pair: once playback passes LoopTime[1] it jumps back
        // to LoopTime[0], so a non-empty array needs at least two entries.
        if (AS.isPlaying && LoopTime.Length > 0)
            if (AS.time > LoopTime[1])
            {
                AS.time = LoopTime[0];
            }

        if (state == "fadeIn")
        {
            if (fadeTimer < 1)
            {
                fadeTimer += Time.deltaTime;
                AS.volume = Volume * fadeTimer;
            }
            else
                state = "playing";
        }

        // The fade-out scales from the volume saved in Start, e.g. 0.8 × 0.5 gives 0.4 halfway
        // through, and ends by stopping the source and setting state to "stop".
        if (state == "fadeOut")
        {
            if (fadeTimer > 0)
            {
                fadeTimer -= Time.deltaTime;
                AS.volume = Volume * fadeTimer;
            }
            else
            {
                AS.Stop();
                state = "stop";
            }
        }
    }

    public void Play()
    {
        state = "playing";
        AS.Play();
        AS.volume = Volume;
    }

    public void FadeIn()
    {
        state = "fadeIn";
        AS.Play();
        fadeTimer = 0;
    }

    public void FadeOut()
    {
        state = "fadeOut";
        fadeTimer = 1;
    }
}
