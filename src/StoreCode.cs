/*
 * Runs the in-game store. It removes higher-tier item buttons in lower territories, applies a
 * negotiation discount to item costs, and colours each price by whether the player can afford it.
 * Button indices are used as indices into Standard.ins.Items, so the buttons and items must stay
 * in the same order. BuyItem checks inventory room and gold, charges the cost, adds the item and
 * recolours the prices.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;

public class StoreCode : MonoBehaviour
{
    public SFCode SFC;
    public List<GameObject> StoreBtns;
    public TextMeshProUGUI StoreItemDescTxt;
    // Start is called before the first frame update
    void Start()
    {
        //Store items
            if (Globals.Bounties[Globals.ActiveBounty].Territory < 3)
            {
                // Index 4 is removed before index 3 so the first removal doesn't shift the second;
                // territory 2 loses only button 4, while territories 0 and 1 lose both.
                Destroy(StoreBtns[4]);
                StoreBtns.RemoveAt(4);
            }
            if (Globals.Bounties[Globals.ActiveBounty].Territory < 2)
            {
                Destroy(StoreBtns[3]);
                StoreBtns.RemoveAt(3);
            }

        for (int i = 0; i < StoreBtns.Count; i++)
        {

            if (Globals.PlayerNegotiation > 2)
            {
                // Negotiation above 2 sets the cost to 80% of the default, e.g. 5.00 becomes 4.00.
                // Because it starts from DefaultCost each time, the discount never compounds.
                Standard.ins.Items[i].Cost = Standard.ins.Items[i].DefaultCost * .80f;
            }
            else
            {
                Standard.ins.Items[i].Cost = Standard.ins.Items[i].DefaultCost;
            }
        }
        StorePrices();
        ShowItem(1);
    }

    public void ShowItem(int i)
    {
        StoreItemDescTxt.text = GlobFunc.Loc("Items/" + Standard.ins.Items[i].Name + " Desc");
    }

    public void BuyItem(int i)
    {
        if (Globals.Inventory.Count < Globals.InventorySize)
        {
            if (SFC.Gold >= Standard.ins.Items[i].Cost)
            {
                SFC.AddGold(-Standard.ins.Items[i].Cost, true);
                SFC.SetPrompt(GlobFunc.LocString("Game/Bought") + " " + GlobFunc.Loc("Items/" + Standard.ins.Items[i].Name));
                SFC.AddInventoryItem(i);

                // Stats[2] counts purchases; the prices are recoloured because the gold total
                // changed.
                Globals.Stats[2]++;
                StorePrices();

            }
            else
            {
                SFC.SetPrompt(GlobFunc.LocString("Game/Not enough gold"));
            }
        }
        else
        {
            SFC.SetPrompt(GlobFunc.LocString("Game/CantCarry"));
        }
    }

    public void StorePrices()
    {
        // The loop starts at 1, so button 0 gets no price label.
        for (int i = 1; i < StoreBtns.Count; i++)
        {
            StoreBtns[i].transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = " (" + Standard.ins.Items[i].Cost.ToString("0.00") + ")";
            if (SFC.Gold >= Standard.ins.Items[i].Cost)
            {
                StoreBtns[i].transform.GetChild(1).GetComponent<TextMeshProUGUI>().color = Standard.ins.Colors[5];
            }
            else
            {
                StoreBtns[i].transform.GetChild(1).GetComponent<TextMeshProUGUI>().color = Standard.ins.Colors[2];
            }
        }
    }
}
