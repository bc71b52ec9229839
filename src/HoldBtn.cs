/*
 * Invokes UE_Hold repeatedly while a pointer stays pressed on this object, and the repeats speed
 * up the longer the press lasts. Releasing stops the repeats and restores the starting delay.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class HoldBtn : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public UnityEvent UE_Hold;
    private bool Hold = false;
    private float HoldTimeMaxDefault = 0.25f;
    private float HoldTimer;
    private float HoldTimeMax;

    // Start is called before the first frame update
    private void Start()
    {
        HoldTimeMax = HoldTimeMaxDefault;
    }

    // Update is called once per frame
    private void Update()
    {
        if (Hold)
        {
            // HoldTimer is 0 on a fresh press, so the first Invoke comes on the next Update. The
            // gaps then start at 0.25 s, shrink by 0.1 s while above 0.15 s, then by 0.01 s while
            // above 0.011 s, settling near 0.01 s.
            if (HoldTimer > 0)
                HoldTimer -= Time.deltaTime;
            else
            {
                UE_Hold.Invoke();
                HoldTimer = HoldTimeMax;
                if (HoldTimeMax > 0.15f)
                    HoldTimeMax -= 0.1f;
                else if (HoldTimeMax > 0.011f)
                    HoldTimeMax -= 0.01f;
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Hold = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Zeroing the timer lets the next press fire at once instead of waiting out a leftover
        // delay.
        HoldTimer = 0;
        HoldTimeMax = HoldTimeMaxDefault;
        Hold = false;
    }
}
