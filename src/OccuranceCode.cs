using System.Collections.Generic;
using UnityEngine;

public class OccuranceCode : MonoBehaviour
{
    public SFCode SFC;
    public PlacePopup PP;
    public MenuInteract MI;
    //List of all occurances currently in game.
    public List<Occurace> Occuraces;
    //List of all occurances that the player has already done.
    List<int> ExperiencedAlready = new List<int>();
    //Current occurance.
    Occurace Occ;
    //NextCh used for buttons that have more follow-up occurances, such as shiny and camp.
    private int NextChNum;

    bool SetupDone;
    public GameObject BtnYes;
    public GameObject BtnNo;
    public Transform ExtraBtns;

    public int DebugOccurance;

    //This is called at the end of a chapters game logic.
    public void SomethingHappens()
    {
        if (!SetupDone)
        {
            for (int i = 0; i < Occuraces.Count; i++)
            {
                // Follow-ups are found as NumberInList plus an offset, so they must sit directly
                // after their parent in list order.
                Occuraces[i].NumberInList = i;
            }
            SetupDone = true;
            //Allow good or bad Stage1 Occurance.
            Occuraces[23].Chapter = 2;
            if (Globals.Morality < -5)
            {
                Occuraces[23].Chapter = 1;
            }
        }


        // Only chapter 1 entries are drawn at random; later chapters are reached only as
        // follow-ups. Item pickups are skipped while the inventory is full.
        bool Unavailable(int i) => Occuraces[i].Chapter != 1 || ExperiencedAlready.Contains(i) || (Occuraces[i].ItemPickup && Globals.Inventory.Count == Globals.InventorySize);
        //Once none is left to pick, every occurance can happen again.
        if (Occuraces.TrueForAll(o => Unavailable(o.NumberInList)))
        {
            // The loop below only ends if some chapter 1 entry is then available.
            ExperiencedAlready.Clear();
        }
        //Pick random occurance out of the available ones.
        int n = Random.Range(0, Occuraces.Count);
        while (Unavailable(n))
        {
            n = Random.Range(0, Occuraces.Count);
        }
        // Applied after the draw, so it bypasses availability checks; -1 disables it.
        if (Application.isEditor && DebugOccurance != -1)
        {
            n = DebugOccurance;
        }
        ThisHappens(n);
    }

    public void ThisHappens(int o)
    {
        // Follow-ups are recorded as well, so the same index can be added more than once.
        ExperiencedAlready.Add(o);

        //Set next upcoming occurance based on custom code.
        Occ = Occuraces[o];
        print("Occurance #" + o + " happens: " + Occ.Name);

        //Setup displays.
        PP.PPImg.sprite = Occ.Img;
        PP.PPName.text = GlobFunc.Loc("Occurance/" + Occ.Name);
        PP.PPDesc.text = GlobFunc.Loc("Occurance/" + Occ.Desc);
        MI.SetIndicatorPos(0); //Reset MI selection.

        //Setup buttons
        BtnYes.transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text = GlobFunc.Loc("Occurance/" + Occ.BtnYes);
        //Not all occurances have second buttons, so deactivate button.
        if (Occ.BtnNo == "")
        {
            BtnNo.SetActive(false);
            // Moving it out of the menu's button slot keeps MI from selecting the hidden button.
            BtnNo.transform.parent = ExtraBtns;
        }
        else
        {
            BtnNo.SetActive(true);
            //Move "No" button to 1st slot when used.
            BtnNo.transform.parent = MI.ButtonsParent[0].transform;
            BtnNo.transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text = GlobFunc.Loc("Occurance/" + Occ.BtnNo);
        }

        if (Occ.MetPerson)
        {
            Globals.Stats[10]++;
        }

        //Random occurance sounds
        if (Occ.Type == "found_energy" || Occ.Type == "found_gold" || Occ.Type == "found_info" 
            || Occ.Type == "found_coffee" || Occ.Type == "saved_fella")
        {
            SFC.PlayAudioClip(3);
        }

        //Occurance sounds
        if (Occ.Chapter != 1)
        {
            if (Occ.Type == "shiny" || Occ.Type == "camp" || Occ.Type == "graze"
                || Occ.Type == "tree_fella" || Occ.Type == "ramblin_man" || Occ.Type == "cactus")
            {
                SFC.PlayAudioClip(4);
            }
        }
    }

