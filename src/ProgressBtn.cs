/*
 * Grows a button's width while Return or Space is held and runs its event once the bar is full.
 */
using UnityEngine;
using UnityEngine.Events;

public class ProgressBtn : MonoBehaviour
{
    float RestartTimer;
    Vector2 btnSize;

    public UnityEvent UE;
    void Start()
    {
        btnSize = GetComponent<RectTransform>().sizeDelta;
        GetComponent<RectTransform>().sizeDelta = new Vector2(0, btnSize.y);
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.Space))
        {
            if (RestartTimer < 1)
            {
                // The bar fills at 0.5 per second, so a full fill takes 2 seconds. After that UE
                // is invoked every frame the key stays held, and releasing drains the bar at the
                // same rate.
                RestartTimer += 0.5f * Time.deltaTime;
            }
            else
            {
                RestartTimer = 1;
                UE.Invoke();
            }
        }
        else
        {
            if (RestartTimer > 0)
            {
                RestartTimer -= 0.5f * Time.deltaTime;
            }

        }
        GetComponent<RectTransform>().sizeDelta = new Vector2(btnSize.x * RestartTimer, btnSize.y);
    }
}
