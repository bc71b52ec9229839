/*
 * One slice of TheWheel. SetSlice stores the id that TheWheel pays out on and sets the title:
 * gold-back (1) in colour 2, and upper-cased 2X to 4X in colour 1; other ids keep their old text.
 * Hide, Show and Reveal set the Animator's integer "state" to 0, 2 and 1, and Reveal also plays a
 * RandomSound.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class WheelSlice : MonoBehaviour
{
    public int id;
    public TextMeshProUGUI Title;
    public TextMeshProUGUI Desc;
    public Image Img;
    public GameObject Back;

    public Animator AC;

    // Start is called before the first frame update
    void Start()
    {
    }

    public void SetSlice(int i)
    {
        Title.color = Standard.ins.Colors[1];
        id = i;
        if (i == 1)
        {
            Title.color = Standard.ins.Colors[2];
            Title.text = GlobFunc.LocString("TheWheel/SliceGoldBack");
        }
        if (i == 2)
        {
            Title.text = GlobFunc.LocString("TheWheel/Slice2X").ToUpper();
        }
        if (i == 3)
        {
            Title.text = GlobFunc.LocString("TheWheel/Slice3X").ToUpper();
        }
        if (i == 4)
        {
            Title.text = GlobFunc.LocString("TheWheel/Slice4X").ToUpper();
        }
    }

    public void Hide()
    {
        AC.SetInteger("state", 0);
        Back.SetActive(true);
    }

    public void Show()
    {
        AC.SetInteger("state", 2);
    }

    public void Reveal()
    {
        AC.SetInteger("state", 1);
        GetComponent<RandomSound>().Play();
    }

    public void DisableAC()
    {
        AC.enabled = false;
    }
}
