using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Saves the profile held in Globals, with each bounty's progress, as one PlayerPrefs string under
/// Globals.ProfString; the checkpoint slot is the same key with a "c". A slot never saved, or
/// saved under another DataBaseVersion, loads as a fresh game. Fields that are not saved (Ending,
/// the mission gains) are left as they are by Load.
/// </summary>
public class SaveCode : MonoBehaviour
{
    /// <summary>
    /// Each field is saved from and loaded into the Globals field of the same name; its initial
    /// value is the one a new game starts with.
    /// </summary>
    [Serializable]
    class SaveData
    {
        public int Version;
        public int DayNum = 1;
        public int LastAgencyDay;
        public int XP;
        public float Morality;
        public bool Cheats;
        public int StatMissions;
        public int StatCaught;
        public int StatKilled;
        public int StatEscaped;
        public float TotalBudget = 20;
        public float PlayerSpeed;
        public float PlayerPerception;
        public float PlayerAim;
        public float PlayerNegotiation;
        public int SecretMapFound;
        public int SecretMapPlaced;
        public int PerksReroll;
        public int ActiveBounty = -1;
        public List<int> CaughtBounties = new List<int>();
        public List<int> CurrentBounties = new List<int>();
        // Stats uses slots up to 13, Tut up to 20 + the last territory id, and DayHistory a few
        // days past day 122.
        public int[] Stats = new int[14];
        public int[] Tut = new int[30];
        public int[] DayHistory = new int[140];
        public int[] PerksUnlocked = new int[0];
        public List<BountySave> BountyData = new List<BountySave>();
    }

    /// <summary>
    /// One bounty's progress, saved from and loaded into the BountyInfo fields of the same names.
    /// </summary>
    [Serializable]
    class BountySave
    {
        public string Trait = "";
        public int Status;
        public string InfoFound = "";
        public int CurrentAppearance;
        public int Territory;
        public int Days;
        public int Value;
        public int Henchmen;
    }

    public void Save()
    {
        SaveData data = new SaveData();
        data.Version = Globals.DataBaseVersion;
        Copy(data, null, typeof(Globals), true);
        foreach (BountyInfo b in Globals.Bounties)
        {
            BountySave bs = new BountySave();
            Copy(bs, b, typeof(BountyInfo), true);
            data.BountyData.Add(bs);
        }
        PlayerPrefs.SetString(Globals.ProfString, JsonUtility.ToJson(data));
    }

    public void Load()
    {
        SaveData data = new SaveData();
        if (PlayerPrefs.GetString(Globals.ProfString) != "")
            JsonUtility.FromJsonOverwrite(PlayerPrefs.GetString(Globals.ProfString), data);
        if (data.Version != Globals.DataBaseVersion)
            data = new SaveData();

        Copy(data, null, typeof(Globals), false);
        for (int i = 0; i < Globals.Bounties.Length; i++)
        {
            // A fresh game keeps each bounty's rolled values and only clears its progress.
            if (i < data.BountyData.Count)
                Copy(data.BountyData[i], Globals.Bounties[i], typeof(BountyInfo), false);
            else
            {
                Globals.Bounties[i].Trait = "";
                Globals.Bounties[i].Status = 0;
                Globals.Bounties[i].InfoFound = "";
                Globals.Bounties[i].CurrentAppearance = 0;
            }
        }
        Array.Resize(ref Globals.PerksUnlocked, Standard.ins.Perks.Count);

        // Values worked out from the saved ones.
        Globals.Month = Standard.ins.GetMonthFromDay(Globals.DayNum);
        Globals.Date = Globals.DateDefault.AddDays(Globals.DayNum);
        // Each skill runs 0-5, so the level runs 0-20, with a perk at every fifth level.
        Globals.PlayerLvl = Mathf.RoundToInt(Globals.PlayerSpeed + Globals.PlayerPerception + Globals.PlayerAim + Globals.PlayerNegotiation);
        Globals.PerksCount = Globals.PlayerLvl / 5;
        Globals.PerksUnlockedCount = Array.FindAll(Globals.PerksUnlocked, p => p == 1).Length;
        // Every month before the current one has been paid at the bank: month n costs n x 1000.
        Globals.DebtPaid = 0;
        for (int m = 1; m < Globals.Month; m++)
            Globals.DebtPaid += m * 1000;
        Globals.DifficultyTweakNeg = 1;
        Globals.DifficultyTweakPos = 1;
        Globals.HowsItGoing = 1;

        // The board offers the listed bounties that are still out there and not out of appearances.
        Globals.AvailableBounties = new List<BountyInfo>();
        foreach (BountyInfo b in Standard.ins.AvailableBounties)
        {
            BountyInfo bounty = Globals.Bounties[b.id];
            if (bounty.Status < 2 && bounty.CurrentAppearance < bounty.MaxAppearances)
                Globals.AvailableBounties.Add(bounty);
        }
    }

    public void ResetProgress()
    {
        PlayerPrefs.DeleteKey(Globals.ProfString);
        PlayerPrefs.DeleteKey(Globals.ProfString + "c");
    }

    /// <summary>
    /// Copies each field of a saved object to or from the field of the same name on target (a
    /// static field when target is null).
    /// </summary>
    static void Copy(object saved, object target, Type targetType, bool toSaved)
    {
        foreach (FieldInfo f in saved.GetType().GetFields())
        {
            FieldInfo t = targetType.GetField(f.Name);
            if (t == null)
                continue;
            if (toSaved)
                f.SetValue(saved, t.GetValue(target));
            else
                t.SetValue(target, f.GetValue(saved));
        }
    }
}
