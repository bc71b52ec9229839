/*
 * Plays one clip picked at random from Clips on this object's AudioSource, right at start if
 * PlayOnStart is set.
 */
using UnityEngine;
using UnityEngine.Events;

public class RandomSound : MonoBehaviour
{
    public bool PlayOnStart;
    public AudioSource AS;
    public AudioClip[] Clips;
    void Start()
    {
        AS = GetComponent<AudioSource>();
        if (PlayOnStart) { Play(); }
    }

    public void Play()
    {
        AS.clip = Clips[Random.Range(0, Clips.Length)];
        AS.Play();
    }

}
