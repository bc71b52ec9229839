/*
 * One perk card. SetSlice fills it from Standard.ins.Perks, whose Name also forms the localization
 * keys. The other methods drive its Animator through the state integer: 0 is hidden, 1 is revealed
 * with a sound, and 2 is shown.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using InControl;

public class PerkSlice : MonoBehaviour
{
	public int id;
	public TextMeshProUGUI Title, Desc;
	public Image Img;
	public GameObject Back;
	public Animator AC;
	// Start is called before the first frame update
	void Start()
	{

	}
	
	public void SetSlice(int i)
    {
		id = i;

        Title.text = GlobFunc.Loc("Perks/"+Standard.ins.Perks[i].Name);

		Desc.text = GlobFunc.Loc("Perks/" + Standard.ins.Perks[i].Name + " Desc");
        Img.sprite = Standard.ins.Perks[i].Img;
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
