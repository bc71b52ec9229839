/*
 * Plays the attached AudioSource when this 2D body collides, louder and higher-pitched for faster
 * impacts. PlayTime counts seconds since the last sound and limits repeats of the same collision.
 */
using UnityEngine;

public class CollSound2D : MonoBehaviour
{
    AudioSource AS;
    public float VolAmp = 1;
    float SpeedLimit = 2;
    float impactspeed;
    float PlayTime = 10f;
    public float PlayTimeLimit = 0.5f;
    Collision2D prevColl;

    // Start is called before the first frame update
    void Start()
    {
        AS = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        if (PlayTime < 1)
            PlayTime += Time.deltaTime;
    }


    void OnCollisionEnter2D(Collision2D coll)
    {
        impactspeed = coll.relativeVelocity.magnitude;

        if ((PlayTime > PlayTimeLimit) || (coll != prevColl))
        {
            if (impactspeed > SpeedLimit)
            {
                // An impact speed of 9 with VolAmp 1 gives volume 0.2 and pitch 0.9125. Impacts at
                // speed 2 or below make no sound.
                AS.volume = Mathf.Clamp((impactspeed / 45) * VolAmp, 0, 2);
                AS.pitch = 0.8f + (impactspeed / 80);
                AS.Play();
                PlayTime = 0;
            }
        }
        prevColl = coll;
    }
}
