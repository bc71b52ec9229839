/*
 * Static state shared by the scripts: input actions, scene and pause flags, the calendar, player
 * stats, money and XP gains, bounties, inventory and perks. Fields with no initializer start at
 * zero, false or null. Arrays such as Stats, Tut and Bounties must therefore be assigned before
 * any script indexes them.
 */
using System;
using InControl;
using System.Collections.Generic;

public static class Globals
{
    public static InputDevice device;
    public static MyCharacterActions actions;
    public static int ProfNum;
    public static string ProfString;
    public static State CurrentState;
    public static Mode CurrentMode;
    public static string SceneName;
    public static string SceneToLoad;
    public static bool FadeIn;
    public static bool Paused;
    /// <summary>
    /// Spy adds its travel speed times WorldSpeed to its progress each frame, so zero stops every
    /// spy.
    /// </summary>
    public static float WorldSpeed;
    public static float StoredMasterVol;
    public static bool ScreenShake;
    public static bool Vibration;
    public static float AspectRatio;
    public static BuildVer Build = BuildVer.Steam;
    public static float MouseSpeed = 6f;
    public static string SpecialBuild = "";
    public static int DataBaseVersion = 5;
    public static string SteamID = "NoID";
    public static string UserName = "<no name>";
    public static DateTime Date;
    public static bool ShowUI = true;
    public static int LastAgencyDay;
    public static int DayNum;
    public static int Month;
    public static float DebtPaid;
    public static int XP;
    public static string CamMode = "Normal";
    /// <summary>
    /// CtrlImg and CursorCode compare this to "Mouse"; any other value is treated as a gamepad.
    /// </summary>
    public static string CtrlType = "Mouse";
    public static string GamepadCtrlMode = "GamepadDirect";
    public static float Morality;
    public static float Health;
    public static float HowsItGoing;
    public static float DifficultyTweakPos;
    public static float DifficultyTweakNeg;
    public static bool Cheats;
    public static float PlayerMaxViz;
    public static int PlayerLvl;
    public static int StatMissions;
    public static int StatCaught;
    public static int StatKilled;
    public static int StatEscaped;
    public static float GainMoney;
    public static float GainMoneyBounty;
    public static float GainMoneyGold;
    public static float GainMoneyOther;
    public static float GainXp;
    public static float GainXpBounty;
    public static float GainXpSpeed;
	public static float GainXpDay;
    public static int Sickdays;
    public static BountyInfo[] Bounties;
    public static List<int> CaughtBounties;
    /// <summary>
    /// StoreCode increments Stats[2] on each purchase, and TheWheel keeps winnings in Stats[5] and
    /// losses in Stats[6] in hundredths of gold, so Stats needs at least seven entries.
    /// </summary>
    public static int[] Stats;
    public static int[] Tut;
    /// <summary>
    /// WelcomeScreen writes 1 to Tut[20 + territory id], so Tut must reach past 20 plus the largest
    /// territory id.
    /// </summary>
    public static int[] DayHistory;
    public static List<BountyInfo> AvailableBounties = new List<BountyInfo>();

    public static List<int> CurrentBounties;
    /// <summary>
    /// At -1 no bounty is active, yet StoreCode indexes Bounties with this value, so a bounty must
    /// be chosen before the store opens.
    /// </summary>
    public static int ActiveBounty = -1;
    public static DateTime DateDefault = new DateTime(1881, 8, 31);
    public static float TotalBudget = 20;
    /// <summary>
    /// Spy picks a faster fog-check interval when GameSpeed is above 1.05.
    /// </summary>
    public static float GameSpeed = 1;
    public static bool GameRunning = false;
    public static float PlayerSpeed = 0;
    public static float PlayerPerception = 0;
    public static float PlayerAim = 0;
    public static float PlayerNegotiation = 0;
    public static int Ending = 1;
    public static float GoldExchangeRate = 20;
    public static List<Item> Inventory = new List<Item>();
    /// <summary>
    /// StoreCode refuses a purchase once Inventory.Count reaches this size.
    /// </summary>
    public static int InventorySize = 5;
    public static int SecretMapFound;
    public static int SecretMapPlaced;
    //Perks
    public static int PerksCount;
    public static int PerksReroll;
    public static int[] PerksUnlocked;
    public static int PerksUnlockedCount;
    //extra perksbought imortant
    public static List<int> Perks = new List<int>();
    public static bool InventoryChanged = true;
}
