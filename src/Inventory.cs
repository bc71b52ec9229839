/*
 * Builds and drives the inventory menu. SetBtns rebuilds one button per inventory slot when
 * Globals.InventoryChanged is set. It then flags Update to reset the menu cursor and show slot 0
 * on the next frame. Hovering a button calls ViewItem for the slot at MI.IndNum, and clicking a
 * filled slot calls UseItem, which dispatches on the item name to SFCode and then forces a
 * rebuild.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Inventory : MonoBehaviour
{
    public SFCode SFC;

    public List<GameObject> InvBtns = new List<GameObject>();

    public GameObject InvBtnPrefab;
    public Transform InvBtnsParent;
    public MenuInteract MI;

    public TextMeshProUGUI TxtName;
    public TextMeshProUGUI TxtDesc;
    public TextMeshProUGUI TxtTime;
    public Image Img;
    public Sprite ImgEmpty;

    public List<Item> InvCurrent = new List<Item>();

    public RectTransform EnergyAdd;
    
    private bool ResetIndpos;

    private void Start()
    {
        TxtTime.gameObject.SetActive(false);
    }

    private void Update()
    {
        if (ResetIndpos)
        {
            MI.IndNum = 0;
            MI.SelectIndicatorPos();
            ViewItem();
            ResetIndpos = false;
        }
    }

    public void SetBtns()
    {
        if (Globals.InventoryChanged)
        {
            // Assigns the same list object, so InvCurrent follows later changes to
            // Globals.Inventory.
            InvCurrent = Globals.Inventory;

            for (int i = InvBtns.Count - 1; i >= 0; i--)
            {
                Destroy(InvBtns[i]);
            }

            InvBtns.Clear();

            for (int i = 0; i < Globals.InventorySize; i++)
            {
                GameObject button = Instantiate(InvBtnPrefab, InvBtnsParent);

                button.GetComponent<HoverCode>().MI = MI;
                button.GetComponent<HoverCode>().UE_Hover.AddListener(ViewItem);

                // Slots beyond the item count show "Empty" and get no click listener, so UseItem
                // is reached only from a filled slot.
                if (i < InvCurrent.Count)
                {
                    button.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = GlobFunc.Loc("Items/" + InvCurrent[i].Name);
                    button.GetComponent<HoverCode>().UE_Click.AddListener(UseItem);
                }
                else
                {
                    button.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = GlobFunc.Loc("Items/Empty");
                }

                InvBtns.Add(button);
            }

            Globals.InventoryChanged = false;
        }

        // Set even when nothing was rebuilt, so every call resets the cursor to slot 0 on the next
        // Update.
        ResetIndpos = true;
    }

    public void ViewItem()
    {
        if (MI.IndNum < InvCurrent.Count)
        {
            Item item = InvCurrent[MI.IndNum];

            TxtName.text = GlobFunc.Loc("Items/" + item.Name);

            // Letters and treasure maps show their own Desc text; every other item uses its
            // localized description.
            if (item.Name == "Letter" || item.Name == "Treasure Map")
            {
                TxtDesc.text = item.Desc;
            }
            else
            {
                TxtDesc.text = GlobFunc.Loc("Items/" + item.Name + " Desc");
            }

            if (item.Time > 0)
            {
                TxtTime.gameObject.SetActive(true);
                // Item Time is shown multiplied by six as minutes, rounded; e.g. Time 2.5 shows
                // 15.
                TxtTime.text = Mathf.Round(item.Time * 6f).ToString() + GlobFunc.Loc("unit_min");
            }
            else
            {
                TxtTime.gameObject.SetActive(false);
            }

            // EnergyAdd is widened to 20 only for Food and Coffee and collapsed to 0 otherwise.
            if (item.Name == "Food" || item.Name == "Coffee")
            {
                EnergyAdd.sizeDelta = new Vector2(20, 15);
            }
            else
            {
                EnergyAdd.sizeDelta = new Vector2(0, 15);
            }

            Img.sprite = item.Img;
        }
        else
        {
            TxtName.text = GlobFunc.Loc("Items/Empty");
            TxtDesc.text = "";
            TxtTime.gameObject.SetActive(false);
            EnergyAdd.sizeDelta = new Vector2(0, 15);

            Img.sprite = ImgEmpty;
        }
    }

    public void UseItem()
    {
        print("Using inventory item " + MI.IndNum + ": " + InvCurrent[MI.IndNum].Name);

        Item item = InvCurrent[MI.IndNum];

        // Food is eaten with the inventory left open; each other handled item first toggles the
        // inventory closed, then starts its action.
        if (item.Name == "Food")
        {
            SFC.Eat(MI.IndNum);
        }

        if (item.Name == "Coffee")
        {
            SFC.ToggleInventory();

            SFC.Coffee(MI.IndNum);
        }

        if (item.Name == "Horse Boost Pills")
        {
            SFC.ToggleInventory();

            SFC.ToggleBoost();
        }

        if (item.Name == "Binoculars")
        {
            SFC.ToggleInventory();

            SFC.ToggleBinoculars();
        }

        if (item.Name == "Rifle")
        {
            SFC.ToggleInventory();

            SFC.ToggleSnipe();
        }

        if (item.Name == "Catalogue")
        {
            SFC.ToggleInventory();

            SFC.StoreOpen();
        }

        EnergyAdd.sizeDelta = new Vector2(0, 15);

        // Forcing InventoryChanged makes SetBtns rebuild every button from the current list after
        // any use.
        Globals.InventoryChanged = true;
        SetBtns();
    }

    public void CloseInventory()
    {
        EnergyAdd.sizeDelta = new Vector2(0, 15);

        SFC.ToggleInventory();
    }
}
