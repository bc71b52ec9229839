/*
 * Fills the agency's bounty board with up to three wanted posters. When Globals.CurrentBounties is
 * empty, Start draws from the first three AvailableBounties, tops up from other bounties to reach
 * three, and saves. It then rolls territory, days, reward and henchmen for each current bounty and
 * writes them into the shared BountyInfo assets. SetBtns labels the buttons and shows the first
 * poster, SetBounty fills the poster and sets Globals.ActiveBounty, and HuntBounty advances the
 * day, saves and leaves for the Perks or Game scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;

public class BountyMenu : MonoBehaviour
{
    public TextMeshProUGUI[] BtnNames;
    string Speed, Stamina,  Hench, Notes;
    public GameObject Poster;
    public Image PosterImg;
    public TextMeshProUGUI PosterName, PosterReason, PosterValue, PosterDays, PosterPlace;
    public GameObject Additional;
    public TextMeshProUGUI AdditionalTxt;
    public GameObject NoteHunted, NoteLastChance;
    /// <summary>
    /// HuntBounty sets this flag. Once it is true, SetBounty and HuntBounty do nothing, so the
    /// chosen bounty cannot change during the scene change.
    /// </summary>
    bool BountyPicked;
    public Sprite EmptySprite;
    int MaxValue;
    public Image PosterBG, PosterBGMask;
    // Start is called before the first frame update
    void Start()
    {
        // Bounties are only drawn when the list is empty. An existing list is reused, and only its
        // values are re-rolled below.
        if (Globals.CurrentBounties.Count == 0)
        {
            if (Globals.AvailableBounties.Count > 0)
            {
                // Clamp(3, 0, count) is the smaller of 3 and the list size, so only the first
                // three available entries are candidates.
                int availMax = Mathf.Clamp(3, 0, Globals.AvailableBounties.Count);
                print("CurrentBounties empty, adding " + availMax + " / " + Globals.AvailableBounties.Count);
                for(int i = 0; i < Globals.AvailableBounties.Count; i++)
                {
                    print(Globals.AvailableBounties[i].CurrentAppearance);
                }
                // Only as many are drawn as those entries have offers left.
                int drawable = Globals.AvailableBounties.GetRange(0, availMax).FindAll(b => b.CurrentAppearance < b.MaxAppearances).Count;
                for (int i = 0; i < drawable; i++)
                {
                    // Random indexes are retried until one is neither already chosen nor out of
                    // appearances. Each pick counts one appearance for that bounty.
                    int randI = Random.Range(0, availMax);
                    while (Globals.CurrentBounties.Contains(Globals.AvailableBounties[randI].id) || Globals.AvailableBounties[randI].CurrentAppearance >= Globals.AvailableBounties[randI].MaxAppearances)
                    {
                        randI = Random.Range(0, availMax);
                    }
                    Globals.AvailableBounties[randI].CurrentAppearance++;
                    Globals.CurrentBounties.Add(Globals.AvailableBounties[randI].id);

                }
            }
            print("CurrentBounties: " + Globals.CurrentBounties.Count);
            if (Globals.CurrentBounties.Count < 3)
            {
                print("need more bounties, let's see who's still out there...");
                List<BountyInfo> stillAliveList = new List<BountyInfo>();
                // Length - 2 leaves the last two entries of Globals.Bounties out of the fallback
                // pool. Status 5 entries are preferred, then status 2, then every entry in that
                // range.
                for (int i = 0; i < Globals.Bounties.Length - 2; i++)
                {
                    if (Globals.Bounties[i].Status == 5 && !Globals.CurrentBounties.Contains(i))
                    {
                        stillAliveList.Add(Globals.Bounties[i]);
                    }
                }
                if (stillAliveList.Count == 0)
                {
                    for (int i = 0; i < Globals.Bounties.Length - 2; i++)
                    {
                        if (Globals.Bounties[i].Status == 2 && !Globals.CurrentBounties.Contains(i))
                        {
                            stillAliveList.Add(Globals.Bounties[i]);
                        }
                    }
                }
                if(stillAliveList.Count == 0)
                {
                    for (int i = 0; i < Globals.Bounties.Length - 2; i++)
                    {
                        stillAliveList.Add(Globals.Bounties[i]);
                    }
                }
                print(stillAliveList.Count + " bounties still alive.");
                // Random entries from the pool are added until there are three current bounties.
                while(Globals.CurrentBounties.Count < 3)
                {
                    int randI = Random.Range(0, stillAliveList.Count);
                    print(stillAliveList[randI].Name + " is still out there (somehow)");
                    Globals.CurrentBounties.Add(stillAliveList[randI].id);
                }
            }
            // Saving here keeps the drawn list and the appearance counts.
            Standard.ins.SC.Save();
        }
        print("setting CurrentBounty values");
        // Values are re-rolled every time the scene starts, for up to three current bounties.
        for (int i = 0; i < Mathf.Clamp(3, 0, Globals.CurrentBounties.Count); i++)
        {
            if (Globals.Bounties[Globals.CurrentBounties[i]].PossibleTerritories.Length > 0)
            {
                Globals.Bounties[Globals.CurrentBounties[i]].Territory = Globals.Bounties[Globals.CurrentBounties[i]].PossibleTerritories[Random.Range(0, Globals.Bounties[Globals.CurrentBounties[i]].PossibleTerritories.Length)];
            }
            // Days is rolled from DaysMin to DaysMax inclusive, then clamped between the rolled
            // territory's DaysMin and 10. A 3 to 7 roll in a territory with DaysMin 5 gives 5 to
            // 7.
            Globals.Bounties[Globals.CurrentBounties[i]].Days = Mathf.Clamp(Random.Range(Globals.Bounties[Globals.CurrentBounties[i]].DaysMin, Globals.Bounties[Globals.CurrentBounties[i]].DaysMax + 1), Standard.ins.Territories[Globals.Bounties[Globals.CurrentBounties[i]].Territory].DaysMin, 10);
            // The difficulty factor is rounded to one decimal before scaling by ten. DefaultValue
            // 50 with a factor of 1.04 gives 50 * 1.0 * 10 = 500.
            Globals.Bounties[Globals.CurrentBounties[i]].Value = Mathf.RoundToInt(Globals.Bounties[Globals.CurrentBounties[i]].DefaultValue * (Mathf.Round(Globals.DifficultyTweakNeg * 10)/10) * 10);
            // Before day 15 with under 300 money, the territory is forced to 0. Days has already
            // been clamped using the rolled territory by this point.
            if (Globals.DayNum < 15 && Globals.TotalBudget < 300)
            {
                Globals.Bounties[Globals.CurrentBounties[i]].Territory = 0;
            }
            if(Globals.Bounties[Globals.CurrentBounties[i]].HenchmenDefault == 0)
            {
                Globals.Bounties[Globals.CurrentBounties[i]].Henchmen = 0;
            }
            else
            {
                // Henchmen rise as Morality falls, with a floor of about half the default and a
                // cap of 15. Default 6 with Morality -14 gives 6 + 2 = 8. Morality 35 gives 1,
                // which is raised to the floor of 3.
                Globals.Bounties[Globals.CurrentBounties[i]].Henchmen = Mathf.Clamp(Mathf.RoundToInt(Globals.Bounties[Globals.CurrentBounties[i]].HenchmenDefault - Globals.Morality / 7), Mathf.RoundToInt(Globals.Bounties[Globals.CurrentBounties[i]].HenchmenDefault * 0.51f), 15);
            }
            print("CurrentBounty: " + Globals.Bounties[Globals.CurrentBounties[i]].id + " values set: " + Globals.Bounties[Globals.CurrentBounties[i]].Henchmen + " henchmen");
        }
        // From day 5, if all three bounties share a territory, one of them chosen at random moves
        // to the next territory, or to territory 3 when they all sit in 4.
        if(Globals.DayNum > 4 && Globals.CurrentBounties.Count >= 3)
        {
            if (Globals.Bounties[Globals.CurrentBounties[0]].Territory == Globals.Bounties[Globals.CurrentBounties[1]].Territory && Globals.Bounties[Globals.CurrentBounties[1]].Territory == Globals.Bounties[Globals.CurrentBounties[2]].Territory)
            {
                int terrChange = Globals.Bounties[Globals.CurrentBounties[0]].Territory + 1;
                if (Globals.Bounties[Globals.CurrentBounties[0]].Territory == 4)
                {
                    terrChange = Globals.Bounties[Globals.CurrentBounties[0]].Territory - 1;
                }
                Globals.Bounties[Globals.CurrentBounties[Random.Range(0, 3)]].Territory = terrChange;
                print("all the same territory, changed one");
            }
        }
        SetBtns();
    }
    private void Update()
    {
        // Pressing U rebuilds the buttons, which also resets the poster to the first bounty.
        if (Input.GetKeyDown(KeyCode.U))
        {
            SetBtns();
        }
    }
    void SetBtns()
    {
        // Only as many buttons as there are current bounties, up to three, get labels.
        for (int i = 0; i < Mathf.Clamp(3, 0, Globals.CurrentBounties.Count); i++)
        {
            BtnNames[i].text = GlobFunc.Loc("Bounty/" + Globals.Bounties[Globals.CurrentBounties[i]].Name);
        }
        Additional.SetActive(false);
        SetBounty(0);
    }
    public void SetBounty(int i)
    {
        if(!BountyPicked)
        {
            // An index beyond the current list hides the poster and sets ActiveBounty to -1.
            // HuntBounty then does nothing because the poster is inactive.
            if (i < Globals.CurrentBounties.Count)
            {
                Poster.SetActive(true);
                PosterBG.sprite = Globals.Bounties[Globals.CurrentBounties[i]].Poster;
                PosterBGMask.sprite = Globals.Bounties[Globals.CurrentBounties[i]].Poster;
                PosterImg.sprite = Globals.Bounties[Globals.CurrentBounties[i]].Img;
                PosterName.text = GlobFunc.Loc("Bounty/"+Globals.Bounties[Globals.CurrentBounties[i]].Name);
                // Each LocParam value is assigned just before the LocString call that follows it,
                // and Item is reassigned for the territory line.
                Standard.ins.LocParam.Item = GlobFunc.Loc("Bounty/" + Globals.Bounties[Globals.CurrentBounties[i]].Name + " Wanted");
                PosterReason.text = GlobFunc.LocString("Poster/for"); 
                PosterValue.text = "$" + Globals.Bounties[Globals.CurrentBounties[i]].Value;
                Standard.ins.LocParam.Time = Globals.Bounties[Globals.CurrentBounties[i]].Days;
                Standard.ins.LocParam.Item = GlobFunc.Loc("Territory/" + Standard.ins.Territories[Globals.Bounties[Globals.CurrentBounties[i]].Territory].Name);
                PosterDays.text = GlobFunc.LocString("Poster/DaysToApprehend"); 
                PosterPlace.text = GlobFunc.LocString("Poster/LastSeenIn");
                // Extra info shows at Perception 5 or more, or when any info has been found for
                // this bounty.
                if (Globals.PlayerPerception >=5 || Globals.Bounties[Globals.CurrentBounties[i]].InfoFound != "")
                {
                    Additional.SetActive(true);
                    SetAdditionalInfo(i);
                }
                else
                {
                    Additional.SetActive(false);
                }
                if (Globals.Bounties[Globals.CurrentBounties[i]].Status == 1)
                {
                    NoteHunted.SetActive(true);
                }
                else
                {
                    NoteHunted.SetActive(false);
                }
                // The last-chance note shows once the bounty's appearance count has reached its
                // maximum.
                if (Globals.Bounties[Globals.CurrentBounties[i]].CurrentAppearance == Globals.Bounties[Globals.CurrentBounties[i]].MaxAppearances)
                {
                    NoteLastChance.SetActive(true);
                }
                else
                {
                    NoteLastChance.SetActive(false);
                }
                // ActiveBounty holds the bounty's id, which HuntBounty uses to index
                // Globals.Bounties.
                Globals.ActiveBounty = Globals.Bounties[Globals.CurrentBounties[i]].id;
            }
            else
            {
                Poster.SetActive(false);
                Additional.SetActive(false);
                Globals.ActiveBounty = -1;
            }
        }
    }
    void SetAdditionalInfo(int i)
    {
        // Perception 5 or more writes all four keywords into the bounty's InfoFound, which the
        // checks below search with Contains.
        if(Globals.PlayerPerception >= 5)
        {
            Globals.Bounties[Globals.CurrentBounties[i]].InfoFound = "SpeedStaminaHenchTrait";
        }
        if (Globals.Bounties[Globals.CurrentBounties[i]].InfoFound.Contains("Speed"))
        {
            // Speed bands by FleeSpeed are: 0 stationary, above 0.01 and below 0.4 slow, above
            // 0.51 up to 0.61 fast, up to 0.71 very fast, and above 0.71 really fast. Anything
            // else, such as 0.45, stays average.
            Speed = GlobFunc.LocString("Agency/InfoSpeedAverage");
            if(Globals.Bounties[Globals.CurrentBounties[i]].FleeSpeed == 0)
            {
                Speed = GlobFunc.LocString("Agency/InfoSpeedStationary");
            }
            if (Globals.Bounties[Globals.CurrentBounties[i]].FleeSpeed > 0.01f && Globals.Bounties[Globals.CurrentBounties[i]].FleeSpeed < 0.4f)
            {
                Speed = GlobFunc.LocString("Agency/InfoSpeedSlow");
            }
            if (Globals.Bounties[Globals.CurrentBounties[i]].FleeSpeed > 0.51f && Globals.Bounties[Globals.CurrentBounties[i]].FleeSpeed <= 0.61f)
            {
                Speed = GlobFunc.LocString("Agency/InfoSpeedFast");
            }
            if (Globals.Bounties[Globals.CurrentBounties[i]].FleeSpeed > 0.61f && Globals.Bounties[Globals.CurrentBounties[i]].FleeSpeed <= 0.71f)
            {
                Speed =  GlobFunc.LocString("Agency/InfoSpeedVeryFast");
            }
            if (Globals.Bounties[Globals.CurrentBounties[i]].FleeSpeed > 0.71)
            {
                Speed = GlobFunc.LocString("Agency/InfoSpeedReallyFast");
            }
        }
        else
        {
            Speed = "...";
        }
        if (Globals.Bounties[Globals.CurrentBounties[i]].InfoFound.Contains("Stamina"))
        {
            // Stamina bands by StaminaMax are: below 10 weak, above 13.1 up to 15.1 high, and
            // above 15.1 very high. The default of 10, and values up to 13.1, read as average.
            Stamina = GlobFunc.LocString("Agency/InfoStaminaAverage");
            if (Globals.Bounties[Globals.CurrentBounties[i]].StaminaMax < 10)
            {
                Stamina = GlobFunc.LocString("Agency/InfoStaminaWeak");
            }
            if (Globals.Bounties[Globals.CurrentBounties[i]].StaminaMax > 13.1f && Globals.Bounties[Globals.CurrentBounties[i]].StaminaMax <= 15.1f)
            {
                Stamina = GlobFunc.LocString("Agency/InfoStaminaHigh");
            }
            if (Globals.Bounties[Globals.CurrentBounties[i]].StaminaMax > 15.1f)
            {
                Stamina = GlobFunc.LocString("Agency/InfoStaminaVeryHigh");
            }
        }
        else
        {
            Stamina = "...";
        }
        if (Globals.Bounties[Globals.CurrentBounties[i]].InfoFound.Contains("Hench"))
        {
            Hench = Globals.Bounties[Globals.CurrentBounties[i]].Henchmen.ToString();
        }
        else
        {
            Hench = "...";
        }
        Notes = "...";
        // Revealed trait info shows the localized trait name and its description. An empty Trait
        // leaves the notes as "...".
        if (Globals.Bounties[Globals.CurrentBounties[i]].InfoFound.Contains("Trait"))
        {
            if(Globals.Bounties[Globals.CurrentBounties[i]].Trait != "")
            {
                Notes = GlobFunc.Loc("Traits/" + Globals.Bounties[Globals.CurrentBounties[i]].Trait) + " - " + GlobFunc.Loc("Traits/" + Globals.Bounties[Globals.CurrentBounties[i]].Trait + " Desc");
            }
        }
        // The text has four lines in fixed order: speed, stamina, henchmen and notes. Unrevealed
        // parts show "...".
        AdditionalTxt.text = Speed + "\n" + Stamina + "\n" + Hench + "\n" + Notes;
    }
    public void HuntBounty()
    {
        if (!BountyPicked && Poster.activeSelf)
        {
            // The day is recorded and advanced, and the profile is saved, before the scene
            // changes.
            Globals.LastAgencyDay = Globals.DayNum;
            Globals.DayHistory[Globals.DayNum] = 1;
            Globals.DayNum++;
            // Before any stat missions, the target's Trait is cleared and the Game scene is
            // entered directly instead of Perks.
            if(Globals.StatMissions == 0)
            {
                Globals.Bounties[Globals.ActiveBounty].Trait = "";
            }
            Standard.ins.SC.Save();
            if (Globals.StatMissions > 0)
            {
                Standard.ins.ChangeScene("Perks");
            }
            else
            {
                Standard.ins.ChangeScene("Game");
            }
            BountyPicked = true;
        }
    }
}
