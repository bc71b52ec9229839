using UnityEngine;

/// <summary>
/// The hand hint beside the cursor: Show(kind, time) shows hint kind for time seconds; callers
/// repeat Show every frame to keep it up.
/// </summary>
public class HandCursor : MonoBehaviour
{
    public Sprite[] Hands;
    public int Kind;
    float ShowTimer;

    public void Show(int kind, float time = 0.1f)
    {
        Kind = kind;
        ShowTimer = time;
        GetComponent<SpriteRenderer>().sprite = Hands[kind];
        GetComponent<SpriteRenderer>().enabled = true;
    }

    void Update()
    {
        if (ShowTimer > 0)
            ShowTimer -= Time.unscaledDeltaTime;
        else
        {
            Kind = 0;
            GetComponent<SpriteRenderer>().enabled = false;
        }
    }
}