    public void Yes()
    {
        //Some occurances will require more follow-up occurances, so in Yes() it will check to see if
        //it's a button that requires more, and call the NextChapter() function after an action is "finished".

        bool AutoLeave = true;

        //Occurance type logic and results.
        if (Occ.Type == "found_energy")
        {
            SFC.AddEnergy(Occ.Num);
            Standard.ins.LocParam.Num = Occ.Num;
            SFC.SetPrompt(GlobFunc.LocString("Game/RecoverEnergy"));
            // This branch exits the place itself, so Leave() must not run again.
            AutoLeave = false;

            base.gameObject.SetActive(false);
            SFC.ExitPlace();
            SFC.PlayHunterAnim(3, 1.3f);
        }

        if (Occ.Type == "ate_food")
        {
            SFC.AddEnergy(Occ.Num);
            Standard.ins.LocParam.Num = Occ.Num;
            SFC.SetPrompt(GlobFunc.LocString("Game/RecoverEnergy"));
            AutoLeave = false;

            base.gameObject.SetActive(false);
            SFC.ExitPlace();
            SFC.PlayHunterAnim(17, 1.5f);
        }

        if (Occ.Type == "found_gold")
        {
            // Max is exclusive, then scaled: Min 5, Max 20 gives 0.5 to 1.9 gold.
            float Am = Random.Range(Occ.Min, Occ.Max)*0.1f;
            SFC.AddGold(Am, true);
            Standard.ins.LocParam.Gold = Am;
            SFC.SetPrompt(GlobFunc.LocString("Game/FoundGold"));
        }

        if (Occ.Type == "found_info")
        {
            // Max is exclusive: Min 2, Max 5 gives 2, 3 or 4.
            int Am = Random.Range(Occ.Min, Occ.Max);
            SFC.AddInfo(Am);
        }

        if (Occ.Type == "found_coffee")
        {
            SFC.AddInventoryItem(2); //Coffee
            Standard.ins.LocParam.Item = GlobFunc.LocString("Items/Coffee");
            SFC.SetPrompt(GlobFunc.LocString("Game/FoundObj"));
        }

        if (Occ.Type == "beaten_up")
        {
            AutoLeave = false;
            base.gameObject.SetActive(false);
            SFC.ExitPlace();
            SFC.Brawl();
        }

        // Follow-up entries with the same Type but a later Chapter skip this and leave
        // automatically.
        if (Occ.Type == "shiny" && Occ.Chapter == 1)
        {
            // NextChapter() shows this index once the wait finishes.
            NextChNum = AvailableChapters(2);
            AutoLeave = false;
            SFC.WaitFor(2.5f, GlobFunc.LocString("Game/ActionSearch"), 3);
        }

        if (Occ.Type == "camp" && Occ.Chapter == 1)
        {
            NextChNum = AvailableChapters(2);
            AutoLeave = false;
            Globals.Morality -= 0.25f;
            SFC.WaitFor(2.5f, GlobFunc.LocString("Game/ActionSearch"), 3);
        }

        if (Occ.Type == "graze" && Occ.Chapter == 1)
        {
            // Draws +1 to +3, clamped to +2, so +2 is twice as likely: parent 10 gives 11, 12 or
            // 12.
            NextChNum = Mathf.Clamp(AvailableChapters(3), Occ.NumberInList+1, Occ.NumberInList+2);
            AutoLeave = false;
            Globals.Morality += 0.2f;
            SFC.WaitFor(2.5f, GlobFunc.LocString("Game/ActionGraze"), 3);
        }

        if (Occ.Type == "tree_fella" && Occ.Chapter == 1)
        {
            // Draws +1 to +4, clamped to +3, so +3 comes up half the time.
            NextChNum = Mathf.Clamp(AvailableChapters(4), Occ.NumberInList + 1, Occ.NumberInList + 3);
            AutoLeave = false;
            Globals.Morality += 0.2f;
            SFC.WaitFor(5, GlobFunc.LocString("Game/ActionCheck"), 3);
        }

        if (Occ.Type == "shack" && Occ.Chapter == 1)
        {
            // Draws +1 to +5, clamped to +4, so +4 comes up two times in five.
            NextChNum = Mathf.Clamp(AvailableChapters(5), Occ.NumberInList + 1, Occ.NumberInList + 4);
            AutoLeave = false;
            SFC.WaitFor(5, GlobFunc.LocString("Game/ActionSearch"), 3);
        }

        if (Occ.Type == "wounded_fella")
        {
            SFC.AddInventoryItem(14); //Wounded Fella
            Standard.ins.LocParam.Item = GlobFunc.LocString("Items/Wounded Fella");
            SFC.SetPrompt(GlobFunc.LocString("Game/FoundObj"));
        }

        if (Occ.Type == "saved_fella")
        {
            SFC.AddGold(2f, true);
            SFC.RemoveInventoryItem(-1, 14); //Wounded Fella
            Standard.ins.LocParam.Gold = 2;
            SFC.SetPrompt(GlobFunc.LocString("Game/ReceivedGold"));
            Globals.Morality += 1;
        }

        if (Occ.Type == "ramblin_man" && Occ.Chapter == 1)
        {
            NextChNum = AvailableChapters(2);
            AutoLeave = false;
            SFC.WaitFor(5, GlobFunc.LocString("Game/ActionChat"), 3);
        }

        if (AutoLeave)
        {
            Leave();
        }
    }

    int AvailableChapters(int MaxChapter)
    {
        // Upper bound is MaxChapter+1 because it is exclusive: MaxChapter 2 gives parent +1 or +2.
        return Occ.NumberInList + Random.Range(1, MaxChapter + 1);
    }

    //This is called once the action is "finished", and the occurance continues.
    public void NextChapter()
    {
        // Uses the last index stored by Yes(); it is added to ExperiencedAlready too.
        ThisHappens(NextChNum);
    }

    public void No()
    {
        Leave();
    }

    public void Leave()
    {
        base.gameObject.SetActive(false);
        SFC.ExitPlace();

        // Runs on both Yes (auto leave) and No, but not on branches that call ExitPlace directly.
        if (Occ.Type == "cactus")
        {
            SFC.Cactus();
        }
    }
}
