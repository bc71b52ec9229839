using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Swaps the prompt image between gamepad and keyboard art.
/// </summary>
public class CtrlImg : MonoBehaviour
{
    Image img;
    public Sprite GP;
    public Sprite KB;
    // Start is called before the first frame update
    void Start()
    {
        img = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        // Any type other than Mouse counts as gamepad.
        if (Globals.CtrlType != "Mouse")
            img.sprite = GP;
        else
            img.sprite = KB;
    }

    private void FixedUpdate()
    {
    }
}
