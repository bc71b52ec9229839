using UnityEngine;

/// <summary>
/// Menu sound effects on the "Sounds" object: PlayAudioClip(i) plays Clips[i] on its AudioSource.
/// </summary>
public class Sounds : MonoBehaviour
{
    public AudioClip[] Clips;

    public void PlayAudioClip(int i)
    {
        AudioSource AS = GetComponent<AudioSource>();
        AS.clip = Clips[i];
        AS.Play();
    }
}
