/*
 * Runs a timing shot minigame: a UI marker sweeps back and forth along a bar, and each Go press
 * spends one of six bullets, records where the marker was, darkens that bullet's icon and plays a
 * muzzle flash and a random shot sound. Start places the particle systems and plays the opening
 * sounds. Update moves the marker only while bullets remain. Hit reverses the marker's direction
 * and briefly kicks it backwards.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Video;
using UnityEngine.Audio;

public class Combat : MonoBehaviour
{
    public RectTransform CombatAim;
    float AimSpeed = 0, AimHalt = 0, AimTimeScale = 0;
    public Image[] BulletImg;
    public RectTransform[] HitPos;

    public Transform[] GunfirePoint;
    public ParticleSystem[] GunfirePS;

    public SilText[] SilTexts;

    Transform AudioClips;
    public List<AudioClip> audioSwoosh;
    public List<AudioClip> audioCock;
    public List<AudioClip> audioShoot;
    public List<AudioClip> audioHurt;

    private void Start()
    {
        Standard.ins.MBP.ShowBtns("");

        // The assignment is crossed: system 0 sits at point 1 and system 1 at point 0.
        GunfirePS[0].transform.position = GunfirePoint[1].position;
        GunfirePS[1].transform.position = GunfirePoint[0].position;

        // Child 0 of each gunfire point holds the swoosh AudioSource and child 1 the cock one.
        for (int a = 0; a < GunfirePS.Length; a++)
        {
            GunfirePoint[a].GetChild(0).GetComponent<AudioSource>().clip = audioSwoosh[UnityEngine.Random.Range(0, audioSwoosh.Count)];
            GunfirePoint[a].GetChild(0).GetComponent<AudioSource>().Play();

            GunfirePoint[a].GetChild(1).GetComponent<AudioSource>().clip = audioCock[UnityEngine.Random.Range(0, audioCock.Count)];
            GunfirePoint[a].GetChild(1).GetComponent<AudioSource>().Play();
        }
    }

    private void Update()
    {
        if (Bullets > 0)
        {
            // Past ±250 only the direction flips, and the speed eases toward ±250 at 150 per
            // second, so the marker overshoots before it turns back.
            if (CombatAim.anchoredPosition.x > 250)
            {
                AimDir = -1;
                CombatAim.GetChild(0).GetComponent<RectTransform>().localScale = new Vector3(AimDir, 1, 1);
            }
            if (CombatAim.anchoredPosition.x < -250)
            {
                AimDir = 1;
                CombatAim.GetChild(0).GetComponent<RectTransform>().localScale = new Vector3(AimDir, 1, 1);
            }

            if (AimDir > 0)
            {
                if (AimSpeed < 250)
                {
                    AimSpeed += 150 * Time.deltaTime;
                }
            }
            else
            {
                if (AimSpeed > -250)
                {
                    AimSpeed -= 150 * Time.deltaTime;
                }
            }

            if (AimHalt < 1)
            {
                AimHalt = Mathf.Clamp(AimHalt + 5 * Time.deltaTime, 0, 1);
            }

            // AimHalt scales the speed. After Hit sets it to -1, speed 200 becomes 150, and the
            // marker moves opposite its old direction for 0.2 s while AimHalt rises to 0. It then
            // returns to full speed over the next 0.2 s.
            AimPos += AimSpeed * AimHalt * Time.deltaTime;

            CombatAim.anchoredPosition = new Vector2(AimPos, 0);

            if (Globals.actions.Go.WasPressed)
            {
                Hit();
            }
        }
    }

    void Hit()
    {
        if (AimDir > 0)
        {
            AimDir = -1;
        }
        else
        {
            AimDir = 1;
        }
        AimSpeed *= 0.75f;
        AimHalt = -1;

        CombatAim.GetChild(0).GetComponent<RectTransform>().localScale = new Vector3(AimDir, 1, 1);

        // Slots fill from the end: the first shot uses index 5, so both arrays need at least six
        // entries.
        HitPos[Bullets - 1].anchoredPosition = CombatAim.anchoredPosition;
        BulletImg[Bullets - 1].color = Color.black;

        Bullets--;

        GunfirePS[0].Play();

        GunfirePoint[0].GetChild(2).GetComponent<AudioSource>().clip = audioShoot[UnityEngine.Random.Range(0, audioShoot.Count)];
        GunfirePoint[0].GetChild(2).GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// The marker starts near the left edge and moves right.
    /// </summary>
    float AimPos = -240f;
    float AimDir = 1;

    int Bullets = 6;
}
