/*
 * Runs one bounty hunt on the overworld map. Start rolls the bounty's will and aim from the active
 * bounty and the difficulty, places hunter and bounty at opposite corners, applies stat and perk
 * bonuses and fills the inventory; Update then drives everything each frame as a state machine
 * keyed on the Mode string. Timed actions go through WaitFor, which sets an absolute WaitUntil on
 * WorldTimer and speeds the game up, and the mode still set when the wait ends picks the
 * completion handler. WorldTimer is the shared clock, ten units per in-game hour, from which Hour,
 * the day count, lighting, sight distance and weather are derived; it advances while riding,
 * waiting, sniping or boosting, or through PassTime. Rides follow a two-point WayPoints list, with
 * progress given by TravelTime over Distance. The hunt ends through Arrest, Shoot, BountyEscaped,
 * GetShot, GetBeatenUp or GiveUp, which fill the Globals gain totals and pass to SaveAndEnd for
 * saving and the scene change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using System.Globalization;

public class SFCode : MonoBehaviour
{
    //References
    public PlayerCode Player;
    /// <summary>
    /// Map transform of the hunter. Rides, Cactus wandering and direct gamepad steering all move
    /// its localPosition, and every unfrozen frame of Update clamps it to 0.2 inside the map
    /// half-extents.
    /// </summary>
    public Transform PlayerOnMap;
    /// <summary>
    /// Holds the bounty's rolled Will and Aim and their ranges, which Start fills in. Start later
    /// reassigns the field from BountyOnMap's component.
    /// </summary>
    public Bounty Bounty;
    public Transform BountyOnMap;
    public MapGen Map;
    /// <summary>
    /// Current state name. Update branches on it every frame and most actions switch it through
    /// SetMode, so a misspelt mode string matches no branch and nothing reacts to it.
    /// </summary>
    public string Mode;

    // --Misc Values--
    private float WaitUntil = 0f; //If >0, a wait is in process.
    /// <summary>
    /// Counter shared by many modes: 0 to 1 progress during a wait, aim progress while sniping,
    /// timing for the intro, and short delays for boost start, binoculars and the camp popup. Each
    /// mode that relies on it resets it when entered.
    /// </summary>
    private float EventTimer = 0f; //Keeps track of use of menus and stuff.
    /// <summary>
    /// Length of the current wait in world seconds, used as the divisor when progress is turned
    /// into the 0 to 1 EventTimer.
    /// </summary>
    private float WaitTime = 0f;
    /// <summary>
    /// Real seconds left in a Freeze. While it is positive, Update skips all game logic except the
    /// camera glide, animator sync, the gallop loop and the final clamps.
    /// </summary>
    private float FreezeTimer = 0f;
    public TextMeshProUGUI EventText;
    public Image EventCircle;
    /// <summary>
    /// Game clock in world seconds. Hour is WorldTimer / 10 minus the days already passed, so the
    /// starting 120 puts the hunt at 12:00 on day one, and each day spans 240.
    /// </summary>
    private float WorldTimer = 120f;
    public float Hour = 0f;
    /// <summary>
    /// 0 at midnight, rising linearly to 1 at noon and falling back. It drives the day/night
    /// grading curve, the night-travel stat and the low-energy tutorial check.
    /// </summary>
    private float DayLight = 0f;
    public int Days = 1;
    public AnimationCurve DayLightCurve;
    /// <summary>
    /// Length of the current two-point path. ClearPath sets it to 0 when no path exists.
    /// </summary>
    public float Distance = 0f;
    /// <summary>
    /// Distance minus TravelTime, refreshed each unfrozen frame; the distance label shows only
    /// while it is above 0.1.
    /// </summary>
    private float DistanceLeft = 0f;
    /// <summary>
    /// Map distance already covered on the current path, so TravelTime / Distance is the fraction
    /// used to place the hunter between the two waypoints.
    /// </summary>
    public float TravelTime = 0f;
    /// <summary>
    /// Percent chance, checked about once per world second while in Map mode, that a buried item
    /// under the hunter stops the ride. At 0 the check is off; Start raises it to 45 at perception
    /// 4 or more.
    /// </summary>
    private float NoticeThings = 0f;
    private float NoticeTimer = 0f;
    /// <summary>
    /// World seconds of boost that one coffee adds. It is also the denominator of the coffee UI
    /// fill.
    /// </summary>
    private float CoffeeFull = 20f;
    public float Gold = 0f;
    /// <summary>
    /// Information on the bounty. AddInfo keeps it a whole number between 0 and 95 plus the
    /// negotiation level.
    /// </summary>
    public float Info = 0f;
    /// <summary>
    /// Bonus added to each information roll when asking about the bounty. Start sets it from
    /// negotiation and the bounty's trait.
    /// </summary>
    public float InfoGain = 0f;
    /// <summary>
    /// Index into Standard.ins.Colors for the info label. AddInfo sets it to 2 to 5 according to
    /// how Info compares with the bounty's will range.
    /// </summary>
    public int InfoLvl = 0;
    private Vector3 PlayerPosLastFrame;
    /// <summary>
    /// Percent chance of loose gold on a search. It grows by 5 after each miss and returns to
    /// RandomGoldChanceDefault after a find.
    /// </summary>
    private int RandomGoldChance = 25;
    private int RandomGoldChanceDefault = 25;
    /// <summary>
    /// Exclusive upper bound, in tenths of gold, for loose finds: 4 allows 0.2 or 0.3, and 6 allows
    /// 0.2 to 0.5.
    /// </summary>
    private int RandomGoldChanceMax = 4;
    /// <summary>
    /// Exclusive upper bound, in tenths of gold before the difficulty factor, for dig-site rewards.
    /// </summary>
    private int MaxDebrisGold = 15;
    /// <summary>
    /// Fraction of the gold value kept when the hunt ends by being shot or beaten up. At 1 (aim 4
    /// or more) nothing is lost.
    /// </summary>
    private float MoneyKept = 0.5f;
    /// <summary>
    /// Sight factor currently in effect, eased toward SightDistTarget. The fog-clearing radius is
    /// Player.Perception times this value.
    /// </summary>
    private float SightDist = 0.7f;
	/// <summary>
	/// Sight factor wanted for this frame. Update rebuilds it every frame from the hour band, a
	/// perk, coffee and weather.
	/// </summary>
	public float SightDistCurrent = 0.7f;
    /// <summary>
    /// Value SightDist is easing toward. Only SetSightDist changes it.
    /// </summary>
    private float SightDistTarget = 0.7f;
    /// <summary>
    /// Map units per world second on the current terrain. Update sets it from the terrain
    /// collider's tag while in Map mode and keeps the last value when no terrain is hit.
    /// </summary>
    private float TravelSpeed;
    /// <summary>
    /// Speed on roads. Start raises it to 1.2 at speed stat 5.
    /// </summary>
    private float RoadSpeed = 0.9f;
    /// <summary>
    /// SightDist at the moment the target last changed; the start point of the ease.
    /// </summary>
    private float SightDistPrev = 0f;
    /// <summary>
    /// Ease progress. Lerp clamps at 1, so at 4 per second the ease finishes after a quarter of a
    /// game second.
    /// </summary>
    private float SightDistTimer = 0f;
    /// <summary>
    /// Reveal radius shown around the hunter: SightDist * 4 plus 0.2 per perception level. For
    /// example, 0.7 with perception 3 gives 3.4, drawn at twice that as a diameter.
    /// </summary>
    public float ViewDist = 0f;
    /// <summary>
    /// ViewDist as computed once in Start from the starting sight factor. It is the vantage reveal
    /// radius and the binocular reach.
    /// </summary>
    public float MaxViewDist = 0f;
    /// <summary>
    /// Seconds since the last path was set, counted up to 5 while in Map mode.
    /// </summary>
    public float LastClickTime;
    private Vector2 ClickPos = Vector2.zero;
    /// <summary>
    /// +1 or -1. It is added to the bounty's will or aim when the player's value ties exactly, so
    /// no tie remains. Start makes it -1 when Globals.HowsItGoing is above 1.
    /// </summary>
    private int coinFlip = 1;
    /// <summary>
    /// Per-hunt stats added into Globals.Stats by SaveAndEnd. Distances are multiplied by 100 and
    /// rounded there.
    /// </summary>
    private float StatDistTraveled = 0f;
    private float StatNightTraveled = 0f;
    private int StatCoffee = 0;
    private int StatFood = 0;
    private int StatPeople = 0;
    /// <summary>
    /// Length in world seconds of a first dig at a dig site. A perk shortens it to 2.5.
    /// </summary>
    private float ScavengeTime = 10f;
    public Confrontation Confrontation;
    /// <summary>
    /// Change in hunter-to-camera distance since the last moving frame, scaled by 1000. It is
    /// negative while the hunter pulls away from the camera centre, which feeds auto-follow.
    /// </summary>
    private float CenterSpeed = 0f;
    private float CenterDist = 0f;
    private float CenterDistLast = 0f;
    /// <summary>
    /// Negative WeatherTimer value at which the next weather spell starts. The initial -5 is a
    /// marker NewWeather tests to roll a shorter first pause.
    /// </summary>
    private float WeatherInterval = -5f;
    /// <summary>
    /// Snapped compass angle from the last GetLocation call. The bounty arrow rotates toward it as
    /// its z angle.
    /// </summary>
    private float LocationAngle = 0f;
    /// <summary>
    /// Remaining shake strength. At -0.2 or below no shake runs.
    /// </summary>
    private float CamShake = -1f;
    /// <summary>
    /// Energy at sleep start and the energy to reach by the end of the sleep wait; Update lerps
    /// between them by wait progress.
    /// </summary>
    private float SleepStart = 0f;
    private float SleepTarget = 0f;
    private float DistanceToBounty = 0f;
    /// <summary>
    /// Next Hour at which Cactus wandering picks a new drift. UsefulVec3 holds the drift vector.
    /// </summary>
    private float UsefulFloat = 0f;
    private Vector3 UsefulVec3 = Vector3.zero;
    private TerritoryInfo Territory;
    /// <summary>
    /// x scale of the hunter's map sprite: -1 when heading toward positive x, 1 otherwise.
    /// </summary>
    private int PlayerACdir = 1;
    /// <summary>
    /// Camera orthographic size, eased toward MapZoomTarget and written to MapCam every unfrozen
    /// frame.
    /// </summary>
    private float MapZoom = 10f;
    private float MapZoomTarget = 5f;
    /// <summary>
    /// Zoom target in place before the last Zoom call. Boost, binocular and sniper modes restore it
    /// when they end.
    /// </summary>
    private float MapZoomTargetPrev = 5f;
    /// <summary>
    /// Zoom ease progress. Keyboard zoom is accepted only once it reaches 1, and the zoom UI hides
    /// at 2.
    /// </summary>
    private float MapZoomTimer = 2f;
    public GameObject MapView;
    public GameObject CampView;
    public Unit PlayerUnit;
    /// <summary>
    /// Point raycast at the hunter's position each unfrozen frame against ObjVizLayer. A hit on
    /// layer 10 starts a brawl, and a hit on an aggressive bounty opens the confrontation.
    /// </summary>
    private RaycastHit2D PlayerObjHit;
    /// <summary>
    /// Point raycast at the hunter against buried items. Searches turn a hit into treasure, and the
    /// notice check stops the ride on a hit.
    /// </summary>
    private RaycastHit2D ItemOnGroundHit;
    public LayerMask ObjVizLayer;
    public LayerMask ItemOnGroundVizLayer;
    public Inventory Inv;
    public GameObject Discard;
    public RectTransform DiscardLoad;
    /// <summary>
    /// Seconds the discard action has been held. After a discard it is set to -1, so a button still
    /// held removes only one item until it is released.
    /// </summary>
    private float DiscardTimer;

    //Weather
    public int WeatherType = 0;
    // Namey (Clear, Rain, Windstorm, Tumbleweeds)
    public float WeatherTimer = 0f;
    /// <summary>
    /// Length of the next spell, rolled by NewWeather from the territory's duration range.
    /// </summary>
    private float WeatherMax;
    public ParticleSystem RainPs;
    /// <summary>
    /// Emission modules are fetched in Start only for the territory's own weather type, so only
    /// that type's module may be used.
    /// </summary>
    private ParticleSystem.EmissionModule RainPsEm;
    public ParticleSystem DustPs;
    private ParticleSystem.EmissionModule DustPsEm;
    public ParticleSystem TumblePs;

    //Camera
    private Transform MapCamPivot = null;
    private Camera MapCam = null;
    private Camera UICam = null;
	public VolumeProfile Volume = null;
    /// <summary>
    /// Post-processing overrides looked up in Start. Start throws if the profile lacks either of
    /// them.
    /// </summary>
    private LiftGammaGain VolumeLift;
    private ColorAdjustments VolumeColorAdjust;
    public Color VolumeTintColor;
    public float VolumeSaturation;

    //FogOfWar
    public FogOfWar FOW;

    //PlayerVisuals
    public Transform PlayerViz;
    /// <summary>
    /// Animator of the hunter's map sprite. Update hides it while in place, brawl, search, survey
    /// or sniping modes.
    /// </summary>
    private Animator PlayerAC;
    /// <summary>
    /// Wanted animator state for the map sprite. Update writes it to the animator's "state" integer
    /// only when it differs.
    /// </summary>
    private int PlayerACclip = 0;
    /// <summary>
    /// Point the camera follows or glides to, used by auto-follow, the intro and boosting.
    /// </summary>
    private Transform CamFollowTarget;

    //MouseStuff
    public List<Vector2> WayPoints;
    /// <summary>
    /// Place the current ride ends at. Reaching it calls ArriveAtPlace, and Update copies its
    /// position into WayPoints[1] every frame, so a moving target such as the bounty is followed.
    /// </summary>
    private GameObject PlaceToGo;
    /// <summary>
    /// Line from the hunter to the ride's end. It is drawn relative to the hunter, so only its
    /// second point is updated.
    /// </summary>
    private LineRenderer MapLR;
    private LineRenderer DrawingLR;
    /// <summary>
    /// True from pressing Go on the map until release or Stop, while the drag line to the cursor is
    /// shown.
    /// </summary>
    private bool Drawing = false;
    /// <summary>
    /// Road line chosen on the last release onto a road. Reaching an intersection continues to its
    /// second position.
    /// </summary>
    private LineRenderer CurrentRoadLR;
    /// <summary>
    /// Positions already searched. A new search within 1 unit of any of them reports that the spot
    /// was searched.
    /// </summary>
    public List<Vector2> SearchedSpots;
    /// <summary>
    /// Camera position and zoom at the start of the intro glide, set at the end of Start.
    /// </summary>
    private Vector3 LastVec3;
    private float LastFloat;
    /// <summary>
    /// English name of the last direction GetLocation returned, passed to FarmGuy.Dir.
    /// </summary>
    private string EngDir;
    /// <summary>
    /// Mouse world position from the end of the previous frame. Right-drag panning measures mouse
    /// movement from it.
    /// </summary>
    private Vector2 MousePos;
    private Vector3 mouseMove;
    private Vector2 mouseMoveOrig;
    /// <summary>
    /// How far the camera moved since the right button went down. Over 0.1 counts as panning.
    /// </summary>
    private float mouseMoveDist = 0f;
    /// <summary>
    /// Cursor movement for this frame from the move input, scaled by CursorSpeed and clamped to
    /// length 1.
    /// </summary>
    private Vector2 CursorMoveVec;
    /// <summary>
    /// Auto-follow gate: at 1.5 or more the camera drifts toward CamFollowTarget each frame. Manual
    /// panning, drawing and CenterCamOn set it to 0.
    /// </summary>
    private float CamFollowTimer = 0f;
    /// <summary>
    /// Progress of a CenterCamOn glide. At 1 or more no glide runs, so the starting 10 leaves the
    /// camera still.
    /// </summary>
    private float CamFocusTimer = 10f;
    private Vector3 CamFocusOrigin;
    private Vector3 CamFocusTarget;
    public AnimationCurve FocusCurve;

    /// <summary>
    /// Dust animators retriggered at random spots near the hunter. DustTimer has one entry per
    /// animator.
    /// </summary>
    public Animator[] Dust;
    public float[] DustTimer;

    /// <summary>
    /// Set once a right-drag moves the camera more than 0.1. While set, releasing the right button,
    /// Stop or Pet does not act as a click.
    /// </summary>
    private bool Panning = false;
    /// <summary>
    /// Half-width and half-height of the usable view around the camera pivot, rebuilt every frame
    /// from the orthographic size. The defaults apply only before the first Update.
    /// </summary>
    private float CamWidthCap = 8.4f;
    private float CamHeightCap = 6.7f;

    //Boosting
    private Transform HorseBoostViz;
    private Transform HorseBoostDest;
    private Transform HorseBoostCursor;
    /// <summary>
    /// Boost end point captured every frame in HorseBoost mode, read by Boost.
    /// </summary>
    private Vector2 HorseBoostDestPos;

    //Hover
    private GameObject HoverViz;
    /// <summary>
    /// Child ring sized to the vantage reveal radius, shown only while hovering a vantage.
    /// </summary>
    private GameObject HoverDistViz;

    //Place stuff
    private PlaceInfo PI;
    /// <summary>
    /// Type of the place the hunter is at, or 0 on the open map. SetMode("Map") and ExitPlace reset
    /// it while PI stays set.
    /// </summary>
    private int PI_type = 0;
    public GameObject PopupsParent;
    /// <summary>
    /// Popups indexed by place type: PopPlaceUp opens PlacePopups[PI.Type], and Camp uses entry 4
    /// itself as a place.
    /// </summary>
    public PlacePopup[] PlacePopups;

    //Binoc stuff
    public Binoc Bino;
    public Transform BinoMaxViz;

    //Sniper
    private LineRenderer SniperLR;
    private LineRenderer SniperFillLR;
    /// <summary>
    /// Growth factor of the reveal visual while sniping. It starts at 2, matching the normal
    /// diameter, and creeps up to 4.
    /// </summary>
    private float SnipeVizExtraDist = 2f;
    /// <summary>
    /// Aim end point. It follows the target while the aim fills and stays fixed once the shot is
    /// fired.
    /// </summary>
    private Vector3 SniperTargetPos;
    /// <summary>
    /// Units that can be sniped. Start adds the bounty; visible entries are copied into
    /// SnipeTargets every sniping frame.
    /// </summary>
    public List<Unit> Opponents = new List<Unit>();
    public List<Unit> SnipeTargets = new List<Unit>();
    /// <summary>
    /// Unit being aimed at. ToggleSnipe starts on the bounty, and Go cycles through SnipeTargets.
    /// </summary>
    private Unit SnipeTarget;

    public GameObject Spy;
    public GameObject WheelBtn;

    public OccuranceCode Occurances;
    /// <summary>
    /// World seconds of qualifying travel left before the next random event. It counts down only
    /// while moving, and Occur rolls a new value.
    /// </summary>
    private float OccuranceTimer;
    /// <summary>
    /// Events so far this hunt. Events stop at Territory.OccuranceMax, and each one makes later
    /// pauses 3 seconds longer.
    /// </summary>
    private int OccurCounter;

    public TheWheel TheWheel;

    //UI
    private GameObject GameCanvas;
    private TextMeshProUGUI GoldTxt;
    private TextMeshProUGUI InfoTxt;
    private TextMeshProUGUI EnergyTxt;
    private TextMeshProUGUI EnergyNum;
    private RectTransform EnergyBar;
    private TextMeshProUGUI DayTxt;
    private TextMeshProUGUI TimeTxt;
    private TextMeshProUGUI DistTxt;
    private TextMeshProUGUI PromptTxt;
    private Animation PromptAnim;
    private TextMeshProUGUI PromptTxt2;
    private TextMeshProUGUI MainTxt;
    public GameObject CtrlsTut;
    public GameObject CtrlsTutReminder;

    /// <summary>
    /// Real seconds the prompt stays visible; both prompt lines clear at 0.
    /// </summary>
    private float PromptTimer = 0f;
    private Animator HunterAC;
    /// <summary>
    /// Wanted state for the hunter portrait animator; Update writes it only when it differs.
    /// </summary>
    public int HunterACclip = 0;
    private Image DayTint;
    /// <summary>
    /// Red channel and alpha of the full-screen day tint, set by the hour bands and raised by
    /// weather.
    /// </summary>
    private float DayTintRed = 0f;
    private float DayTintAlpha = 0f;
    private GameObject X;
    public GameObject ZoomUI;
    public Transform HotelBtn;
    public StoreCode Store;
    private RectTransform BountyDir;
    /// <summary>
    /// World seconds the bounty direction arrow stays up after a sighting report.
    /// </summary>
    private float BountyDirTimer;
    /// <summary>
    /// Arrow scale progress: it grows from 0 to 1 at 2 per real second while shown and shrinks
    /// afterwards.
    /// </summary>
    private float BountyDirScaleTimer;
    private Image CoffeeUI;

    public TextMeshProUGUI LogTxt;
    public TextMeshProUGUI PlayerStatsTxt;
    public TextMeshProUGUI DateTxt;
    public GameObject MapUI;
    public BountyStats BountyStats;
    /// <summary>
    /// Perk card inspect amount. It rises while the inspect action is held and decays to 0.5;
    /// clamped ranges of it drive the cards' position, scale and spacing.
    /// </summary>
    private float PerkInspect = 1f;

    private GameObject InfoAndCards;
    public PerkSlice[] PS;
    public RectTransform PerkCards;
    public RectTransform InspectRect;
    private Image DayTimeIcon;
    public Sprite[] DayIcons;

    public GameObject InfoPop;
    public TextMeshPro InfoPopTxt;

    public GameObject WelcomeScreen;

    public ImportantInfo Important;

    private RectTransform CursorViz;
    /// <summary>
    /// Gamepad cursor speed. Update resets it to 8 each frame and lowers it while over map objects
    /// so small targets are easier to land on.
    /// </summary>
    private float CursorSpeed = 10f;
    /// <summary>
    /// World position of the cursor, taken from the mouse or moved by gamepad input.
    /// </summary>
    private Vector2 CursorPos;
    /// <summary>
    /// Point raycast at the cursor against every layer not in CursorMask.
    /// </summary>
    private RaycastHit2D CursorHit;
    public LayerMask CursorMask;

    private Transform RoadCursor;
    private Transform RoadDest;
    public Sprite[] RoadHandCursorSprite;
    /// <summary>
    /// Where releasing Go sends the ride: the cursor, or the nearest point on a road under it.
    /// </summary>
    private Vector2 DestinationPos;
    /// <summary>
    /// True after an intersection resumes a ride. While true the path line is hidden and Ride uses
    /// clip 2.
    /// </summary>
    private bool FollowingRoad = false;
    private RaycastHit2D PlaceHit;
    /// <summary>
    /// True when the place under the cursor is revealed, and for direct gamepad the hunter is in
    /// view, so releasing Go travels to that place.
    /// </summary>
    private bool PlaceIsClickable;
    public HandCursor Hand;
    /// <summary>
    /// Localized miles unit appended to the distance label.
    /// </summary>
    private string miles;
    // --Misc Values--

    //Tutorials
    public GameObject InfoScreenMain;
    public Transform InfoScreens;
    /// <summary>
    /// Tutorial screen index to open on the next unfrozen frame; 0 means none.
    /// </summary>
    public int QueueTut;

    //Silhouettes
    private RectTransform Silhouettes;
    /// <summary>
    /// Silhouette strip slide: start x, progress and target x for the SmoothStep in Update.
    /// </summary>
    private float SilPrev;
    private float SilTimer;
    private float SilTarget = -200f;
    public List<GameObject> SilGround;
    public GameObject SilGroundPrefab;
    public Sprite[] SilGroundSprite;
    /// <summary>
    /// TravelTime value at which the next silhouette spawn roll happens.
    /// </summary>
    private float SilSpawnTime;
    /// <summary>
    /// Scroll rate of the silhouette ground. It is reset to 0 each unfrozen frame and set only
    /// while riding or boosting.
    /// </summary>
    private float SilScrollSpeed = 0f;
    
    //Audio
    private Transform AudioClips;
    private AudioSource GallopLoop;
    /// <summary>
    /// Volume driver for the gallop loop. Near a visible bounty it gains 2 per second, while the
    /// end of Update drains 1 per second and caps it at 0.8; the loop stops at 0.
    /// </summary>
    private float GallopLoopTimer;
    private AudioSource TerritoryStinger;
    private AudioSource HorseGallop;
    private AudioSource AmbianceDay;
    private AudioSource AmbianceNight;
    private AudioLoop AmbianceRain;
    private AudioLoop AmbianceStorm;

    //Camp Particles
    private ParticleSystem PS_CampSmoke;
    private ParticleSystem PS_CampSparks;
    private ParticleSystem.EmissionModule PS_CampSmokeEm;
    private ParticleSystem.EmissionModule PS_CampSparksEm;
    /// <summary>
    /// Marker whose position the camp smoke follows while at camp.
    /// </summary>
    private Transform CampSmokePoint;

    /// <summary>
    /// Prepares the hunt before the first frame. The order matters: the bounty's will range must
    /// exist before AddInfo grades the starting info, Map.GenerateMap must run before the map
    /// half-extents place the hunter, and perks must be set before the perk modifiers and the
    /// starting inventory.
    /// </summary>
    void Start()
    {
        Globals.CurrentState = State.Playing;
        Globals.StatMissions++;
        Globals.CurrentBounties.Clear();
        Globals.Sickdays = 0;

        // -1 means no bounty was selected. A fixed bounty, full stats, energy lowered by 50 and 3
        // gold are filled in instead.
        if (Globals.ActiveBounty == -1)
        {
            Globals.ActiveBounty = 7;
            Globals.PlayerSpeed = 5;
            Globals.PlayerPerception = 5;
            Globals.PlayerAim = 5;
            Globals.PlayerNegotiation = 5;
            AddEnergy(-50);
            Gold = 3f;
            Globals.Bounties[Globals.ActiveBounty].Days = 7;
            Globals.Bounties[Globals.ActiveBounty].Territory = 2;
            print("Random bounty: " + Globals.Bounties[Globals.ActiveBounty].Name);
        }

        // Endings above 1 start a special hunt without perks. Ending 2 uses the second-to-last
        // bounty entry and ending 4 the last one.
        if (Globals.Ending > 1)
        {
            Globals.Perks.Clear();
            Globals.PerksCount = 0;
            if (Globals.Ending == 2)
            {
                Globals.ActiveBounty = Globals.Bounties.Length - 2;
                Globals.Bounties[Globals.ActiveBounty].Henchmen = 0;
                Globals.Bounties[Globals.ActiveBounty].Territory = 2;
                Globals.Bounties[Globals.ActiveBounty].Days = 4;
            }
            if (Globals.Ending == 4)
            {
                Globals.ActiveBounty = Globals.Bounties.Length - 1;
                Globals.Bounties[Globals.ActiveBounty].Days = 10;
                BountyStats.transform.parent.gameObject.SetActive(false);
            }
        }
        // Adding the bounty to Opponents makes it a snipe target.
        BountyOnMap.gameObject.SetActive(true);
        Opponents.Add(BountyOnMap.GetComponent<Unit>());
        Standard.ins.LocParam.Bounty = GlobFunc.Loc("Bounty/" + Globals.Bounties[Globals.ActiveBounty].Name);

        print("Day "+ Globals.DayNum + ": hunting bounty " + GlobFunc.Loc("Bounty/" + Globals.Bounties[Globals.ActiveBounty].Name));

        // Marks this day with 100 plus the bounty index. Arrest and Shoot overwrite the day with
        // 200 or 300 plus the index.
        Globals.DayHistory[Globals.DayNum] = 100 + Globals.ActiveBounty;

        // Clears the gain totals so the end-of-hunt math starts from zero.
        Globals.GainMoney = 0; Globals.GainMoneyBounty = 0; Globals.GainMoneyGold = 0; Globals.GainMoneyOther = 0;
        Globals.GainXp = 0; Globals.GainXpBounty = 0; Globals.GainXpSpeed = 0; Globals.GainXpDay = 0;

        MapCamPivot = GameObject.Find("MapCamPivot").transform;
        MapCam = GameObject.Find("MapCam").GetComponent<Camera>();
        UICam = GameObject.Find("UICam").GetComponent<Camera>();

        ///// BUGFIX /////
        UICam.gameObject.SetActive(false);
        UICam.gameObject.SetActive(true);

        MapLR = GameObject.Find("MapLR").GetComponent<LineRenderer>();
        DrawingLR = GameObject.Find("DrawingLR").GetComponent<LineRenderer>();
        DrawingLR.useWorldSpace = false;

        CamFollowTarget = GameObject.Find("CamFollowTarget").transform;

        PlayerAC = GameObject.Find("PlayerOnMapGfx").GetComponent<Animator>();
        // Used by Update for CamWidthCap, the view's horizontal reach.
        Globals.AspectRatio = (float)Screen.width / (float)Screen.height;

        GameCanvas = GameObject.Find("GameCanvas");
        GoldTxt = GameObject.Find("GoldTxt").GetComponent<TextMeshProUGUI>();
        InfoTxt = GameObject.Find("InfoTxt").GetComponent<TextMeshProUGUI>();
        EnergyTxt = GameObject.Find("EnergyTxt").GetComponent<TextMeshProUGUI>();
        EnergyNum = GameObject.Find("EnergyNum").GetComponent<TextMeshProUGUI>();
        EnergyBar = GameObject.Find("EnergyBar").GetComponent<RectTransform>();
        DayTxt = GameObject.Find("DayTxt").GetComponent<TextMeshProUGUI>();
        // LocParam.Item fills the localized day label with "day / limit", for example "1 / 7".
        Standard.ins.LocParam.Item = Days + " / " + Globals.Bounties[Globals.ActiveBounty].Days;
        DayTxt.text = GlobFunc.LocString("Game/Day");
        TimeTxt = GameObject.Find("TimeTxt").GetComponent<TextMeshProUGUI>();
        DistTxt = GameObject.Find("DistTxt").GetComponent<TextMeshProUGUI>();
        PromptTxt = GameObject.Find("PromptTxt").GetComponent<TextMeshProUGUI>();
        PromptAnim = GameObject.Find("PromptAnim").GetComponent<Animation>();
        PromptTxt2 = GameObject.Find("PromptTxt2").GetComponent<TextMeshProUGUI>();
        MainTxt = GameObject.Find("MainTxt").GetComponent<TextMeshProUGUI>();
        MainTxt.gameObject.SetActive(false);

        HunterAC = GameObject.Find("Hunter").GetComponent<Animator>();
        DayTint = GameObject.Find("DayTint").GetComponent<Image>();
        X = GameObject.Find("X");
        X.SetActive(false);
        BountyDir = GameObject.Find("BountyDir").GetComponent<RectTransform>();
        BountyDir.localScale = Vector3.zero;
        CoffeeUI = GameObject.Find("CoffeeUI").GetComponent<Image>();
        CoffeeUI.gameObject.SetActive(false);

        DayTimeIcon = GameObject.Find("DayTimeIcon").GetComponent<Image>();

        miles = GlobFunc.LocString("unit_miles");

        InfoAndCards = GameObject.Find("InfoAndCards");
        if (Globals.PerksCount == 0)
        {
            PerkCards.gameObject.SetActive(false);
        }

        // TryGet fills the override fields from the profile; a missing override stops Start here.
        if (!Volume.TryGet<LiftGammaGain>(out VolumeLift)) throw new System.NullReferenceException("VolumeLift");
        if (!Volume.TryGet<ColorAdjustments>(out VolumeColorAdjust)) throw new System.NullReferenceException("VolumeColorAdjust");

        // Will range: for a bounty will of 2 at difficulty factor 1, WillMin = clamp(40, 20, 100)
        // = 40 and WillMax = 40 + 30 = 70.
        Bounty.WillMin = Mathf.Clamp(Globals.Bounties[Globals.ActiveBounty].Will * 20 * Globals.DifficultyTweakPos, 20, 100);
        Bounty.WillMax = 40 + Globals.Bounties[Globals.ActiveBounty].Will * 15 * Globals.DifficultyTweakPos;
        // Swapping keeps WillMin at or below WillMax, which AddInfo's thresholds and Random.Range
        // rely on.
        if (Bounty.WillMin > Bounty.WillMax) //Flip values if broken
        {
            float bb = Bounty.WillMin;
            Bounty.WillMin = Bounty.WillMax;
            Bounty.WillMax = bb;
        }
        // Rolls the bounty's actual will inside the range and keeps it a whole number from 0 to
        // 99; in the example it is between 40 and 70.
        Bounty.Will = Mathf.RoundToInt(Mathf.Clamp(Random.Range(Bounty.WillMin, Bounty.WillMax), 0, 99));
        float RangeUp;
        RangeUp = 30f;
        // A bounty with will 90 or more gets a smaller aim multiplier.
        if (Bounty.Will >= 90)
        {
            RangeUp = 25;
        }
        // Aim roll: with aim 2, factor 1 and RangeUp 30, AimMin is 60 and the roll falls between
        // 60 and 95.
        Bounty.AimMin = Globals.Bounties[Globals.ActiveBounty].Aim * RangeUp * Globals.DifficultyTweakPos;
        float randomAim = Random.Range(Bounty.AimMin, Bounty.AimMin + 35);
        // Values above 80 are squeezed to 30 percent of the excess: a roll of 95 becomes 80 + 4.5
        // = 84.5, which rounds to 84.
        if (randomAim > 80)
        {
            randomAim = 80 + (randomAim - 80) * 0.3f;
        }
        Bounty.Aim = Mathf.RoundToInt(Mathf.Clamp(randomAim, 0, 99));

        // Builds the stats panel text from the player level and the four upgrade stats, each out
        // of 5.
        PlayerStatsTxt.text = GlobFunc.LocString("Upgrades/Player Level") + " " + Globals.PlayerLvl + "\r\n" + GlobFunc.LocString("Upgrades/Speed") + ": " + Globals.PlayerSpeed + "/5\r\n" + GlobFunc.LocString("Upgrades/Perception") + ": " + Globals.PlayerPerception + "/5\r\n" + GlobFunc.LocString("Upgrades/Aim") + ": " + Globals.PlayerAim + "/5\r\n" + GlobFunc.LocString("Upgrades/Negotiation") + ": " + Globals.PlayerNegotiation + "/5\r\n\r\n";
        
        Bounty = BountyOnMap.GetComponent<Bounty>();
        Silhouettes = GameObject.Find("Silhouettes").GetComponent<RectTransform>();
        CursorViz = GameObject.Find("Cursor").GetComponent<RectTransform>();
        RoadCursor = GameObject.Find("RoadCursor").GetComponent<Transform>();
        RoadCursor.gameObject.SetActive(false);
        RoadDest = GameObject.Find("RoadDest").GetComponent<Transform>();
        RoadDest.gameObject.SetActive(false);
        HorseBoostViz = GameObject.Find("HorseBoostViz").transform;
        HorseBoostDest = GameObject.Find("HorseBoostDest").transform;
        HorseBoostCursor = GameObject.Find("HorseBoostCursor").transform;
        HorseBoostViz.gameObject.SetActive(false);
        HoverViz = GameObject.Find("HoverViz");
        HoverViz.SetActive(false);
        HoverDistViz = HoverViz.transform.GetChild(0).gameObject;
        HoverDistViz.SetActive(false);

        if (I2.Loc.LocalizationManager.CurrentLanguage == "English" || I2.Loc.LocalizationManager.CurrentLanguage == "German" || I2.Loc.LocalizationManager.CurrentLanguage == "French" || I2.Loc.LocalizationManager.CurrentLanguage == "Spanish")
        {
            ZoomUI.transform.GetChild(1).GetComponent<TextMeshProUGUI>().lineSpacing = -5f;
        }
        else
        {
            ZoomUI.transform.GetChild(1).GetComponent<TextMeshProUGUI>().lineSpacing = 5f;
        }

        AudioClips = GameObject.Find("AudioClips").transform;
        GallopLoop = GameObject.Find("GallopLoop").GetComponent<AudioSource>();
        HorseGallop = PlayerOnMap.GetComponent<AudioSource>();
        TerritoryStinger = GameObject.Find("TerritoryStinger").GetComponent<AudioSource>();
        TerritoryStinger.gameObject.SetActive(false);
        AmbianceDay = GameObject.Find("AmbianceDay").GetComponent<AudioSource>();
        AmbianceNight = GameObject.Find("AmbianceNight").GetComponent<AudioSource>();
        AmbianceRain = GameObject.Find("AmbianceRain").GetComponent<AudioLoop>();
        AmbianceStorm = GameObject.Find("AmbianceStorm").GetComponent<AudioLoop>();

        PS_CampSmoke = GameObject.Find("PS_CampSmoke").GetComponent<ParticleSystem>();
        PS_CampSparks = GameObject.Find("PS_CampSparks").GetComponent<ParticleSystem>();
        PS_CampSmokeEm = PS_CampSmoke.emission;
        PS_CampSparksEm = PS_CampSparks.emission;
        PS_CampSmokeEm.rateOverTime = 0f;
        PS_CampSparksEm.rateOverTime = 0f;
        CampSmokePoint = GameObject.Find("CampSmokePoint").transform;
        CampSmokePoint.gameObject.SetActive(false);

        SniperLR = GameObject.Find("SniperLR").GetComponent<LineRenderer>();
        SniperFillLR = GameObject.Find("SniperFillLR").GetComponent<LineRenderer>();
        SniperLR.enabled = false;
        SniperFillLR.enabled = false;

        // Dust must hold at least three animators: the timers are staggered 0, 1 and 2 seconds so
        // the puffs fire one second apart on a 3-second cycle.
        DustTimer = new float[Dust.Length];
        DustTimer[0] = 0f;
        DustTimer[1] = 1f;
        DustTimer[2] = 2f;
        
        if (Globals.HowsItGoing > 1)
        {
            coinFlip = -1;
        }

        // Territory drives the stinger, ambience, fog texture, weather, size limits, tints and
        // event cap for the rest of the hunt.
        Territory = Standard.ins.Territories[Globals.Bounties[Globals.ActiveBounty].Territory];

        // A bounty's own stinger takes precedence over the territory's.
        if (Globals.Bounties[Globals.ActiveBounty].SoundStinger != null)
        {
            TerritoryStinger.clip = Globals.Bounties[Globals.ActiveBounty].SoundStinger;
        }
        else
        {
            TerritoryStinger.clip = Territory.Stinger;
        }

        if (Territory.AmbianceDay != null)
        {
            AmbianceDay.clip = Territory.AmbianceDay;
            AmbianceDay.Play();
        }
        if (Territory.AmbianceNight != null)
        {
            AmbianceNight.clip = Territory.AmbianceNight;
            AmbianceNight.Play();
        }

        // The fog must be scaled and set up before Start's later MakeHole calls.
        FOW.transform.localScale = new Vector3(Territory.FogTexScale, Territory.FogTexScale, 1f);
        FOW.fogOfWarTexture = Territory.FogTex;
        FOW.SetupMap();

        Map.GenerateMap();

        // Start corner one unit inside the map edge. x is mirrored 60 percent of the time and y
        // half the time, so any of the four corners can be chosen.
        Vector3 MapCorner = new Vector3(Map.tHalfWidth - 1, Map.tHalfHeight - 1, 0);
        if (Random.Range(0, 100) < 60)
        {
            MapCorner.x = -MapCorner.x;
        }
        if (Random.Range(0, 100) < 50)
        {
            MapCorner.y = -MapCorner.y;
        }
        // Ending 4 always starts near the top centre instead.
        if (Globals.Ending == 4)
        {
            MapCorner = new Vector3(0, 19.5f, 0);
        }
        PlayerOnMap.localPosition = MapCorner;
        // Seeding last frame's position keeps the first frame from adding the jump to the corner
        // to the distance stat.
        PlayerPosLastFrame = PlayerOnMap.localPosition;

        ParticleSystem.EmissionModule TrailDustEm = GameObject.Find("PS_TrailDust").GetComponent<ParticleSystem>().emission;
        TrailDustEm.rateOverDistance = 35f;

        // A hunter starting on the left faces right.
        if (MapCorner.x < 0)
        {
            PlayerACdir = -1;
        }
        else
        {
            PlayerACdir = 1;
        }

        // A bounty with TravelSpeed 0 is placed 40 to 90 percent of the way from the centre toward
        // the opposite corner; otherwise it starts at the opposite corner itself.
        if (Globals.Bounties[Globals.ActiveBounty].TravelSpeed == 0)
        {
            BountyOnMap.position = -MapCorner * Random.Range(0.4f, 0.9f);
        }
        else
        {
            BountyOnMap.position = -MapCorner;
        }
        
        //Weather
        if (Territory.WeatherType != 0)
        {
            WeatherType = Territory.WeatherType;
            if (Territory.WeatherType == 1)
            {
                RainPsEm = RainPs.emission;
                RainPs.Play();
            }
            if (Territory.WeatherType == 2)
            {
                DustPsEm = DustPs.emission;
                DustPs.Play();
            }
            if (Territory.WeatherType == 3)
            {
                TumblePs.gameObject.SetActive(true);
                TumblePs.Play();
            }
        }

        //Occurances
        OccuranceTimer = Random.Range(13,20);

        //Hide Map place popups (if visible in editor)
        for (int i = 0; i < PlacePopups.Length; i++)
        {
            PlacePopups[i].gameObject.SetActive(false);
        }

        //Generate silhouettes
        for (int i = 0; i < 3; i++)
        {
            GameObject bob = Instantiate(SilGroundPrefab, Silhouettes);
            bob.GetComponent<Image>().sprite = SilGroundSprite[Random.Range(0, SilGroundSprite.Length)];
            bob.transform.localPosition = new Vector3(Random.Range(-400, 400), 40, 0);
            SilGround.Add(bob);
        }

        // In the editor, a perk list shorter than PerksCount is refilled with random distinct
        // perks; the retry loop draws again until it finds an index not yet taken.
        if (Application.isEditor && Globals.Perks.Count < Globals.PerksCount)
        {
            Globals.Perks = new List<int>();
            for (int i = 0; i < PS.Length; i++)
            {
                if (i < Globals.PerksCount)
                {
                    int bob = Random.Range(0, Standard.ins.Perks.Count);
                    while (Globals.Perks.Contains(bob))
                    {
                        bob = Random.Range(0, Standard.ins.Perks.Count);
                    }
                    Globals.Perks.Add(bob);
                }
            }
        }
        SetPerks();

        // Perk modifiers are applied after SetPerks so they read the final list.
        if (Globals.Perks.Contains(7))
        {
            CoffeeFull = 40f;
        }
        if (Globals.Perks.Contains(9))
        {
            ScavengeTime = 2.5f;
        }
        if (Globals.Perks.Contains(3))
        {
            RandomGoldChanceDefault = 40;
            MaxDebrisGold += 10;
        }

        // Perception multiplier: perception 3 gives 1.3, so with sight 0.7 the fog clears in a
        // radius of 0.91.
        Player.Perception = 1f + Globals.PlayerPerception * 0.1f;
        PlayerOnMap.GetComponent<ClearFog>().sightDistance = Player.Perception * SightDist;
        ViewDist = SightDist * 4f + Globals.PlayerPerception * 0.2f;
        MaxViewDist = SightDist * 4f + Globals.PlayerPerception * 0.2f;
        // Scaled to twice the radius because the ring's scale is a diameter.
        HoverDistViz.transform.localScale = new Vector3(MaxViewDist * 2, MaxViewDist * 2, 1);
        
        PlayerViz.localScale = new Vector3(ViewDist * 2, ViewDist * 2, 1);
        
        //Info
        float tempInfoGain = 6f + Mathf.Clamp(Globals.PlayerNegotiation, 0f, 4f) * 1f;
        if (Globals.Bounties[Globals.ActiveBounty].Status == 1)
        {
            tempInfoGain += 10;
        }
        AddInfo(tempInfoGain); //Higher negotiation means higher base info

        //Less easy ways of using perks
        if (Globals.PlayerSpeed >= 5)
        {
            RoadSpeed = 1.2f;
        }
        if (Globals.PlayerPerception >= 5)
        {
            Globals.Bounties[Globals.ActiveBounty].InfoFound = "SpeedStaminaHenchTrait";
        }
        if (Globals.PlayerAim >= 4)
        {
            MoneyKept = 1f;
        }
        // InfoGain steps by negotiation: 0, 1 and 2 map to themselves, 3 is capped at 2, and 4 or
        // 5 give 3.
        if (Globals.PlayerNegotiation <= 3) //Low, Medium or High InfoGain
        {
            InfoGain = Mathf.Clamp(Globals.PlayerNegotiation, 0f, 2f);
        }
        if (Globals.PlayerNegotiation >= 4)
        {
            InfoGain = 3; //Super InfoGain!
        }

        if (Globals.Bounties[Globals.ActiveBounty].Trait == "Liked")
        {
            InfoGain -= 1;
        }
        if (Globals.Bounties[Globals.ActiveBounty].Trait == "Loathed")
        {
            InfoGain += 2;
        }

        // Set after the status check above, so the +10 info bonus applies only to bounties pursued
        // in an earlier hunt.
        Globals.Bounties[Globals.ActiveBounty].Status = 1; //Change status to pursued
        // A zero, silent gain just fills the gold label.
        AddGold(0f, false); //Forces inital Gold text
        
        // Clears the fog around the starting spot before the first frame.
        FOW.MakeHole(PlayerOnMap.position, Player.Perception * SightDist);

        //Wheel
        if (Territory.id > 0)
        {
            WheelBtn.transform.SetParent(PlacePopups[1].GetComponent<MenuInteract>().ButtonsParent[0].transform);
            WheelBtn.GetComponent<RectTransform>().localScale = PlacePopups[1].GetComponent<MenuInteract>().ButtonsParent[0].transform.GetChild(1).GetComponent<RectTransform>().localScale;
            WheelBtn.transform.SetSiblingIndex(3);
        }

        //Inventory
        Globals.Inventory.Clear();
        int water = 1;
        if (Globals.Perks.Contains(0))
        {
            water = 2;
        }
        for (int i = 0; i < water; i++)
        {
            Globals.Inventory.Add(Standard.ins.Items[1]); //Water
        }
        if (Globals.PlayerPerception >= 4)
        {
            NoticeThings = 45;
            MaxDebrisGold += 5;
            RandomGoldChanceMax = 6;
        }
        if (Globals.PlayerAim >= 5)
        {
            Globals.Inventory.Add(Standard.ins.Items[13]); //Monocle
        }
        if (Globals.Perks.Contains(14)) //Tent
        {
            Globals.Inventory.Add(Standard.ins.Items[15]);
        }
        if (Application.isEditor)
        {
            Globals.Inventory.Add(Standard.ins.Items[4]); //Bible
        }
        // InventoryChanged tells Inv the list was replaced before SetBtns rebuilds the buttons.
        Globals.InventoryChanged = true;
        Inv.SetBtns();

        //Date
        SetDate();

        //Misc
        Standard.ins.MBP.transform.Find("Camp").GetComponent<Button>().onClick.RemoveAllListeners();
        Standard.ins.MBP.transform.Find("Camp").GetComponent<Button>().onClick.AddListener(Camp);
        Standard.ins.MBP.transform.Find("Inventory").GetComponent<Button>().onClick.RemoveAllListeners();
        Standard.ins.MBP.transform.Find("Inventory").GetComponent<Button>().onClick.AddListener(ToggleInventory);
        Standard.ins.MBP.ShowBtns("");

        // The editor skips the intro and puts the bounty right next to the hunter.
        if (Application.isEditor)
        {
            SetMode("Map");
            MainTxt.gameObject.SetActive(false);
            BountyOnMap.position = PlayerOnMap.position * 0.95f;
        }
        else
        {
            //First Time Info
            SetMode("StartInfo");
        }

        // The camera starts centred and zoomed to the full map height; LastVec3 and LastFloat
        // record this as the intro glide's start.
        MapCamPivot.position = Vector3.zero;
        MapZoom = Map.tHalfHeight * 2f;
        LastVec3 = MapCamPivot.position;
        LastFloat = MapZoom;
        //Smooth Day/Night
        VolumeTintColor = Color.Lerp(Territory.TintNight, Territory.TintDay, 1f);
        VolumeSaturation = Mathf.Lerp(Territory.SatNight, Territory.SatDay, 1f);
        VolumeLift.lift.Override(VolumeTintColor);
        VolumeColorAdjust.saturation.Override(VolumeSaturation);

        Cursor.visible = false;
        // The mouse cursor starts mid-screen; other controls start on the camera pivot, which is
        // at the origin.
        Vector2 ScreenMid = new Vector2(Screen.width / 2, Screen.height / 2);
        CursorPos = ScreenMid;
        if (Globals.CtrlType != "Mouse")
        {
            CursorPos = MapCamPivot.position;
        }

        Standard.ins.LocParam.Item = GlobFunc.Loc("Territory/" + Territory.Name);
        Log("------------- " + GlobFunc.LocString("Territory/Welcome") + " -------------");
    }

    /// <summary>
    /// Handles reaching a place. Intersections resume the ride; every other type stops travel and
    /// opens its own flow. It is called when a ride reaches PlaceToGo, by PlaceDest when already
    /// there, by Camp, and when an aggressive bounty is touched.
    /// </summary>
    public void ArriveAtPlace(GameObject place)
    {
        print("Arrived at place: "+place);
        PI = place.GetComponent<PlaceInfo>();
        PI_type = PI.Type;

        // Visiting a place other than camp or an intersection pushes the next random event 5
        // seconds later, up to 100.
        if (PI_type != 4 && PI_type != 7) //Camp and Intersection
        {
            OccuranceTimer = Mathf.Clamp(OccuranceTimer + 5, 0, 100);
        }
        // The camera follows the hunter after arrival, since a value of 2 is already past the
        // follow threshold of 1.5.
        if (Globals.CamMode == "Normal")
        {
            CamFollowTimer = 2;
        }

        if (PI.Type == 7) //Intersection
        {
            RoadDest.gameObject.SetActive(false);
            // The road destination's child x scale records the direction the road was taken.
            // Negative continues to the first town; otherwise the ride continues to the current
            // road's second position.
            if (RoadDest.GetChild(0).GetComponent<Transform>().localScale.x < 0f)
            {
                PlaceDest(Map.Towns[0]);
            }
            else
            {
                SetDest(CurrentRoadLR.GetPosition(1));
            }
            // FollowingRoad is set after SetDest, which clears it, so the resumed ride hides the
            // path line.
            FollowingRoad = true;
            Ride(true);
        }
        else
        {
            if (PI.Type == 1) //Town
            {
                // Carrying item index 14 into town leaves the place at once and plays event 14
                // instead of opening the town.
                if (Globals.Inventory.Contains(Standard.ins.Items[14]))
                {
                    ExitPlace();
                    Occurances.gameObject.SetActive(true);
                    Occurances.ThisHappens(14); //Police
                }
                else
                {
                    // With negotiation at 5 the scout is sent out on any town visit while it is
                    // not already active.
                    if (Globals.PlayerNegotiation == 5.0f && Spy.gameObject.activeSelf == false) //Start scout quest on maxed out Negotiation (every new bounty ironically)
                    {
                        ActivateSpy();
                    }
                    PopPlaceUp();
                }
                PlayAudioClip(9); //Town
            }
            // This if/else runs for every type except intersections, so all types but camp pass
            // through Place mode first; the handlers below run afterwards and may switch to
            // another mode.
            if (PI.Type == 4)
            {
                SetMode("Menu");
                PopPlaceUp();
                PlayAudioClip(6);
            }
            else
            {
                SetMode("Place");
            }
            if (PI.Type == 2)
            {
                Scavenge();
                PlayAudioClip(8);
            }
            if (PI.Type == 3)
            {
                Vantage();
                PlayAudioClip(0);
            }
            if (PI.Type == 5)
            {
                PlayAudioClip(5);
                if (Globals.Tut[3] == 0) { InfoPopUp(3); } //Confront Info
                PopPlaceUp();
            }
            // Type 6 answers at once through AskAboutBounty and sends the hunter back to the map.
            if (PI.Type == 6)
            {
                AskAboutBounty();
                ExitPlace();
            }

            // Any arrival other than an intersection ends the ride and removes the path.
            PlaceToGo = null;
            Player.Traveling = false;
            WayPoints.Clear();
            MapLR.enabled = false;
        }

        X.SetActive(false);
    }

    /// <summary>
    /// Shows tutorial screen i alone, hides the place popups and marks the screen as seen in
    /// Globals.Tut. InfoClose undoes this.
    /// </summary>
    public void InfoPopUp(int i)
    {
        InfoScreenMain.SetActive(true);
        PopupsParent.SetActive(false);
        SetMode("InfoScreen");
        for (int screen = 0; screen < InfoScreens.childCount; screen++)
        {
            InfoScreens.GetChild(screen).gameObject.SetActive(false);
        }
        InfoScreens.GetChild(i).gameObject.SetActive(true);
        Globals.Tut[i] = 1;
    }

    /// <summary>
    /// Closes a tutorial screen and advances the start sequence: StartInfo2 may show the scout
    /// screen next (StartInfo3), and both lead to the welcome step; in any other mode it returns to
    /// the map.
    /// </summary>
    public void InfoClose()
    {
        PopupsParent.SetActive(true);
        if (Mode == "StartInfo2")
        {
            if (Globals.Tut[7] == 0)
            {
                InfoPopUp(7); //Show about sending scout
                SetMode("StartInfo3");
            }
            else
            {
                SetMode("Welcome");
            }
        }
        else if (Mode == "StartInfo3")
        {
            SetMode("Welcome");
        }
        else
        {
            InfoScreenMain.SetActive(false);
            // During a confrontation the mode is kept so the fight continues.
            if (Mode != "Confront")
            {
                SetMode("Map");
            }
        }
    }

    public void WelcomeClose()
    {
        WelcomeScreen.SetActive(false);
        SetMode("Intro");
    }

    /// <summary>
    /// Adds gold, rounds the total to cents and refreshes the label. For example, 2.5 + 0.333 =
    /// 2.833 is stored as 2.83. A negative amount is how payments are made.
    /// </summary>
    public void AddGold(float f, bool PlaySound = true)
    {
        Gold += f;
        Gold = Mathf.Round(Gold * 100f) / 100f;
        GoldTxt.text = GlobFunc.LocString("Game/Gold") + ": " + Gold.ToString("0.00");
        GoldTxt.GetComponent<Animation>().Play();
        if (PlaySound)
        {
            GoldTxt.GetComponent<AudioSource>().Play();
        }
    }

    /// <summary>
    /// Adds f to Info and grades the result against the bounty's will range to set the label text,
    /// InfoLvl and its colour.
    /// </summary>
    public void AddInfo(float f)
    {
        // Keeps Info whole and between 0 and 95 plus negotiation; at negotiation 5 the ceiling is
        // 100.
        Info = Mathf.Round(Mathf.Clamp(Info + f, 0, 95f + Globals.PlayerNegotiation));
        Color tempColour = Standard.ins.Colors[1];
        string tempString = GlobFunc.LocString("Game/InfoNotEnough");
        // With WillMin 40 and WillMax 70 (a spread of 30), the thresholds are above 40 weak, above
        // 52 mediocre, above 64 strong and above 73 solid. Later checks overwrite earlier ones, so
        // the highest match wins.
        if (Info > Bounty.WillMin)
        {
            tempString = GlobFunc.LocString("Game/InfoWeak");
            InfoLvl = 2;
        }
        if (Info > Bounty.WillMax - (Bounty.WillMax - Bounty.WillMin) * 0.6f)
        {
            tempString = GlobFunc.LocString("Game/InfoMediocre");
            InfoLvl = 3;
        }
        if (Info > Bounty.WillMax - (Bounty.WillMax - Bounty.WillMin) * 0.2f)
        {
            tempString = GlobFunc.LocString("Game/InfoStrong");
            InfoLvl = 4;
        }
        if (Info > Bounty.WillMax + (Bounty.WillMax - Bounty.WillMin) * 0.1f)
        {
            tempString = GlobFunc.LocString("Game/InfoSolid");
            InfoLvl = 5;
        }
        // If Info is not above WillMin, none of the branches ran, so InfoLvl keeps its earlier
        // value, which is 0 at the start.
        tempColour = Standard.ins.Colors[InfoLvl];

        InfoTxt.text = tempString + " (" + Info.ToString("00") + ")";
        InfoTxt.color = tempColour;
        InfoTxt.GetComponent<Animation>().Play();
        InfoTxt.GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// Opens the popup for PI.Type and applies that type's extras: town prices, camp smoke and
    /// inspect panels, or the full confrontation setup.
    /// </summary>
    public void PopPlaceUp()
    {
        PlacePopups[PI.Type].gameObject.SetActive(true);
        if (PI.Type == 1) //Town
        {
            TownUpdate();
            HunterACclip = 5;
            Standard.ins.MBP.ShowBtns("SelectBack");
        }
        if (PI.Type == 4) //Camp
        {
            HunterACclip = 50;
            PlayerACclip = 50;
            Standard.ins.MBP.ShowBtns("SelectBack");
            EventTimer = 0;
            PS_CampSmokeEm.rateOverTime = 4f;
            PS_CampSparksEm.rateOverTime = 10f;
            // Camp particles shrink as the map zooms in: at MapZoom 5 the scale is 1 - 0.6 = 0.4.
            Vector3 tempParticleScale = Vector3.one - Vector3.one / MapZoom * 3;
            PS_CampSmoke.transform.localScale = tempParticleScale;
            PS_CampSparks.transform.localScale = tempParticleScale;
            CampSmokePoint.gameObject.SetActive(true);
            if (Globals.PerksCount > 0) { PerkInspect = 1f; }
            BountyStats.Inspect = 1f; }
        if (PI.Type == 5) //Confrontation
        {
            PlacePopups[PI.Type].PPName.text = GlobFunc.Loc("Bounty/" + Globals.Bounties[Globals.ActiveBounty].Name);
            PlacePopups[PI.Type].PPImg.sprite = Globals.Bounties[Globals.ActiveBounty].Img;

            // Confrontation aim: 80 percent of energy, plus 5, plus 3 per aim level up to 5. With
            // energy 60 and aim 3 that is 48 + 5 + 9 = 62.
            Player.Aim = Mathf.RoundToInt(Player.Energy * 0.8f + 5 + 3 * Mathf.Clamp(Globals.PlayerAim, 0f, 5f));

            // Reuses the info label without its five-character " (NN)" suffix that AddInfo
            // appends.
            Standard.ins.LocParam.Item = InfoTxt.text.Substring(0, InfoTxt.text.Length - 5);
            Standard.ins.LocParam.Num = Player.Aim;
            PlacePopups[PI.Type].BtnsParent.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().text = GlobFunc.LocString("Confrontation/ConfrontConvince");
            // Shows the aim cost of convincing: 10, or the whole aim if it is below 10.
            PlacePopups[PI.Type].BtnsParent.GetChild(0).GetChild(1).GetComponent<TextMeshProUGUI>().text = "( -" + Mathf.Clamp(10f, 0f, Player.Aim) + "% " + GlobFunc.LocString("Upgrades/Aim") + ")";
            PlacePopups[PI.Type].BtnsParent.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().text = GlobFunc.LocString("Confrontation/DrawAim");
            GallopLoop.volume = 0f;

            HunterACclip = 20;
            Standard.ins.MBP.ShowBtns("");
            PerkCards.gameObject.SetActive(false);
            BountyStats.Rect.gameObject.SetActive(false);
            InspectRect.gameObject.SetActive(false);
            MapUI.SetActive(false);
            Silhouettes.localScale = new Vector3(1f, 1f, 1f);
            // Zooms in to 2 without the zoom UI and centres on the hunter before handing control
            // to Confrontation.
            Zoom(2.0f, false);
            CenterCamOn(PlayerOnMap);
            SetMode("Confront");
            Confrontation.SetMode("Confront");
            SetPrompt("");
        }
        if (PI.Type == 6)
        {
            HunterACclip = 5;
        }
    }

    /// <summary>
    /// Digs at a dig site. The first visit waits ScavengeTime and disables the collider so the site
    /// cannot be picked again; the reward comes when the wait ends in Update. A used site that
    /// still holds an object gets a short 1-second search.
    /// </summary>
    public void Scavenge()
    {
        if (PI.Used == false)
        {
            WaitFor(ScavengeTime, GlobFunc.LocString("Game/ActionDig"));
            CenterCamOn(PlayerOnMap);
            HunterACclip = 16;
            PI.GetComponent<CircleCollider2D>().enabled = false;
            PI.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = PI.UsedSprite;
        }
        else
        {
            if (PI.ObjectToFind != null) //Additional search after used
            {
                WaitFor(1f, GlobFunc.LocString("Game/ActionSearch"));
                CenterCamOn(PlayerOnMap);
            }
        }
    }
    
    /// <summary>
    /// Starts surveying at an unused place: 20 world seconds at a vantage (PI_type 3), otherwise 5.
    /// The popup is hidden while Update widens the reveal.
    /// </summary>
    public void Vantage()
    {
        if (PI.Used == false)
        {
            EventTimer = 0;
            SetMode("Surveying");
            if (PI_type == 3) //Vantage
            {
                WaitFor(20f, GlobFunc.LocString("Game/ActionSurvey"));
                HunterACclip = 12;
            }
            else //Not vantage
            {
                WaitFor(5f, GlobFunc.LocString("Game/ActionSearch"));
            }

            PlacePopups[PI.Type].gameObject.SetActive(false);
            CenterCamOn(PlayerOnMap);
        }
    }

    /// <summary>
    /// Ends a survey. Restores the hunter's fog radius, then either resolves a search or spends the
    /// vantage.
    /// </summary>
    public void VantageEnd()
    {
        PlayerOnMap.GetComponent<ClearFog>().sightDistance = Player.Perception * SightDist;
        if (PI_type != 3) //Not vantage
        {
            SetMode("Place");
            // A buried item under the hunter gives 4.5 to 7.9 gold (45 to 79 tenths), leaves a
            // marker prefab in its place and is removed from the map's list.
            if (ItemOnGroundHit.collider != null)
            {
                float treasure = (Random.Range(45, 80)) * 0.1f;
                AddGold(treasure);
                Standard.ins.LocParam.Gold = treasure;
                SetPrompt(GlobFunc.LocString("Game/FoundTreasure"));
                Instantiate(Map.ItemOnGroundPrefab[2], Map.ItemsOnGroundParent).transform.position = ItemOnGroundHit.collider.gameObject.transform.position;
                Map.ItemsOnGround.Remove(ItemOnGroundHit.collider.gameObject);
                Destroy(ItemOnGroundHit.collider.gameObject);
            }
            else
            {
                // Finds the nearest searched spot. An empty list leaves 1000, which counts as
                // fresh ground.
                float mostNear = 1000;
                foreach (Vector2 searched in SearchedSpots)
                {
                    if (Vector2.Distance(searched, PlayerOnMap.position) < mostNear)
                    {
                        mostNear = Vector2.Distance(searched, PlayerOnMap.position);
                    }
                }
                if (mostNear > 1f)
                {
                    if (RandomChance(RandomGoldChance))
                    {
                        // Loose gold is 0.2 or 0.3 with the default maximum of 4.
                        float randomGold = (Random.Range(2, RandomGoldChanceMax)) * 0.1f;
                        AddGold(randomGold);
                        SetPrompt(GlobFunc.LocString("Game/Found") + " " + randomGold.ToString("0.00") + " " + GlobFunc.LocString("Game/Gold").ToLower() + ".");
                        RandomGoldChance = RandomGoldChanceDefault;
                    }
                    else
                    {
                        SetPrompt(GlobFunc.LocString("Game/FoundNothing"));
                        RandomGoldChance += 5;
                    }
                }
                else
                {
                    SetPrompt(GlobFunc.LocString("Game/AlreadySearched"));
                }

                // Only new positions are stored, so repeats do not grow the list.
                if (SearchedSpots.Contains(PlayerOnMap.position) == false)
                {
                    SearchedSpots.Add(PlayerOnMap.position);
                }
            }
            PopPlaceUp();
        }
        else
        {
            // Survey at a vantage: it is spent for good, with its collider off and the used sprite
            // shown.
            SetPrompt(GlobFunc.LocString("Game/VantageUsed"));
            PI.Used = true;
            PI.GetComponent<CircleCollider2D>().enabled = false;
            PI.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = PI.UsedSprite;
            ExitPlace();
        }
    }

    /// <summary>
    /// Searches the ground around the hunter for 5 world seconds. If started at a place, the place
    /// is exited first; LookAroundEnd resolves the result.
    /// </summary>
    public void LookAround()
    {
        if (PI_type != 0)
        {
            ExitPlace();
        }
        EventTimer = 0;
        SetMode("LookAround");
        WaitFor(5f, GlobFunc.LocString("Game/ActionSurvey"));
        CenterCamOn(PlayerOnMap);
    }

    /// <summary>
    /// Resolves LookAround with the same search rules as a search at a place, returning to the map
    /// and reopening the popup only if a place was still set.
    /// </summary>
    public void LookAroundEnd()
    {
        PlayerOnMap.GetComponent<ClearFog>().sightDistance = Player.Perception * SightDist;
        SetMode("Map");
        if (ItemOnGroundHit.collider != null)
        {
            float treasure = (Random.Range(45, 80)) * 0.1f;
            AddGold(treasure);
            Standard.ins.LocParam.Gold = treasure;
            SetPrompt(GlobFunc.LocString("Game/FoundTreasure"));
            Instantiate(Map.ItemOnGroundPrefab[2], Map.ItemsOnGroundParent).transform.position = ItemOnGroundHit.collider.gameObject.transform.position;
            Map.ItemsOnGround.Remove(ItemOnGroundHit.collider.gameObject);
            Destroy(ItemOnGroundHit.collider.gameObject);
            // Finding treasure this way also uses up one item of index 10.
            RemoveInventoryItem(-1, 10);
        }
        else
        {
            float mostNear = 1000;
            foreach (Vector2 searched in SearchedSpots)
            {
                if (Vector2.Distance(searched, PlayerOnMap.position) < mostNear)
                {
                    mostNear = Vector2.Distance(searched, PlayerOnMap.position);
                }
            }
            if (mostNear > 1f)
            {
                if (RandomChance(RandomGoldChance))
                {
                    float randomGold = (Random.Range(2, RandomGoldChanceMax)) * 0.1f;
                    AddGold(randomGold);
                    Standard.ins.LocParam.Gold = randomGold;
                    SetPrompt(GlobFunc.LocString("Game/FoundGold"));
                    RandomGoldChance = RandomGoldChanceDefault;
                }
                else
                {
                    SetPrompt(GlobFunc.LocString("Game/FoundNothing"));
                    RandomGoldChance += 5;
                }
            }
            else
            {
                SetPrompt(GlobFunc.LocString("Game/AlreadySearched"));
            }

            if (SearchedSpots.Contains(PlayerOnMap.position) == false)
            {
                SearchedSpots.Add(PlayerOnMap.position);
            }
        }
        if (PI_type != 0)
        {
            PopPlaceUp();
        }
    }

    /// <summary>
    /// Starts a half-second glide (2 per unscaled second) of the camera to the target's current
    /// position along FocusCurve, and stops auto-follow.
    /// </summary>
    public void CenterCamOn(Transform target)
    {
        CamFollowTimer = 0;
        CamFocusOrigin = MapCamPivot.position;
        CamFocusTarget = target.position;
        CamFocusTimer = 0;
    }

    /// <summary>
    /// Jumps the camera to the target at once; CamFocusTimer at 2 leaves no glide running.
    /// </summary>
    public void CenterCamNow(Transform target)
    {
        MapCamPivot.position = target.position;
        CamFocusOrigin = MapCamPivot.position;
        CamFocusTarget = target.position;
        CamFocusTimer = 2;
    }

    /// <summary>
    /// Eats and drinks if the inventory holds item index 1. With i of -1 the first such item is
    /// removed; otherwise slot i is removed. Energy goes up by 20, or 40 with a perk when energy is
    /// below 30.
    /// </summary>
    public void Eat(int i = -1)
    {
        if (Globals.Inventory.Contains(Standard.ins.Items[1]))
        {
            SetMode("Eat");
            // A perk shortens the meal wait. A speed of 1 makes the game speed 1 plus half the
            // wait, instead of WaitFor's default 3.
            if (Globals.Perks.Contains(5))
            {
                WaitFor(1.0f, GlobFunc.LocString("Game/ActionEat"), 1f);
            }
            else
            {
                WaitFor(2.5f, GlobFunc.LocString("Game/ActionEat"), 1f);
            }
            if (i == -1)
            {
                RemoveInventoryItem(-1, 1);
            }
            else
            {
                RemoveInventoryItem(i, 0);
            }
            int bonus = 20;
            if (Globals.Perks.Contains(1) && Player.Energy < 30f)
            {
                bonus = 40;
            }
            AddEnergy(bonus);
            Standard.ins.LocParam.Energy = bonus;
            SetPrompt(GlobFunc.LocString("Game/AteFood"));
            HunterACclip = 17;
            // At a place the popup is reopened under the meal; the wait's end then returns to
            // Place (camp) or Inventory.
            if (PI_type != 0)
            {
                PopPlaceUp();
            }
            CenterCamOn(PlayerOnMap);
            StatFood++;
        }
    }

    /// <summary>
    /// Drinks coffee if the inventory holds item index 2: energy as for eating, CoffeeFull world
    /// seconds of boost, and a slightly wider fog hole right away. It starts no wait.
    /// </summary>
    public void Coffee(int i = -1)
    {
        if (Globals.Inventory.Contains(Standard.ins.Items[2]))
        {
            if (i == -1)
            {
                RemoveInventoryItem(-1, 2); //Remove from inventory
            }
            else
            {
                RemoveInventoryItem(i, 0);
            }
            
            int bonus = 20;
            if (Globals.Perks.Contains(1) && Player.Energy < 30f)
            {
                bonus = 40;
            }
            AddEnergy(bonus);
            Player.CoffeeBoost += CoffeeFull;
            Standard.ins.LocParam.Energy = bonus;
            // The prompt shows the boost in hours, since ten world seconds make an hour: a boost
            // of 20 shows as 2.
            Standard.ins.LocParam.Time = Mathf.RoundToInt(Player.CoffeeBoost * 0.1f);
            SetPrompt(GlobFunc.LocString("Game/DrankCoffee"));
            FOW.MakeHole(PlayerOnMap.position, Player.Perception * SightDist + 0.5f);
            StatCoffee++;
        }
    }

    /// <summary>
    /// Sleeps at camp for 40 world seconds (four hours) if energy is below 95. Energy rises 15, or
    /// 30 with a perk, lerped by wait progress: from 50 it ends at 65.
    /// </summary>
    public void CampSleep()
    {
        if (Player.Energy < 95)
        {
            SleepStart = Player.Energy;
            SleepTarget = Player.Energy + 15f;
            if (Globals.Perks.Contains(4))
            {
                SleepTarget = Player.Energy + 30f;
            }
            SetPrompt(GlobFunc.LocString("Game/SleepingFor"));
            WaitFor(40f, GlobFunc.LocString("Game/ActionSleeping"));
            HunterACclip = 51;
            PlayerACclip = 51;
            CenterCamOn(PlayerOnMap);
            SetMode("Sleep");
        }
        else
        {
            SetPrompt(GlobFunc.LocString("Game/NotTired"));
        }
    }

    /// <summary>
    /// Sleeps at the hotel to full energy for 3 gold. It needs more than 2.99 gold and energy below
    /// 95, and checks gold before tiredness.
    /// </summary>
    public void HotelSleep()
    {
        if (Gold > 2.99f)
        {
            if (Player.Energy < 95)
            {
                SleepStart = Player.Energy;
                SleepTarget = 100;
                SetPrompt(GlobFunc.LocString("Game/SleepingFor"));
                WaitFor(40f, GlobFunc.LocString("Game/ActionSleeping"));
                HunterACclip = 51;
                CenterCamOn(PlayerOnMap);
                AddGold(-3f);
                SetMode("HotelSleep");
            }
            else
            {
                SetPrompt(GlobFunc.LocString("Game/NotTired"));
            }
        }
        else
        {
            SetPrompt(GlobFunc.LocString("Game/Not enough gold"));
        }
    }

    /// <summary>
    /// Called when a sleep wait ends: back to the camp menu, or to the town place for hotel sleep.
    /// </summary>
    public void WakeUp()
    {
        if (PI.Type == 4)
        {
            SetMode("Menu");
        }
        else //Hotel
        {
            SetMode("Place");
        }

        HunterACclip = 52;
        PlayerACclip = 52;
    }

    /// <summary>
    /// Starts a fight with a henchman the hunter ran into. It leaves sniping and stops riding,
    /// removes that henchman from the bounty's group, and waits 20 world seconds. Energy drains
    /// 0.75 per second meanwhile (15 in total); the wait's end in Update decides the outcome.
    /// </summary>
    public void Brawl()
    {
        if (Mode == "Sniping")
        {
            ToggleSnipe();
        }
        Ride(false);
        ClearPath();
        SniperLR.enabled = false;
        SniperFillLR.enabled = false;

        if (PlayerObjHit.collider != null && PlayerObjHit.collider.gameObject.layer == 10)
        {
            Bounty.RemoveHenchman(PlayerObjHit.collider.gameObject);
        }
        SetMode("Brawl");
        ScreenShake(2f);
        Instantiate(Map.LandscapeObjects[1]).transform.position = PlayerOnMap.transform.position;
        WaitFor(20F, GlobFunc.LocString("Game/ActionBrawl"));
        HunterACclip = -1;
        CenterCamOn(PlayerOnMap);
    }

    /// <summary>
    /// Picks convincing in a confrontation. It costs 10 aim (not below 0) and hands off to
    /// Confrontation.
    /// </summary>
    public void BountyConvince()
    {
        SetPrompt2(GlobFunc.LocString("Confrontation/HearMeOut"), TextAlignmentOptions.Left);
        PlacePopups[PI.Type].gameObject.SetActive(false);
        Player.Aim = Mathf.Clamp(Player.Aim - 10f, 0, 100);
        Confrontation.SetMode("Convince");
        // An exact tie between info and will is broken by nudging the bounty's will by coinFlip.
        if (Info == Bounty.Will)
        {
            Bounty.Will = Mathf.Clamp(Bounty.Will + coinFlip, 0, 99);
        }
        print("CONVINCING: " + Player.Will + " / " + Bounty.Will);
    }

    /// <summary>
    /// Picks drawing in a confrontation; an exact aim tie is broken the same way with coinFlip.
    /// </summary>
    public void BountyDraw()
    {
        SetPrompt2(GlobFunc.LocString("Confrontation/Draw"), TextAlignmentOptions.Center);
        PlacePopups[PI.Type].gameObject.SetActive(false);
        Confrontation.SetMode("Draw");
        if (Player.Aim == Bounty.Aim)
        {
            Bounty.Aim = Mathf.Clamp(Bounty.Aim + coinFlip, 0, 99);
        }
        print("DRAWING: " + Player.Aim + " / " + Bounty.Aim);
    }

    /// <summary>
    /// Starts a 20 world-second stumble during which Update drifts the hunter at random and drains
    /// energy 0.5 per second; it exits to the map when the wait ends.
    /// </summary>
    public void Cactus()
    {
        ClearPath();
        SetMode("Cactus");
        // The first new drift is picked 0.1 hours from now; later ones every 0.2 hours.
        UsefulFloat = Hour + 0.1f;
        HunterACclip = 1;
        PlayerACclip = 1;
        WaitFor(20F, GlobFunc.LocString("Game/ActionTrip"));
        CenterCamOn(PlayerOnMap);
    }

    /// <summary>
    /// Adds or removes energy, kept within 0 to 100.
    /// </summary>
    public void AddEnergy(int i)
    {
        Player.Energy = Mathf.Clamp(Player.Energy + i, 0f, 100f);
    }

    /// <summary>
    /// Asks the current place about the bounty. The first visit adds 3 to 5 plus InfoGain info
    /// (rounded) and marks the place used. Every visit then reports a direction: to the bounty if
    /// it was spotted there, otherwise possibly to the town or the nearest vantage.
    /// </summary>
    public void AskAboutBounty()
    {
        float addinfo;
        if (PI.Used == false)
        {
            addinfo = Mathf.Round(Random.Range(3, 6) + InfoGain);
            AddInfo(addinfo);
            Standard.ins.LocParam.Num = addinfo;
            Log(GlobFunc.LocString("Game/InfoPopup"));

            // 100 rules out both hint branches below, so only type 6 places, which roll a new
            // value, can give hints. A used place keeps its last value and repeats the same hint.
            PI.UsefulNum = 100;

            if (PI.Type == 6)
            {
                Standard.ins.LocParam.Num = addinfo;
                CharPopUp(GlobFunc.LocString("Game/InfoPopup"));
                PI.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = PI.UsedSprite;
                // The roll picks the hint: below 25 points to an unvisited town, 26 to 59 to the
                // nearest unused vantage, anything else gives no hint.
                PI.UsefulNum = Random.Range(1, 100); //By the way, ya see the Hunter?
                if (PI.GetComponent<LookForBounty>().SpecialInfo)
                {
                    ImportantInfoFound();
                }
            }

            PI.Used = true;
            StatPeople++;
        }
        else if(PI.Type == 6)
        {
            PlayAudioClip(10); //seen here.
        }

        string Zdir;
        if (PI.GetComponent<LookForBounty>().BountySpotted == true)
        {
            Zdir = GetLocation(BountyOnMap);
            Standard.ins.LocParam.Direction = Zdir;
            // A sighting under 3 units on LastSpottedTimer is reported as the bounty just passing
            // by.
            if (PI.GetComponent<LookForBounty>().LastSpottedTimer < 3f)
            {
                SetPrompt(GlobFunc.LocString("Game/BountyPassedBy"));
            }
            else
            {
                SetPrompt(GlobFunc.LocString("Game/BountyLastSeen"));
            }
            PI.GetComponent<FarmGuy>().Dir(EngDir);
            // Shows the direction arrow for 5 world seconds, pointing at the LocationAngle
            // GetLocation set.
            BountyDirTimer = 5f;
        }
        else
        {
            // Finds the vantage nearest to the hunter; with no vantages the key stays 0.
            float mostNearVantage = 1000;
            int mostNearVantageKey = 0;
            for (int i = 0; i < Map.Vantages.Count; i++)
            {
                if (Vector2.Distance(PlayerOnMap.position, Map.Vantages[i].transform.position) < mostNearVantage)
                {
                    mostNearVantage = Vector2.Distance(PlayerOnMap.position, Map.Vantages[i].transform.position);
                    mostNearVantageKey = i;
                }
            }
            if (PI.UsefulNum < 25 && PI.Type == 6 && Map.Towns[0].GetComponent<PlaceInfo>().Used == false)
            {
                Zdir = GetLocation(Map.Towns[0].transform);
                Standard.ins.LocParam.Direction = Zdir;
                SetPrompt(GlobFunc.LocString("Game/BountyNotSeenCheckTown"));
                PI.GetComponent<FarmGuy>().Dir(EngDir);
            }
            else if (PI.UsefulNum > 25 && PI.UsefulNum < 60 && Map.Vantages[mostNearVantageKey].GetComponent<PlaceInfo>().Used == false)
            {
                Zdir = GetLocation(Map.Vantages[mostNearVantageKey].transform);
                Standard.ins.LocParam.Direction = Zdir;
                SetPrompt(GlobFunc.LocString("Game/BountyNotSeenCheckVantage"));
                PI.GetComponent<FarmGuy>().Dir(EngDir);
            }
            else
            {
                SetPrompt(GlobFunc.LocString("Game/BountyNotSeen"));
                PI.GetComponent<FarmGuy>().Dir("dunno");
            }
        }
    }

    /// <summary>
    /// Shows a floating text at the hunter. Turning the object off and on restarts whatever it runs
    /// when enabled.
    /// </summary>
    public void CharPopUp(string str)
    {
        InfoPop.SetActive(false);
        InfoPop.SetActive(true);
        InfoPop.transform.position = PlayerOnMap.position;
        InfoPopTxt.text = str;
    }

    /// <summary>
    /// Returns the localized eight-point direction from the hunter to obj and, as side effects,
    /// stores the English name in EngDir and the snapped angle in LocationAngle. SignedAngle from
    /// this object's up vector is positive counter-clockwise, so positive angles lean west: a
    /// target up and to the left at +45 degrees gives North West and 45.
    /// </summary>
    public string GetLocation(Transform obj)
    {
        string ReturnDir = "";

        Vector2 dir = obj.position - PlayerOnMap.position;
        LocationAngle = Vector2.SignedAngle(transform.up, dir);
        if (Mathf.Abs(LocationAngle) < 22.5)
        {
            ReturnDir = GlobFunc.LocString("Direction/North");
            EngDir = "North";
            LocationAngle = 0;
        }
        else if (LocationAngle > 22.5 && LocationAngle < 67.5)
        {
            ReturnDir = GlobFunc.LocString("Direction/North West");
            EngDir = "North West";
            LocationAngle = 45;
        }
        else if (LocationAngle > 67.5 && LocationAngle < 112.5)
        {
            ReturnDir = GlobFunc.LocString("Direction/West");
            EngDir = "West";
            LocationAngle = 90;
        }
        else if (LocationAngle > 112.5 && LocationAngle < 157.5)
        {
            ReturnDir = GlobFunc.LocString("Direction/South West");
            EngDir = "South West";
            LocationAngle = 135;
        }
        else if (Mathf.Abs(LocationAngle) > 157.5)
        {
            ReturnDir = GlobFunc.LocString("Direction/South");
            EngDir = "South";
            LocationAngle = 180;
        }
        else if (LocationAngle < -112.5 && LocationAngle > -157.5)
        {
            ReturnDir = GlobFunc.LocString("Direction/South East");
            EngDir = "South East";
            LocationAngle = 225;
        }
        else if (LocationAngle < -67.5f && LocationAngle > -112.5f)
        {
            ReturnDir = GlobFunc.LocString("Direction/East");
            EngDir = "East";
            LocationAngle = 270;
        }
        else
        {
            ReturnDir = GlobFunc.LocString("Direction/North East");
            EngDir = "North East";
            LocationAngle = 315;
        }
        return ReturnDir;
    }

    /// <summary>
    /// Starts a timed action. WaitUntil is set t world seconds ahead and the game runs at speed + t
    /// / 2 until Update reaches it. WaitFor(20) therefore runs at speed 13 for two in-game hours;
    /// place popups stay hidden until StopWaiting.
    /// </summary>
    public void WaitFor(float t, string message = "", float speed = 3f)
    {
        if (message == "")
        {
            message = GlobFunc.LocString("Game/Waiting");
        }
        WaitTime = t;
        WaitUntil = WorldTimer + t;
        PopupsParent.SetActive(false);
        Standard.ins.SetGameSpeed(speed + WaitTime / 2f, false);
        EventText.text = message;
    }
    
    /// <summary>
    /// Pauses game logic for f real seconds; WorldSpeed stays 0 and Update skips its main block
    /// until the timer runs out.
    /// </summary>
    public void Freeze(float f)
    {
        FreezeTimer = f;
        Globals.WorldSpeed = 0f;
    }

    /// <summary>
    /// Ends a wait: shows the popups again, restores the chosen game speed and clears WaitUntil,
    /// which Update reads as no wait.
    /// </summary>
    public void StopWaiting()
    {
        PopupsParent.SetActive(true);
        Standard.ins.SetGameSpeed(Globals.GameSpeed, true);
        WaitTime = 0;
        WaitUntil = 0f;
    }

    /// <summary>
    /// Switching to Map also shows the map buttons and forgets the current place type; other modes
    /// only set the name.
    /// </summary>
    public void SetMode(string s)
    {
        if (s == "Map")
        {
            Standard.ins.MBP.ShowBtns("InventoryCamp");
            PI_type = 0;
        }
        Mode = s;
    }

    /// <summary>
    /// Starts easing the sight factor toward f from its current value.
    /// </summary>
    private void SetSightDist(float f)
    {
        SightDistPrev = SightDist;
        SightDistTarget = f;
        SightDistTimer = 0;
    }

    /// <summary>
    /// Rides to a place, or arrives at once if it is within 0.1. PlaceToGo must be set after
    /// SetDest, because SetDest clears it.
    /// </summary>
    public void PlaceDest(GameObject dest)
    {
        if (Vector2.Distance(PlayerOnMap.position, dest.transform.position) > 0.1f)
        {
            SetDest(dest.transform.position);
            PlaceToGo = dest;
            X.SetActive(false); //Allows prompt position, this already appears next to houses/town
        }
        else
        {
            PlaceToGo = dest;
            ArriveAtPlace(PlaceToGo);
        }
    }

    /// <summary>
    /// Sets a straight ride from the hunter to Dest, starting TravelTime at 0. It does nothing
    /// outside Map mode, and it ends any road following and any place target.
    /// </summary>
    public void SetDest(Vector2 Dest)
    {
        FollowingRoad = false;
        if (Mode == "Map")
        {
            WayPoints.Clear();
            WayPoints.Add(PlayerOnMap.localPosition);
            WayPoints.Add(Dest);
            TravelTime = 0;
            SilSpawnTime = 0.1f;
            PlaceToGo = null;
            X.SetActive(true);
            X.transform.position = WayPoints[1];
            // The road destination marker stays only when the road cursor is up; otherwise it is
            // hidden.
            if (RoadCursor.gameObject.activeSelf == false)
            {
                RoadDest.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Runs each frame. While frozen, only the camera glide, animator sync, gallop loop, an ending
    /// check and the camera clamp run. Otherwise it derives clock, lighting and sight, reads input
    /// and the cursor, runs the per-mode branch, then either advances the pending wait (finishing
    /// it once WorldTimer reaches WaitUntil) or handles free map control, and finally moves
    /// silhouettes, the path, zoom, prompts, weather and stats.
    /// </summary>
    void Update()
    {
        // Reset every frame; the movement branches below set it again while the hunter actually
        // moves.
        Player.PlayerMoving = false; //Resets here instead of PlayerCode.cs
        // The view's usable half-extents: 97 percent of the full half-width and 80 percent of the
        // half-height.
        CamWidthCap = MapCam.orthographicSize * Globals.AspectRatio * 0.97f;
        CamHeightCap = MapCam.orthographicSize * 0.8f;
        
        if (FreezeTimer > 0f)
        {
            FreezeTimer -= Time.unscaledDeltaTime;
        }
        else
        {
            // A queued tutorial opens only once no freeze is running.
            if (QueueTut != 0)
            {
                InfoPopUp(QueueTut);
                QueueTut = 0;
            }

            // World speed starts at 0 each frame. Only branches that let game time pass set it to
            // deltaTime, and the coffee, arrow, event-notice and weather timers count down by it.
            Globals.WorldSpeed = 0f;
            CenterSpeed = 0f;
            SilScrollSpeed = 0f;
            HunterAC.speed = 1f;

            PlayerObjHit = Physics2D.Raycast(PlayerOnMap.position, Vector2.zero, 100f, ObjVizLayer);
            ItemOnGroundHit = Physics2D.Raycast(PlayerOnMap.position, Vector2.zero, 100f, ItemOnGroundVizLayer);
            DistanceLeft = Distance - TravelTime;
            
            DistanceToBounty = Vector2.Distance(PlayerOnMap.position, BountyOnMap.position);
            // Hour within the current day: with WorldTimer 375 on day 2, 37.5 - 24 = 13.5.
            // Reaching 24 advances the day below, and the next frame starts again at 0.
            Hour = (WorldTimer / 10) - 24 * (Days - 1);
            if (Hour < 12)
            {
                DayLight = Hour / 12;
            }
            else
            {
                DayLight = (24 - Hour) / 12;
            }
            // Day rollover: updates the date, day history, day label and log.
            if (Hour >= 24)
            {
                Days = Days + 1;
                Globals.DayNum++;
                SetDate();
                Globals.DayHistory[Globals.DayNum] = 100 + Globals.ActiveBounty;
                Standard.ins.LocParam.Item = Days + " / " + Globals.Bounties[Globals.ActiveBounty].Days;
                DayTxt.text = GlobFunc.LocString("Game/Day");
                // The label turns to the warning colour on the last allowed day.
                if (Days == Globals.Bounties[Globals.ActiveBounty].Days)
                {
                    DayTxt.color = Standard.ins.Colors[1];
                    DayTxt.GetComponent<Animation>().Play();
                }
                Log("---------- " + GlobFunc.LocString("Game/Day").ToUpper() + " " + Days + " ----------");
            }
            // Minutes past the hour. At Hour 13.75, RoundToInt(13.25) is 13, so 825 - 780 = 45 and
            // the clock reads 13:45.
            float mins = Mathf.Clamp(((Hour * 60) - (Mathf.RoundToInt(Hour - 0.5f) * 60)), 0f, 59f);
            TimeTxt.text = Mathf.RoundToInt(Hour-0.5f).ToString("00") + ":" + mins.ToString("00");
            EnergyNum.text = Player.Energy.ToString("00.0") + "%";
            // The bar's width in pixels equals energy, so it spans 0 to 100.
            EnergyBar.sizeDelta = new Vector2(Player.Energy, 15);
            if (Player.Energy < 20f)
            {
                EnergyTxt.color = Standard.ins.Colors[1];
                EnergyNum.color = Standard.ins.Colors[1];
                EnergyBar.GetComponent<Image>().color = Standard.ins.Colors[2];
            }
            else
            {
                EnergyTxt.color = Standard.ins.Colors[5];
                EnergyNum.color = Standard.ins.Colors[5];
                EnergyBar.GetComponent<Image>().color = Standard.ins.Colors[4];
            }
            // Road cursor and marker are hidden each frame and shown again below only when the
            // cursor is over a road.
            RoadCursor.gameObject.SetActive(false);
            RoadDest.gameObject.SetActive(false);
            CursorViz.gameObject.SetActive(true);
            PlayerViz.localScale = new Vector3(ViewDist * 2, ViewDist * 2, 1);
            
            //UI
            if (Globals.PerksCount > 0)
            {
                // Maps PerkInspect to layout: at 0.5 the cards sit at y 15, scale 0.5, spacing
                // -23; at 1.1 they sit at y 40, scale 0.65, spacing -12.2.
                PerkCards.anchoredPosition = new Vector2(10f, Mathf.Clamp(PerkInspect, 0.5f, 0.75f) * 100f - 35f);
                PerkCards.localScale = new Vector3(Mathf.Clamp(PerkInspect, 0.5f, 0.65f), Mathf.Clamp(PerkInspect, 0.5f, 0.65f), 1f);
                PerkCards.GetChild(0).GetComponent<HorizontalLayoutGroup>().spacing = Mathf.Clamp(PerkInspect, 0.5f, 0.7f) * 54f - 50f;
            }
            // BountyStats.Inspect from 0 to 1 slides the panel from x -30 to -150 and the inspect
            // label from -110 to 90.
            BountyStats.Rect.anchoredPosition = new Vector2(Mathf.Clamp(-BountyStats.Inspect * 120f, -120f, 0f) - 30, 0f);
            InspectRect.anchoredPosition = new Vector2(-110f + BountyStats.Inspect * 200, 50f);

            //Cursor
            if (Globals.CtrlType != "Mouse")
            {
                Cursor.lockState = CursorLockMode.Locked;
            }
            else
            {
                Cursor.lockState = CursorLockMode.None;
            }

            //Visibility
            if ((Hour > 18 && Hour < 19) || (Hour > 5 && Hour < 6))
            {
                if (DayTintAlpha != 0.2f)
                {
                    DayTintAlpha = 0.2f;
                    DayTintRed = 0.14f;
                    DayTimeIcon.sprite = DayIcons[1];
                }
                SightDistCurrent = 0.65f;
            }
            else if ((Hour > 19 && Hour < 20) || (Hour > 4 && Hour < 5))
            {
                if (DayTintAlpha != 0.4f)
                {
                    DayTintAlpha = 0.4f;
                    DayTintRed = 0.16f;
                    DayTimeIcon.sprite = DayIcons[2];
                }
                SightDistCurrent = 0.6f;
            }
            else if ((Hour > 20 && Hour < 21) || (Hour > 3 && Hour < 4))
            {
                if (DayTintAlpha != 0.6f)
                {
                    DayTintAlpha = 0.6f;
                    DayTintRed = 0.14f;
                    DayTimeIcon.sprite = DayIcons[3];
                }
                SightDistCurrent = 0.5f;
            }
            else if ((Hour > 21 && Hour < 25) || (Hour > 0 && Hour < 3))
            {
                if (DayTintAlpha != 0f)
                {
                    DayTintAlpha = 0.8f;
                    DayTintRed = 0.1294118f;
                    DayTimeIcon.sprite = DayIcons[4];
                }
                SightDistCurrent = 0.4f;
            }
            else
            {
                if (DayTintAlpha != 0f)
                {
                    DayTintAlpha = 0f;
                    DayTintRed = 0.1294118f;
                    DayTimeIcon.sprite = DayIcons[0];
                }
                SightDistCurrent = 0.7f;
            }
            // This perk keeps daytime sight at night; coffee and weather still apply after it.
            if (Globals.Perks.Contains(13))
            {
                SightDistCurrent = 0.7f;
            }

            // Grading is recomputed only while the curve is strictly between 0 and 1; at the ends
            // the last tint stays.
            float HueVal = DayLightCurve.Evaluate(DayLight);
            if (HueVal > 0 && HueVal < 1)
            {
                VolumeTintColor = Color.Lerp(Territory.TintNight, Territory.TintDay, HueVal);
                VolumeSaturation = Mathf.Lerp(Territory.SatNight, Territory.SatDay, HueVal);
                VolumeLift.lift.Override(VolumeTintColor);
                VolumeColorAdjust.saturation.Override(VolumeSaturation);
            }
            AmbianceDay.volume = HueVal * 0.3f;
            AmbianceNight.volume = (1f - HueVal) * 0.5f;

            CoffeeUI.gameObject.SetActive(false);
            // Coffee adds 0.5 to sight while the boost lasts.
            if (Player.CoffeeBoost > 0f)
            {
                SightDistCurrent += 0.5f;
                CoffeeUI.gameObject.SetActive(true);
            }
            // During a spell, rain cuts sight by 10 percent and wind by half and both darken the
            // tint; between spells their ambience fades out.
            if (WeatherTimer > 0.01f)
            {
                if (WeatherType == 1)
                {
                    SightDistCurrent *= 0.9f;
                    DayTintAlpha = Mathf.Clamp(DayTintAlpha + 0.3f, 0f, 0.9f);
                }
                if (WeatherType == 2)
                {
                    SightDistCurrent *= 0.5f;
                    DayTintAlpha = Mathf.Clamp(DayTintAlpha + 0.2f, 0f, 0.9f);
                }
            }
            else
            {
                if (WeatherType == 1 && AmbianceRain.state == "playing")
                {
                    AmbianceRain.FadeOut();
                }
                if (WeatherType == 2 && AmbianceStorm.state == "playing")
                {
                    AmbianceStorm.FadeOut();
                }
            }

            // Any change in the wanted sight starts a new ease from the current SightDist.
            if (SightDistCurrent != SightDistTarget)
            {
                SetSightDist(SightDistCurrent);
            }
            if (SightDist != SightDistTarget && SightDistTimer < 2f)
            {
                SightDistTimer += 4f * Time.deltaTime;
                SightDist = Mathf.Lerp(SightDistPrev, SightDistTarget, SightDistTimer);
                ViewDist = SightDist * 4f + Globals.PlayerPerception * 0.2f;
                PlayerViz.localScale = new Vector3(ViewDist * 2, ViewDist * 2, 1);
            }
            
            DayTint.color = new Color(DayTintRed, 0.145098f, 0.1607843f, DayTintAlpha);
                
            //Failing state
            if (Days > Globals.Bounties[Globals.ActiveBounty].Days)
            {
                BountyEscaped();
            }

            //Silhouettes
            if (SilTimer < 1f)
            {
                SilTimer += 0.2f * Time.deltaTime;
                Silhouettes.anchoredPosition = new Vector3(Mathf.SmoothStep(SilPrev, SilTarget, SilTimer), 40, 0);
            }

            //UI Shit
            if (DistanceLeft > 0.1f)
            {
                DistTxt.enabled = true;
                DistTxt.color = Standard.ins.Colors[5];
                DistTxt.text = GlobFunc.LocString("Game/Distance") + ": <mspace=0.45em>" + DistanceLeft.ToString("0.0") + "</mspace>" + miles;
                
            }
            else
            {
                DistTxt.enabled = false;
            }

            // Move input becomes this frame's cursor step, capped at length 1.
            CursorMoveVec = Globals.actions.Move;
            CursorMoveVec *= Time.unscaledDeltaTime * CursorSpeed;
            CursorMoveVec = Vector2.ClampMagnitude(CursorMoveVec, 1f);
            if (Globals.CtrlType != "Mouse")
            {
                // Direct gamepad: the stick steers the horse unless Go is held, which moves the
                // cursor instead, at 1.5 times speed. In boost and binocular modes the cursor
                // always moves.
                if (Globals.CtrlType == "GamepadDirect") //GamepadDirect
                {
                    CursorViz.gameObject.SetActive(false);
                    if (Mode == "HorseBoost" || Mode == "Binocular")
                    {
                        CursorViz.gameObject.SetActive(true);
                        Hand.Show(1);
                        CursorPos += CursorMoveVec;
                        if (Mode == "Binocular")
                        {
                            Hand.Show(4);
                        }
                    }
                    if (Mode == "Map")
                    {
                        if (Globals.actions.Go.IsPressed)
                        {
                            CursorViz.gameObject.SetActive(true);
                            Hand.Show(1);
                            CursorPos += CursorMoveVec * 1.5f;
                        }
                        else
                        {
                            // Free steering needs energy and no active path. It moves
                            // localPosition straight away, without TravelTime, but still sets
                            // PlayerMoving so time and energy pass.
                            if (Player.Energy > 0f && WayPoints.Count == 0)
                            {
                                if (Globals.actions.Move.Value.magnitude > 0.1)
                                {
                                    // Full stick on grass (0.45) with speed 2 gives 0.45 * 1.2 =
                                    // 0.54 map units per second.
                                    PlayerOnMap.localPosition += (Vector3)Globals.actions.Move.Value * TravelSpeed * (1f + Globals.PlayerSpeed * 0.1f) * Time.deltaTime;
                                    Player.PlayerMoving = true;
                                    if (Globals.actions.Move.X > 0f)
                                    {
                                        PlayerACdir = -1;
                                    }
                                    else
                                    {
                                        PlayerACdir = 1;
                                    }
                                    if (TravelSpeed >= 0.9f)
                                    {
                                        HunterACclip = 2;
                                    }
                                    else
                                    {
                                        HunterACclip = 1;
                                    }
                                    PlayerACclip = 1;
                                }
                                else
                                {
                                    HunterACclip = 0;
                                    PlayerACclip = 0;
                                }
                            }
                            if (Player.Energy <= 0f)
                            {
                                HunterACclip = 4;
                            }
                        }
                    }
                }
                else //ArrowKeys
                {
                    CursorPos += CursorMoveVec;
                }
                // A non-mouse cursor past the view's edge pushes the camera pivot by the
                // overshoot, so the cursor stays inside the view.
                Vector2 OffPush = Vector2.zero;
                if (CursorPos.x < MapCamPivot.position.x - CamWidthCap)
                {
                    OffPush += new Vector2(-Mathf.Abs(CursorPos.x - (MapCamPivot.position.x - CamWidthCap)), 0);
                }
                if (CursorPos.x > MapCamPivot.position.x + CamWidthCap)
                {
                    OffPush += new Vector2(Mathf.Abs(CursorPos.x - (MapCamPivot.position.x + CamWidthCap)), 0);
                }
                if (CursorPos.y < MapCamPivot.position.y - CamHeightCap)
                {
                    OffPush += new Vector2(0, -Mathf.Abs(CursorPos.y - (MapCamPivot.position.y - CamHeightCap)));
                }
                if (CursorPos.y > MapCamPivot.position.y + CamHeightCap)
                {
                    OffPush += new Vector2(0, Mathf.Abs(CursorPos.y - (MapCamPivot.position.y + CamHeightCap)));
                }
                MapCamPivot.position += (Vector3)OffPush;
            }
            else
            {
                // The mouse cursor is the mouse's world position under the main camera.
                CursorPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }

            // The mask is inverted, so the cursor ray hits every layer except those in CursorMask.
            CursorHit = Physics2D.Raycast(CursorPos, Vector2.zero, 100f, ~CursorMask); 

            CursorSpeed = 8f;

            Vector2 HalfScreen = new Vector2(Screen.width / 2, Screen.height / 2);
            // Converts the world cursor to a position relative to screen centre for the UI cursor.
            CursorViz.anchoredPosition = (Vector2)Camera.main.WorldToScreenPoint(CursorPos) - HalfScreen;

            //Sound Loop
            if (Globals.CtrlType == "GamepadDirect")
            {
                // Direct gamepad plays the chase gallop whenever a visible bounty is within its
                // escape distance plus 0.5. Other controls also require riding toward the bounty.
                if (DistanceToBounty < Bounty.EscapeDistance + 0.5f && Bounty.Unit.IsVisible && PI_type != 5)
                {
                    GallopLoopTimer += 2 * Time.deltaTime;
                }
            }
            else
            {
                if (DistanceToBounty < Bounty.EscapeDistance + 0.5f && Bounty.Unit.IsVisible && PI_type != 5 && PlaceToGo != null && PlaceToGo.name == "Bounty")
                {
                    GallopLoopTimer += 2 * Time.deltaTime;
                }
            }
            
            if (Player.PlayerMoving || Player.Traveling)
            {
                HorseGallop.volume = 0.2f;
                HorseGallop.pitch = 0.8f + TravelSpeed * 0.5f;
            }
            else
            {
                HorseGallop.volume = 0f;
            }

            //PlayerAC
            if (Mode == "Place" || Mode == "Brawl" || Mode == "LookAround" || Mode == "Surveying" || Mode == "Sniping")
            {
                PlayerAC.gameObject.SetActive(false);
            }
            else
            {
                PlayerAC.gameObject.SetActive(true);
            }

            // The start sequence shows the intro tutorial and then the henchman tutorial, each
            // only if unseen, and falls through to Welcome when neither is due.
            if (Mode == "StartInfo")
            {
                if(Globals.Tut[1] == 0)
                {
                    InfoPopUp(1);
                    Standard.ins.UnlockSteamAchievement("ach_Start");
                    SetMode("StartInfo2");
                }
                else if(Globals.Bounties[Globals.ActiveBounty].Henchmen > 0 && Globals.Tut[4] == 0)
                {
                    InfoPopUp(4); //Henchman activity info
                    SetMode("StartInfo2");
                }
                else
                {
                    SetMode("Welcome");
                }
            }

            // Welcome runs each frame while the welcome screen is not showing. It plays the
            // stinger and shows the territory name; an unseen territory gets its description, with
            // EventTimer set to 2, and any other goes straight to Intro.
            if (Mode == "Welcome")
            {
                InfoScreenMain.SetActive(false);
                MapCamPivot.position = Vector3.zero;
                if (WelcomeScreen.activeSelf == false)
                {
                    TerritoryStinger.gameObject.SetActive(true);
                    MainTxt.text = GlobFunc.Loc("Territory/" + Territory.Name);
                    MainTxt.gameObject.SetActive(true);
                    if (Globals.Tut[20 + Territory.id] == 0) //New Territory
                    {
                        EventTimer = 2;
                        WelcomeScreen.GetComponent<WelcomeScreen>().SetDesc(Territory);
                    }
                    else
                    {
                        SetMode("Intro");
                    }
                }
            }

            // Intro holds the name until EventTimer passes 3, then glides the camera from the
            // centre to the follow target and zooms from full map to 6 over one second. At 4 it
            // switches to Map and sets EventTimer to 6 so this branch stops. A new territory
            // starts at 2 and shows the name for only one more second.
            if (Mode == "Intro" && EventTimer < 5f)
            {
                EventTimer += Time.deltaTime;
                if (EventTimer > 3)
                {
                    MainTxt.text = "";
                    MainTxt.gameObject.SetActive(false);
                    if (Globals.CamMode != "Static")
                    {
                        float SmoothLerp = Mathf.SmoothStep(0.0f, 1.0f, EventTimer - 3);
                        MapCamPivot.position = Vector3.Slerp(LastVec3, CamFollowTarget.position, SmoothLerp);
                        MapZoom = Mathf.Lerp(LastFloat, 6f, SmoothLerp);
                    }
                }
                if (EventTimer > 4)
                {
                    SetMode("Map");
                    if (Globals.CamMode != "Static")
                    {
                        MapZoomTarget = 5f;
                    }
                    CursorPos = PlayerOnMap.transform.position + new Vector3(0.2f, -0.2f, 0);
                    
                    if (Globals.StatMissions == 1)
                    {
                        CtrlsTut.SetActive(true);
                        CtrlsTutReminder.SetActive(true);
                    }
                    EventTimer = 6f;
                }
            }
            
            // In the inventory, holding Discard for one real second throws away the selected item;
            // the check needs a selection inside the list.
            if (Mode == "Inventory")
            {
                Discard.SetActive(false);
                if (Inv.MI.IndNum < Globals.Inventory.Count)
                {
                    if (Globals.actions.Discard.IsPressed)
                    {
                        if (DiscardTimer >= 0f)
                        {
                            DiscardTimer += 1f * Time.unscaledDeltaTime;
                            Discard.SetActive(true);
                            DiscardLoad.sizeDelta = new Vector2(DiscardTimer * 300f, 4f);

                            if (DiscardTimer > 1f)
                            {
                                Standard.ins.LocParam.Item = GlobFunc.Loc("Items/" + Inv.InvCurrent[Inv.MI.IndNum].Name);
                                SetPrompt(GlobFunc.LocString("Game/ThrewAway"));
                                RemoveInventoryItem(Inv.MI.IndNum);
                                Inv.SetBtns();
                                DiscardTimer = -1f;
                            }
                        }
                    }
                    else
                    {
                        DiscardTimer = 0f;
                    }
                }
            }

            // Boost aiming: the arrow points at the cursor and the camera leans toward the boost
            // cursor. Go fires only when the cursor is more than 1 unit from the hunter.
            if (Mode == "HorseBoost")
            {
                Vector2 dir = CursorPos - (Vector2)HorseBoostViz.position;

                Vector2 BoostDestOffset = dir.normalized;
                HorseBoostViz.up = BoostDestOffset;

                HorseBoostDestPos = HorseBoostDest.position;
                if (Globals.CamMode != "Static")
                {
                    MapCamPivot.position = Vector3.Lerp(MapCamPivot.position, HorseBoostCursor.position, 6f * Time.deltaTime);
                }
                if (Globals.actions.Go.WasPressed && Vector2.Distance(CursorPos, PlayerOnMap.position) > 1)
                {
                    Boost();
                }
                if(Globals.actions.Stop.WasReleased && Panning == false)
                {
                    ToggleBoost();
                }
            }

            // About 0.68 seconds of start animation before the boost ride begins.
            if (Mode == "HorseBoostStart")
            {
                if (EventTimer < 0.68f)
                {
                    EventTimer += Time.deltaTime;
                }
                else
                {
                    HunterACclip = 2;
                    SetMode("HorseBoostUse");
                    SetPrompt(GlobFunc.LocString("Game/Boosting").ToUpper());
                    CenterCamNow(PlayerOnMap);
                }
            }

            // The boost moves 3 map units per second, whatever the terrain, and lets world time
            // pass. Leaving the terrain ends it early by clamping the end point inside the
            // territory size scaled by 185 and marking the path complete.
            if (Mode == "HorseBoostUse")
            {
                if (TravelTime <= Distance)
                {
                    Globals.WorldSpeed = Time.deltaTime;
                    WorldTimer += Time.deltaTime;
                    SilScrollSpeed = 2f;
                    TravelTime += 3f * Time.deltaTime;
                    HunterAC.speed = 2;
                    if (Globals.CamMode != "Static")
                    {
                        MapCamPivot.position = CamFollowTarget.position;
                    }
                    if (PlayerUnit.TerrainHit.collider == null)
                    {
                        WayPoints[1] = new Vector3(Mathf.Clamp(PlayerOnMap.position.x, -Territory.SizeWidth / 185, Territory.SizeWidth / 185), Mathf.Clamp(PlayerOnMap.position.y, -Territory.SizeHeight / 185, Territory.SizeHeight / 185), 0);
                        TravelTime = Distance;
                    }
                }
                else
                {
                    HunterACclip = 0;
                    PlayerACclip = 0;
                    SetMode("Map");
                    Zoom(MapZoomTargetPrev, false);
                    ClearPath();
                }
            }

            // Binocular aiming: the reach ring follows the cursor and cursor movement also pans
            // the camera.
            if (Mode == "Binocular")
            {
                BinoMaxViz.position = CursorPos;
                if (Globals.actions.Go.WasPressed)
                {
                    Binoculars();
                }
                if (Globals.actions.Stop.WasReleased && Panning == false)
                {
                    ToggleBinoculars();
                }

                Cursor.lockState = CursorLockMode.Locked;
                if (Globals.CamMode != "Static")
                {
                    MapCamPivot.position += (Vector3)CursorMoveVec;
                }
            }

            // The binocular reveal grows from 0 to MaxViewDist over one second, lingers until 1.5,
            // and is then parked off-map.
            if (Mode == "BinocularUse")
            {
                if (EventTimer < 1.5f)
                {
                    EventTimer += Time.deltaTime;

                    Bino.sightDistance = Mathf.Lerp(0f, MaxViewDist, EventTimer);
                }
                else
                {
                    Bino.gameObject.SetActive(false);
                    Bino.sightDistance = 0;
                    Bino.transform.position = new Vector3(-20f, 20f, 0f);
                    HunterACclip = 0;
                    SetMode("Map");
                    Zoom(MapZoomTargetPrev, false);
                }
            }

            // Sniping lets world time pass, drains 0.25 energy per second, and runs at double game
            // speed until a visible target is being aimed at.
            if (Mode == "Sniping")
            {
                Globals.WorldSpeed = Time.deltaTime;
                Player.Energy -= 0.25F * Time.deltaTime;
                WorldTimer += Time.deltaTime;
                Standard.ins.SetGameSpeed(Globals.GameSpeed * 2f, false);

                CursorViz.gameObject.SetActive(false);
                SniperLR.enabled = false;

                if (EventTimer > 0f)
                {
                    SniperFillLR.enabled = true;
                }
                else
                {
                    SniperFillLR.enabled = false;
                }
                
                // The target list is rebuilt each frame from visible opponents; with more than
                // one, Go cycles to the next, wrapping from the last to the first, and restarts
                // the aim.
                SnipeTargets.Clear();
                for (int i = 0; i < Opponents.Count; i++)
                {
                    if (Opponents[i].IsVisible && SnipeTargets.Contains(Opponents[i]) == false)
                    {
                        SnipeTargets.Add(Opponents[i]);
                    }
                }
                if (SnipeTargets.Count > 1) //Target Cycle
                {
                    Standard.ins.MBP.ShowBtns("NxtTargetStop");
                    if (Globals.actions.Go.WasPressed)
                    {
                        int cc = 0;
                        for (int i = 0; i < SnipeTargets.Count; i++)
                        {
                            if (SnipeTarget == SnipeTargets[i])
                            {
                                cc = i;
                            }
                        }
                        if (cc == SnipeTargets.Count - 1)
                        {
                            SnipeTarget = SnipeTargets[0];
                        }
                        else
                        {
                            SnipeTarget = SnipeTargets[cc + 1];
                        }
                        EventTimer = 0;
                    }
                }
                else
                {
                    Standard.ins.MBP.ShowBtns("Stop");
                }
                
                //Target attempt
                if (Player.Energy < 5f)
                {
                    ToggleSnipe();
                    SetPrompt(GlobFunc.LocString("Game/NotEnoughEnergyToSnipe"));
                }
                if (SnipeTarget != null && SnipeTarget.IsVisible)
                {
                    SniperLR.enabled = true;
                    Standard.ins.SetGameSpeed(Globals.GameSpeed, false);
                    if (EventTimer < 10f)
                    {
                        HunterACclip = 31; //Aim
                    }
                    // Aim fills faster at close range: at distance 4 it gains (10 - 4) * 0.008 =
                    // 0.048 per second, about 21 seconds to full; at 9 or more it gains 0.008 per
                    // second, 125 seconds.
                    if (EventTimer < 1.0f)
                    {
                        float AimSpeed = Mathf.Clamp(10f - Vector2.Distance(PlayerOnMap.position, SnipeTarget.transform.position), 1f, 10f) * 0.008f;
                        EventTimer += AimSpeed * Time.deltaTime;
                        SniperTargetPos = SnipeTarget.transform.position;
                    }
                    else if (EventTimer < 10.0f) //Fire (Locks up at full 1.0)
                    {
                        HunterACclip = 33; //SHOT
                        PlayAudioClip(1); //gunshot
                        EventTimer = 10f;
                        if (SnipeTarget.name == "Bounty")
                        {
                            Globals.Bounties[Globals.ActiveBounty].Status = 4;
                        }
                        Globals.WorldSpeed = 0f;
                    }
                    else
                    {
                        EventTimer += Time.deltaTime;
                        if (SnipeTarget.name == "Bounty" && EventTimer > 11f && Globals.CurrentState != State.BountyShot)
                        {
                            Shoot();
                        }
                        if (SnipeTarget.name == "Henchman")
                        {
                            Bounty.RemoveHenchman(SnipeTarget.gameObject);
                            Globals.Morality--;
                            KillHenchman(SnipeTarget.transform.position);
                            SnipeTarget = null;
                            EventTimer = 1.5f;
                        }
                    }
                }
                else if (EventTimer > 0)
                {
                    EventTimer -= 0.2f * Time.deltaTime;
                    HunterACclip = 32; //Loop
                }
                else if (SnipeTargets.Count > 0)
                {
                    SnipeTarget = SnipeTargets[0];
                }

                // Once aiming has started, the camera eases toward the midpoint between hunter and
                // target.
                Vector3 TempCenter = CamFollowTarget.position;
                if(EventTimer > 0.1f)
                {
                    TempCenter = Vector3.Lerp(PlayerOnMap.position, SniperTargetPos, 0.5f);
                }
                if (Globals.CamMode != "Static")
                {
                    MapCamPivot.position = Vector3.Lerp(MapCamPivot.position, TempCenter, Time.deltaTime);
                }

                SniperLR.SetPosition(0, PlayerOnMap.position);
                SniperLR.SetPosition(1, SniperTargetPos);

                SniperFillLR.SetPosition(0, PlayerOnMap.position);
                // The fill line grows from hunter to target in step with aim progress.
                SniperFillLR.SetPosition(1, Vector3.Lerp(PlayerOnMap.position, SniperTargetPos, EventTimer));

                if (SnipeVizExtraDist < 4)
                {
                    SnipeVizExtraDist += 0.05f * Time.deltaTime;
                }
                float TempViewDist = ViewDist * SnipeVizExtraDist;
                PlayerViz.localScale = new Vector3(TempViewDist, TempViewDist, TempViewDist);

                if (Globals.actions.Stop.WasPressed)
                {
                    ToggleSnipe();
                }
            }

            if (InfoScreenMain.activeSelf)
            {
                if (Globals.CtrlType != "Mouse")
                {
                    CursorViz.gameObject.SetActive(false);
                }
                else
                {
                    CursorViz.gameObject.SetActive(true);
                }
            }

            //UI Values
            if (WaitUntil != 0f)
            {
                if (WorldTimer < WaitUntil)
                {
                    Globals.WorldSpeed = Time.deltaTime;
                    WorldTimer += Time.deltaTime;
                    // Progress from 0 to 1: for a 20-second wait, 5 seconds in gives (-15) / 20 +
                    // 1 = 0.25.
                    EventTimer = (WorldTimer - WaitUntil) / WaitTime + 1;
                    // While surveying, the hunter's own fog clearing is off and a secondary fog
                    // object grows from 0.7 to the reveal size. Its scale holds one fifth of the
                    // diameter, so a vantage with reach 3.4 ends at scale 0.68.
                    if(Mode == "Surveying")
                    {
                        float ExtraFOW = MaxViewDist;
                        if (PI_type != 3) //Not Vantage
                        {
                            ExtraFOW = Player.Perception * SightDist * 1f;
                        }
                        float Diameter = Mathf.Lerp(0.7f, ExtraFOW, EventTimer);
                        PlayerOnMap.GetComponent<ClearFog>().enabled = false;
                        PlayerOnMap.GetComponent<ClearFog>().secondaryFogOfWar.localScale = new Vector2(Diameter, Diameter) * 0.2f;
                    }
                    // Looking around widens the fog radius from 0.7 to perception times 0.7.
                    if(Mode == "LookAround")
                    {
                        float ExtraFOW = Player.Perception * 0.7f;
                        float Diameter = Mathf.Lerp(0.7f, ExtraFOW, EventTimer);
                        PlayerOnMap.GetComponent<ClearFog>().sightDistance = Diameter;
                    }
                    if(Mode == "Brawl")
                    {
                        Player.Energy -= 0.75f * Time.deltaTime;
                    }
                    // Sleep energy follows wait progress from SleepStart to SleepTarget.
                    if (Mode == "Sleep" || Mode == "HotelSleep")
                    {
                        Player.Energy = Mathf.Clamp(Mathf.Lerp(SleepStart, SleepTarget, EventTimer), 0f, 100);
                        PlayerUnit.Anim(3);
                    }
                    // Every 0.2 hours a new drift is rolled, pulled toward the map centre by 30
                    // percent of the position, capped at 0.5 units per second, and the hunter is
                    // kept inside the map.
                    if (Mode == "Cactus")
                    {
                        Player.Energy -= 0.5f * Time.deltaTime;
                        HunterAC.speed = 5;
                        if (Hour > UsefulFloat)
                        {
                            UsefulVec3 = new Vector3(Random.Range(-10, 10), Random.Range(-10, 10), 0) - PlayerOnMap.localPosition * 0.3f;
                            UsefulFloat = Hour + 0.2f;
                        }
                        UsefulVec3 = Vector3.ClampMagnitude(UsefulVec3, 0.5f);
                        PlayerOnMap.localPosition += UsefulVec3 * Time.deltaTime;
                        PlayerOnMap.localPosition = new Vector3(Mathf.Clamp(PlayerOnMap.localPosition.x, -Map.tHalfWidth, Map.tHalfWidth), Mathf.Clamp(PlayerOnMap.localPosition.y, -Map.tHalfHeight, Map.tHalfHeight), 0);
                        if (UsefulVec3.x > 0f)
                        {
                            PlayerACdir = 1;
                        }
                        else
                        {
                            PlayerACdir = -1;
                        }
                    }
                    
                    CursorViz.gameObject.SetActive(false);
                    EventText.transform.parent.gameObject.SetActive(true);
                    EventCircle.fillAmount = EventTimer;
                }
                else
                {
                    if(Mode == "Surveying")
                    {
                        VantageEnd();
                        PlayerOnMap.GetComponent<ClearFog>().enabled = true;
                        // Multiplying the secondary fog scale by 5 recovers the final diameter,
                        // which becomes the radius of a permanent hole.
                        FOW.MakeHole(PlayerOnMap.position, PlayerOnMap.GetComponent<ClearFog>().secondaryFogOfWar.localScale.x * 5f);
                    }
                    if (Mode == "LookAround")
                    {
                        LookAroundEnd();
                    }
                    if (Mode == "Eat")
                    {
                        if (PI_type == 4)
                        {
                            SetMode("Place");
                        }
                        else
                        {
                            SetMode("Inventory");
                        }
                        HunterACclip = 0;
                    }
                    if(Mode == "Sleep" || Mode == "HotelSleep")
                    {
                        WakeUp();
                    }
                    // A brawl is lost if it drained all energy; otherwise the henchman is
                    // defeated.
                    if(Mode == "Brawl")
                    {
                        if (Player.Energy <= 0f)
                        {
                            GetBeatenUp();
                        }
                        else
                        {
                            KillHenchman(PlayerOnMap.transform.position);
                            Opponents.Remove(SnipeTarget);
                            SetPrompt(GlobFunc.LocString("Game/DefeatHenchman"));
                            ExitPlace();
                        }
                    }
                    if(Mode == "Occurance")
                    {
                        Occurances.NextChapter();
                    }
                    if(Mode == "Cactus")
                    {
                        ExitPlace();
                    }

                    if (PI_type == 2)
                    {
                        PI.Used = true;
                        ExitPlace();
                        if (PI.ObjectToFind != null)
                        {
                            Standard.ins.LocParam.Item = GlobFunc.Loc("Items/" + PI.ObjectToFind.Name);
                            // The found object is kept only if the inventory has room; otherwise
                            // it stays with the site for a later search.
                            if (Globals.Inventory.Count < Globals.InventorySize)
                            {
                                AddInventoryItem(PI.ObjectToFind.id);
                                SetPrompt(GlobFunc.LocString("Game/FoundObj"));
                                if (PI.ObjectToFind.id == 10 && Globals.Tut[6] == 0) //Displacement Plan
                                {
                                    InfoPopUp(6);
                                }
                                PI.ObjectToFind = null;
                            }
                            else
                            {
                                SetPrompt(GlobFunc.LocString("Game/FoundObjInvFull"));
                            }
                        }
                        else
                        {
                            // Dig gold is 2 to MaxDebrisGold - 1 tenths times the difficulty
                            // factor: with the default 15 and factor 1, 0.2 to 1.4.
                            float treasure = (Random.Range(2, MaxDebrisGold)) * 0.1f * Globals.DifficultyTweakNeg;
                            AddGold(treasure);
                            Standard.ins.LocParam.Gold = treasure;
                            SetPrompt(GlobFunc.LocString("Game/FoundGold"));
                            CharPopUp(GlobFunc.LocString("Game/GoldPopup"));
                        }
                    }
                    
                    StopWaiting();
                }
            }
            else
            {
                PlayerUnit.Anim(0);

                EventText.transform.parent.gameObject.SetActive(false);
                if (Mode == "Map")
                {
                    if (Globals.actions.Camp.WasPressed)
                    {
                        Camp();
                    }
                }
                else if (Mode == "Place")
                {
                    if (PI_type != 5) //Not confrontation
                    {
                        if (Globals.actions.Stop.WasPressed)
                        {
                            ExitPlace();
                        }
                    }
                }
                // At camp, EventTimer counts up to 0.3 while no wait runs.
                if (PI_type == 4) //Camp
                {
                    if (EventTimer < 0.3f)
                    {
                        EventTimer += Time.deltaTime;
                    }
                }

                if (Globals.actions.Inventory.WasPressed && Mode == "Map")
                {
                    ToggleInventory();
                }

                // Touching a henchman starts a brawl, and touching an aggressive bounty opens the
                // confrontation, in these modes only.
                if (Mode == "Map" || Mode == "Eat" || Mode == "Sleep" || Mode == "HotelSleep" || Mode == "Sniping")
                {
                    if (PlayerObjHit.collider != null)
                    {
                        if (PlayerObjHit.collider.gameObject.layer == 10)
                        {
                            Brawl();
                        }
                        if (PlayerObjHit.collider.gameObject == BountyOnMap.gameObject && Globals.Bounties[Globals.ActiveBounty].Agro == true)
                        {
                            ArriveAtPlace(BountyOnMap.gameObject);
                        }
                    }
                }

                if (Mode == "Map")
                {
                    
                    // Keeps the hunter's fog radius at perception times the current sight factor.
                    if (PlayerOnMap.GetComponent<ClearFog>().sightDistance != Player.Perception * SightDist)
                    {
                        PlayerOnMap.GetComponent<ClearFog>().sightDistance = Player.Perception * SightDist;
                    }

                    if (Globals.actions.InspectPerks.IsPressed)
                    {
                        if(PerkInspect < 1.1f)
                        {
                            PerkInspect += 3f * Time.deltaTime;
                        }
                        if(BountyStats.Inspect < 1f)
                        {
                            BountyStats.Inspect += 3f * Time.deltaTime;
                        }
                    }
                    else
                    {
                        if (PerkInspect > 0.5f)
                        {
                            PerkInspect -= 1f * Time.deltaTime;
                        }
                        if(BountyStats.Inspect > 0f)
                        {
                            BountyStats.Inspect -= 1f * Time.deltaTime;
                        }
                    }

                    // Terrain sets the speed: road uses RoadSpeed, rough ground 0.3 (ignored with
                    // a perk), anything else 0.45.
                    if (PlayerUnit.TerrainHit.collider != null)
                    {
                        if (PlayerUnit.TerrainHit.collider.tag == "Road")
                        {
                            TravelSpeed = RoadSpeed;
                        }
                        else if (PlayerUnit.TerrainHit.collider.tag == "Rough" && !Globals.Perks.Contains(12))
                        {
                            TravelSpeed = 0.3f;
                            HunterAC.speed = 0.65f;
                        }
                        else
                        {
                            TravelSpeed = 0.45f;
                            HunterAC.speed = 1;
                        }
                    }
                    if (LastClickTime < 5f)
                    {
                        LastClickTime += Time.deltaTime;
                    }
                    if (Input.GetKeyDown(KeyCode.Space))
                    {
                        RideToggle();
                    }

                    if (Globals.actions.CamReset.WasPressed)
                    {
                        CenterCamOn(PlayerOnMap);
                    }
                    // Right-press records the camera start for the drag distance; held pan input
                    // moves the camera up to 1 unit per frame and stops auto-follow.
                    if (Globals.CamMode != "Static")
                    {
                        if (Input.GetMouseButtonDown(1))
                        {
                            mouseMoveOrig = MapCamPivot.position;
                        }
                        if (Globals.actions.Pan.IsPressed)
                        {
                            Vector3 PanMove = Globals.actions.Pan;
                            PanMove *= Time.unscaledDeltaTime * 10;
                            PanMove = Vector2.ClampMagnitude(PanMove, 1f);
                            MapCamPivot.position += PanMove;
                            CamFollowTimer = 0;
                        }
                    }
                    // Non-mouse Stop halts a ride and removes its path.
                    if (Globals.CtrlType != "Mouse")
                    {
                        if (Globals.actions.Stop.WasPressed)
                        {
                            if (Player.Traveling)
                            {
                                Ride(false);
                                ClearPath();
                                Hand.Show(3, 0.5f);
                            }
                        }
                    }
                    else //Mouse
                    {
                        // Right-drag moves the camera against the mouse's movement since last
                        // frame; once the camera has moved past 0.1, the drag counts as panning.
                        if (Input.GetMouseButton(1) && Globals.CamMode != "Static")
                        {
                            mouseMove = new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x - MousePos.x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y - MousePos.y, 0);
                            mouseMoveDist = Vector3.Distance(mouseMoveOrig, MapCamPivot.position);
                            MapCamPivot.position -= mouseMove;
                            if (mouseMoveDist > 0.1f)
                            {
                                Panning = true;
                            }

                            if (Panning)
                            {
                                CamFollowTimer = 0;
                                Hand.Show(2, 0.1f);
                            }
                        }
                        // A right-click without panning stops a ride; any release ends panning.
                        if (Input.GetMouseButtonUp(1))
                        {
                            if (Player.Traveling)
                            {
                                if (Panning == false)
                                {
                                    Ride(false);
                                    ClearPath();
                                    PlaceToGo = null;
                                    Hand.Show(3, 0.5f);
                                }
                            }
                            mouseMoveDist = 0f;
                            Panning = false;
                        }
                    }
                    

                    if (Player.Traveling)
                    {
                        if (Player.Energy > 0)
                        {
                            // The ride ends within 0.05 of the path's end; arrival is handled only
                            // when a place was the target.
                            if (WayPoints.Count > 1 && TravelTime < Distance - 0.05f)
                            {
                                Player.PlayerMoving = true;
                            }
                            else
                            {
                                Standard.ins.MBP.BtnsRemove("Stop");
                                ClearPath();
                                Ride(false);
                                if (PlaceToGo != null)
                                {
                                    ArriveAtPlace(PlaceToGo);
                                }
                            }
                            // If the bounty is out of sight while being chased, the ride stops.
                            // Mouse users keep a path to its last position without riding; other
                            // controls lose the path.
                            if ((PlaceToGo != null && PlaceToGo.name == "Bounty") && Bounty.Unit.IsVisible == false) //Bounty vanish quest
                            {
                                Ride(false);
                                if (Globals.CtrlType == "Mouse")
                                {
                                    SetDest(PlaceToGo.transform.position);
                                }
                                else
                                {
                                    ClearPath();
                                }
                            }
                        }
                        else
                        {
                            Ride(false);
                        }
                    }
                    else
                    {
                        if (Globals.actions.Pet.WasReleased && Panning == false)
                        {
                            PlayHunterAnim(3, 1.3f);
                        }
                        if (HunterAC.GetInteger("state") == 3) //Pet horse
                        {
                            if (HunterAC.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.5f)
                            {
                                HunterACclip = 0;
                            }
                        }
                    }

                    if (Player.PlayerMoving)
                    {
                        CenterDist = Vector2.Distance(PlayerOnMap.position, MapCamPivot.position);
                        // Tracks whether the hunter is pulling away from the camera: a distance
                        // growing by more than 0.0005 per frame advances auto-follow, in Normal
                        // camera mode only.
                        CenterSpeed = (CenterDistLast - CenterDist) * 1000;
                        CenterDistLast = CenterDist;
                        if (CenterSpeed < -0.5f && CamFollowTimer < 2f && Globals.CamMode == "Normal")
                        {
                            CamFollowTimer += Time.deltaTime;
                        }

                        Globals.WorldSpeed = Time.deltaTime;
                        // The event countdown runs only while no place is targeted or while on a
                        // road at exactly 0.9 speed, and stops after the territory's event cap.
                        if (OccurCounter < Territory.OccuranceMax)
                        {
                            if (PlaceToGo == null || TravelSpeed == 0.9f) //Occurance Timer stops when arriving and on roads; Arriving is based on NPC arrival time
                            {
                                OccuranceTimer -= Time.deltaTime;
                            }
                        }
                        // Ride progress in map units: road 0.9 at speed 2 gives 1.08 units per
                        // second, so a 5-unit ride takes about 4.6 seconds.
                        TravelTime += TravelSpeed * (1f + Globals.PlayerSpeed * 0.1f) * Globals.WorldSpeed;
                        WorldTimer += Time.deltaTime;
                        Player.Energy -= Time.deltaTime;
                        // Within 0.2 of a place target, progress jumps to the end so arrival
                        // happens this frame.
                        if (PlaceToGo != null && DistanceLeft < 0.2f) //Arriving fix
                        {
                            TravelTime = Distance;
                        }
                        SilScrollSpeed = TravelSpeed / 3;
                        if (OccuranceTimer < 0f)
                        {
                            Occur();
                        }
                    }

                    // By default a release goes to the cursor; over a road it is overridden with
                    // the road point.
                    DestinationPos = CursorPos;
                    if (PlaceToGo != null && PlaceToGo == RoadDest.gameObject)
                    {
                        RoadDest.gameObject.SetActive(true);
                    }
                    PlaceIsClickable = false;
                    HoverViz.SetActive(false);
                    HoverDistViz.SetActive(false);
                    // Cursor interaction is skipped while the pointer is over UI.
                    if (CursorHit.collider != null && !EventSystem.current.IsPointerOverGameObject())
                    {
                        if (Globals.actions.Go)
                        {
                            CursorSpeed = 4f;
                        }

                        //Check HOVER 1
                        if (CursorHit.collider.tag != "Map" && FOW.CheckPixel(CursorPos).a == 1f)
                        {
                            CursorSpeed = 2f;

                            //Check PLACE
                            if (CursorHit.collider.tag == "Place")
                            {
                                PlaceHit = Physics2D.Raycast(CursorHit.collider.transform.position, Vector2.zero, 100f, ObjVizLayer);
                                if (FOW.CheckPixel(PlaceHit.collider.transform.position).a == 1f)
                                {
                                    if (Globals.CtrlType != "GamepadDirect" || (Globals.CtrlType == "GamepadDirect" && PlayerInView()))
                                    {
                                        PlaceIsClickable = true;
                                        HoverViz.SetActive(true);
                                        HoverViz.transform.position = CursorHit.collider.transform.position;
                                        if (PlaceHit.collider.GetComponent<PlaceInfo>().Type == 3)//Vantage
                                        {
                                            HoverDistViz.SetActive(true);
                                        }
                                    }
                                }
                            }
                        }

                        //Check ROAD
                        if (CursorHit.collider.tag == "Road" && FOW.CheckPixel(CursorPos).a == 1f)
                        {
                            if (Globals.CtrlType != "GamepadDirect" || (Globals.CtrlType == "GamepadDirect" && Drawing))
                            {
                                RoadCursor.gameObject.SetActive(true);
                            }
                            CursorViz.gameObject.SetActive(false);
                            RoadCursor.GetChild(0).GetComponent<SpriteRenderer>().sprite = RoadHandCursorSprite[1];
                            Vector2[] pointlist = CursorHit.collider.GetComponent<EdgeCollider2D>().points;
                            Vector2 RoadItemDistance = pointlist[1] - pointlist[0];
                            RoadCursor.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(RoadItemDistance.y, RoadItemDistance.x) * Mathf.Rad2Deg);
                            RoadCursor.position = FindNearestPointOnLine(pointlist[0], pointlist[1], CursorPos);
                            DestinationPos = RoadCursor.position;
                            // If the hunter's projection on the road lies closer to point 0 than
                            // the cursor does, the hand faces toward point 1 (+x scale), otherwise
                            // back toward point 0. ArriveAtPlace reads this sign at intersections.
                            if (Vector2.Distance(FindNearestPointOnLine(pointlist[0], pointlist[1], PlayerOnMap.position), pointlist[0]) < Vector2.Distance(RoadCursor.position, pointlist[0]))
                            {
                                RoadCursor.GetChild(0).GetComponent<Transform>().localScale = new Vector3(2, 2, 2);
                            }
                            else
                            {
                                RoadCursor.GetChild(0).GetComponent<Transform>().localScale = new Vector3(-2, 2, 2);
                            }
                            // On segments drawn right to left the hand is flipped vertically so it
                            // stays upright.
                            if (pointlist[0].x > pointlist[1].x)
                            {
                                RoadCursor.GetChild(0).GetComponent<Transform>().localScale = new Vector3(RoadCursor.GetChild(0).GetComponent<Transform>().localScale.x, -2, 2);
                                if (RoadCursor.GetChild(0).GetComponent<Transform>().localScale.x > 0)
                                {
                                    RoadCursor.GetChild(0).GetComponent<SpriteRenderer>().sprite = RoadHandCursorSprite[0];
                                }
                            }
                            else if (RoadCursor.GetChild(0).GetComponent<Transform>().localScale.x < 0)
                            {
                                RoadCursor.GetChild(0).GetComponent<SpriteRenderer>().sprite = RoadHandCursorSprite[0];
                            }
                        }
                        DrawingLR.enabled = false;

                        // Pressing Go starts drawing a route and stops any ride; holding shows the
                        // drag line and its length.
                        if (Globals.actions.Go.WasPressed && Mode == "Map")
                        {
                            Drawing = true;
                            Ride(false);
                        }
                        if (Drawing)
                        {
                            if (Globals.actions.Go)
                            {
                                CamFollowTimer = 0;
                                DrawingLR.enabled = true;
                                DrawingLR.SetPosition(0, PlayerOnMap.position);
                                DrawingLR.SetPosition(1, CursorPos);
                                DistTxt.enabled = true;
                                DistTxt.color = Standard.ins.Colors[3];
                                float dd = Vector2.Distance(PlayerOnMap.position, CursorPos);
                                DistTxt.text = GlobFunc.LocString("Game/Distance") + ": <mspace=0.45em>" + dd.ToString("0.0") + "</mspace>mi";
                            }
                            // Releasing Go rides to the release point. A clickable place or a road
                            // drop then replaces the target through PlaceDest, which must come
                            // after SetDest since SetDest clears PlaceToGo.
                            if (Globals.actions.Go.WasReleased)
                            {
                                SetDest(DestinationPos);
                                Ride(true);
                                if (CursorHit.collider.tag == "Place" && PlaceIsClickable)
                                {
                                    PlaceDest(CursorHit.collider.gameObject);
                                }
                                if (RoadCursor.gameObject.activeSelf) //Drop at Road Cursor
                                {
                                    RoadDest.position = RoadCursor.position;
                                    RoadDest.rotation = RoadCursor.rotation;
                                    RoadDest.GetChild(0).GetComponent<Transform>().localScale = RoadCursor.GetChild(0).GetComponent<Transform>().localScale;
                                    PlaceDest(RoadDest.gameObject);
                                    CurrentRoadLR = CursorHit.collider.GetComponent<LineRenderer>();
                                }
                                ClickPos = DestinationPos;
                                LastClickTime = 0;
                                CamFollowTimer = 0;
                                Drawing = false;
                            }
                            if (Globals.actions.Stop.WasPressed)
                            {
                                Drawing = false;
                                ClearPath();
                            }
                        }
                    }
                    //Gamepad Cursor Move Limit
                    if (Globals.GamepadCtrlMode == "GamepadDirect")
                    {
                        if (PlayerInView())
                        {
                            if (Globals.actions.Go.IsPressed == false)
                            {
                                CursorPos = PlayerOnMap.position;
                            }
                        }
                        else
                        {
                            if (Drawing == false)
                            {
                                CursorPos = MapCam.transform.position; 
                            }
                            if (Globals.actions.Go.WasPressed)
                            {
                                CursorPos = PlayerOnMap.position;
                                CenterCamOn(PlayerOnMap);
                            }
                        }
                    }
                    //Zoom
                    if (Globals.CamMode != "Static" && MapZoomTimer >= 1f)
                    {
                        if (Globals.actions.ZoomIn.WasPressed && MapZoomTarget > 4f)
                        {
                            Zoom(MapZoomTarget - 1f);
                        }
                        if (Globals.actions.ZoomOut.WasPressed && MapZoomTarget < 6f)
                        {
                            Zoom(MapZoomTarget + 1f);
                        }
                    }

                    //Unsearched Stuff
                    if (NoticeThings > 0f)
                    {
                        if (NoticeTimer < 1f)
                        {
                            NoticeTimer += Globals.WorldSpeed;
                        }
                        else
                        {
                            if (ItemOnGroundHit.collider != null && NoticeThings > Random.Range(0, 100))
                            {
                                Ride(false);
                                SetPrompt(GlobFunc.LocString("Game/SomethingBuried"));
                            }
                            NoticeTimer = 0f;
                        }
                    }

                    // The low-energy night tutorial shows once, when it is dark and energy is
                    // below 20.
                    if (Globals.Tut[5] == 0 && DayLight < 0.25f && Player.Energy < 20f)
                    {
                        Ride(false);
                        InfoPopUp(5);
                    }
                }
                // Auto-follow drifts the camera toward the follow target at 0.6 per real second.
                if (CamFollowTimer >= 1.5f)
                {
                    MapCamPivot.position = Vector3.Lerp(MapCamPivot.position, CamFollowTarget.position, 0.6f * Time.unscaledDeltaTime);
                }
                
                //UI mode stuff:
                if (Mode == "Place" || Mode == "Menu" || Mode == "Inventory" || Mode == "Store" || PI_type == 5)
                {
                    if (Globals.CtrlType != "Mouse")
                    {
                        Cursor.lockState = CursorLockMode.Locked;
                        CursorViz.gameObject.SetActive(false);
                    }
                    else
                    {
                        Cursor.lockState = CursorLockMode.None;
                        CursorViz.gameObject.SetActive(true);
                    }
                }
            }
            // While riding, a ground silhouette is rolled every 0.3 units of travel (20 percent
            // chance) at x 650, shapes beyond 651 are destroyed, and all shapes slide left at a
            // speed scaled by zoom.
            if (SilScrollSpeed > 0f)
            {
                if (SilSpawnTime < TravelTime)
                {
                    if (RandomChance(20)) //Make silhouette ground
                    {
                        GameObject bob = Instantiate(SilGroundPrefab, Silhouettes);
                        bob.GetComponent<Image>().sprite = SilGroundSprite[Random.Range(0, SilGroundSprite.Length)];
                        bob.transform.localPosition = new Vector3(650, 40, 0);
                        SilGround.Add(bob);
                    }
                    SilSpawnTime = TravelTime + 0.3f;
                    for (int i = SilGround.Count - 1; i >= 0; i--) //Delete silhouettes outside of view
                    {
                        if (Mathf.Abs(SilGround[i].transform.localPosition.x) > 651)
                        {
                            Destroy(SilGround[i]);
                            SilGround.RemoveAt(i);
                        }
                    }
                }
                Vector3 SilMove = Vector3.left * (MapZoom * SilScrollSpeed) * Time.deltaTime;
                for (int i = 0; i < SilGround.Count; i++) //Move silhouettes
                {
                    SilGround[i].transform.Translate(SilMove);
                }
            }

            if (PI != null && PI.Type == 4) //Camp
            {
                PS_CampSmoke.transform.position = CampSmokePoint.position;
            }

            //Camera Waypoints
            if (WayPoints.Count > 1 && WayPoints[0] != WayPoints[1])
            {
                if (PlaceToGo != null)
                {
                    WayPoints[1] = PlaceToGo.transform.position;
                }

                if (FollowingRoad == false)
                {
                    MapLR.enabled = true;
                    MapLR.SetPosition(1, WayPoints[1] - (Vector2)PlayerOnMap.position);
                }

                Distance = Vector2.Distance(WayPoints[0], WayPoints[1]);
                PlayerOnMap.localPosition = Vector2.Lerp(WayPoints[0], WayPoints[1], TravelTime / Distance);
            }
            else
            {
                MapLR.enabled = false;
            }

            //Zoom
            if (MapZoomTimer < 2f)
            {
                MapZoomTimer += 4f * Time.unscaledDeltaTime;
                MapZoom = Mathf.SmoothStep(MapZoom, MapZoomTarget, MapZoomTimer);
                ZoomUI.transform.GetChild(1).GetComponent<RectTransform>().localPosition = new Vector2(105, 300 - MapZoom * 50);
            }
            else
            {
                ZoomUI.SetActive(false);
            }
            MapCam.orthographicSize = MapZoom;

            //Misc
            MousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            //Prompt timer
            if(PromptTimer > 0f)
            {
                PromptTimer -= Time.unscaledDeltaTime;
            }
            else
            {
                PromptTxt.text = "";
                PromptAnim.gameObject.SetActive(false);
                PromptTxt2.text = "";
            }

            //Dust Control
            for (int i = 0; i < Dust.Length; i++)
            {
                if (DustTimer[i] < 3f)
                {
                    DustTimer[i] += Time.deltaTime;
                }
                else
                {
                    Vector3 RandomAdj = new Vector3(Random.Range(-200,200) * 0.01f, Random.Range(-200,200) * 0.01f, 0);
                    Dust[i].transform.position = new Vector3(Mathf.Clamp(PlayerOnMap.position.x + RandomAdj.x, -Map.BufferWidth, Map.BufferWidth), Mathf.Clamp(PlayerOnMap.position.y + RandomAdj.y, -Map.BufferHeight, Map.BufferHeight),0);
                    Dust[i].SetTrigger("dust");
                    DustTimer[i] = 0f;
                }
            }

            //Controls tutorial
            if (Input.GetKeyDown(KeyCode.F1))
            {
                CtrlsTut.SetActive(false);
                CtrlsTut.SetActive(true);
            }

            //Coffee Removal
            if (Player.CoffeeBoost > 0f)
            {
                Player.CoffeeBoost -= Globals.WorldSpeed;
                CoffeeUI.fillAmount = Player.CoffeeBoost / CoffeeFull;
            }

            //Bounty Direction arrow
            if (BountyDirTimer > 0f)
            {
                if (BountyDirScaleTimer < 1)
                {
                    BountyDirScaleTimer += 2 * Time.unscaledDeltaTime;
                    float smo = Mathf.SmoothStep(0, 1, BountyDirScaleTimer);
                    BountyDir.localScale = Vector3.one * smo;
                }
                else
                {
                    BountyDir.localScale = Vector3.one;
                }

                if (BountyDir.localEulerAngles.z != LocationAngle)
                {
                    Vector3 Targ = new Vector3(0, 0, LocationAngle);
                    BountyDir.localEulerAngles = Vector3.Lerp(BountyDir.localEulerAngles, Targ, 3f * Time.unscaledDeltaTime);
                }
                BountyDirTimer -= Globals.WorldSpeed;
            }
            else if (BountyDirScaleTimer > 0f)
            {
                BountyDirScaleTimer -= Time.unscaledDeltaTime;
                float smo = Mathf.SmoothStep(0, 1, BountyDirScaleTimer);
                BountyDir.localScale = Vector3.one * smo;
            }

            //Camera Shake
            if (CamShake > -0.2f)
            {
                MapCam.transform.localPosition = new Vector3(Random.Range(-0.1f, 0.1f) * Mathf.Clamp(CamShake, 0, 1), Random.Range(-0.1f, 0.1f) * Mathf.Clamp(CamShake, 0, 1), -10);
                CamShake -= Time.unscaledDeltaTime;
            }

            //Weather
            if (WeatherType != 0)
            {
                if (WeatherTimer > WeatherInterval && WeatherType != 3) //If not tumble
                {
                    WeatherTimer -= Globals.WorldSpeed;
                    // Crossing the -0.1 to -0.9 window rolls the next spell; jumping to -0.91
                    // makes sure this happens once per cycle.
                    if (WeatherTimer < -0.1f && WeatherTimer > -0.9f) //Change Weather
                    {
                        NewWeather();
                        WeatherTimer = -0.91f;
                    }
                }
                else
                {
                    WeatherTimer = WeatherMax;
                    if (WeatherType == 1 && AmbianceRain.AS.isPlaying == false)
                    {
                        AmbianceRain.Play();
                    }
                    if (WeatherType == 2 && AmbianceStorm.AS.isPlaying == false)
                    {
                        AmbianceStorm.FadeIn();
                    }
                }

                if (WeatherType == 1)
                {
                    // Rain particles ease toward 40 per unit of remaining spell, capped at 40, and
                    // below zero during the pause.
                    RainPsEm.rateOverTime = Mathf.Lerp(RainPsEm.rateOverTime.constant, Mathf.Clamp(WeatherTimer, -0.5f, 1) * 40f, 0.25f * Time.deltaTime);
                }
                if (WeatherType == 2)
                {
                    // Wind dust is 40 per spell unit up to 80 at a timer of 2.
                    DustPsEm.rateOverTime = (Mathf.Clamp(WeatherTimer * 0.5f, 0f, 1f) * 80f);
                }
            }

            Player.Energy = Mathf.Clamp(Player.Energy, 0f, 100f);

            // Keeps the hunter 0.2 inside the map half-extents.
            PlayerOnMap.localPosition = new Vector3(Mathf.Clamp(PlayerOnMap.localPosition.x, -Map.tHalfWidth + 0.2f, Map.tHalfWidth - 0.2f), Mathf.Clamp(PlayerOnMap.localPosition.y, -Map.tHalfHeight + 0.2f, Map.tHalfHeight - 0.2f), 0);
            // Distance stats include any movement; at night (DayLight below 0.2, before 02:24 or
            // after 21:36) it also counts as night travel.
            StatDistTraveled += Vector3.Distance(PlayerOnMap.localPosition, PlayerPosLastFrame);
            if (DayLight < 0.2)
            {
                StatNightTraveled += Vector3.Distance(PlayerOnMap.localPosition, PlayerPosLastFrame);
            }
            PlayerPosLastFrame = PlayerOnMap.localPosition;

            //Debug stuff
            if (Application.isEditor)
            {
                if (Input.GetKey(KeyCode.LeftShift))
                {
                    if (Input.GetKeyDown(KeyCode.M))
                    {
                        FOW.RevealMap();
                    }
                    if (Input.GetKeyDown(KeyCode.F3))
                    {
                        NextCam();
                    }
                    if (Input.GetKeyDown(KeyCode.B))
                    {
                        ArriveAtPlace(BountyOnMap.gameObject);
                    }
                    if (Input.GetKeyDown(KeyCode.C))
                    {
                        Days += 2;
                        Arrest();
                    }
                    if(Input.GetKeyDown(KeyCode.W))
                    {
                        WeatherTimer = WeatherInterval;
                    }
                    if(Input.GetKeyUp(KeyCode.G))
                    {
                        Globals.ShowUI = !Globals.ShowUI;
                        GameCanvas.SetActive(Globals.ShowUI);
                        Standard.ins.MBP.gameObject.SetActive(Globals.ShowUI);
                        InfoAndCards.SetActive(Globals.ShowUI);
                        SetPerks();
                    }
                    if(Input.GetKeyUp(KeyCode.KeypadPlus))
                    {
                        Silhouettes.localScale += new Vector3(0.5f, 0.5f, 0);
                    }
                    if(Input.GetKeyUp(KeyCode.KeypadMinus))
                    {
                        Silhouettes.localScale -= new Vector3(0.5f, 0.5f, 0);
                    }
                }
            }
        }
        // The CenterCamOn glide runs even during a freeze, except in Static camera mode.
        if (CamFocusTimer < 1f)
        {
            if(Globals.CamMode != "Static")
            {
                CamFocusTimer += 2f * Time.unscaledDeltaTime;
                MapCamPivot.position = Vector3.Lerp(CamFocusOrigin, CamFocusTarget, FocusCurve.Evaluate(CamFocusTimer));
            }
        }

        // Animator states are written only when they change, so a running state is not restarted
        // every frame.
        if(HunterAC.GetInteger("state") != HunterACclip)
        {
            HunterAC.SetInteger("state", HunterACclip);
        }
        if(PlayerAC.GetInteger("state") != PlayerACclip)
        {
            PlayerAC.SetInteger("state", PlayerACclip);
        }

        if (PlayerAC.transform.localScale.x != PlayerACdir)
        {
            PlayerAC.transform.localScale = new Vector3(PlayerACdir, 1, 1);
        }

        // The gallop loop volume follows GallopLoopTimer, which drains by 1 per second and is
        // capped at 0.8.
        if (GallopLoopTimer > 0f)
        {
            if (GallopLoop.isPlaying == false)
            {
                GallopLoop.Play();
            }
            GallopLoop.volume = GallopLoopTimer;
            GallopLoopTimer = Mathf.Clamp(GallopLoopTimer - 1f * Time.deltaTime, 0f, 0.8f);
        }
        else
        {
            GallopLoop.Stop();
        }

        //Slwagia Falls
        if (Globals.Ending == 4 && PlayerOnMap.position.y < -19f)
        {
            Globals.CurrentState = State.BountyShot;
            SaveAndEnd();
        }

        // Keeps the camera pivot inside the map half-extents.
        MapCamPivot.position = new Vector3(Mathf.Clamp(MapCamPivot.position.x, -Map.tHalfWidth, Map.tHalfWidth), Mathf.Clamp(MapCamPivot.position.y, -Map.tHalfHeight, Map.tHalfHeight), 0);
    }

    /// <summary>
    /// Cycles camera modes Normal, NoAutoFollow, Static and back, saving the choice in PlayerPrefs.
    /// Static centres the camera at a zoom of the average half-extent plus 3.
    /// </summary>
    public void NextCam()
    {
        if (Globals.CamMode == "Normal")
        {
            Globals.CamMode = "NoAutoFollow";
        }
        else if (Globals.CamMode == "NoAutoFollow")
        {
            Globals.CamMode = "Static";
            MapCamPivot.position = Vector3.zero;
            MapZoom = (Map.tHalfWidth + Map.tHalfHeight) / 2f + 3;
        }
        else
        {
            Globals.CamMode = "Normal";
        }
        SetPrompt("Cam Mode: " + Globals.CamMode);
        PlayerPrefs.SetString("Options_CamMode", Globals.CamMode);
    }

    /// <summary>
    /// Starts a zoom to target and remembers the previous target for restoring later; ShowUI
    /// controls whether the zoom bar appears.
    /// </summary>
    public void Zoom(float target, bool ShowUI = true)
    {
        MapZoomTargetPrev = MapZoomTarget;
        MapZoomTarget = target;
        MapZoomTimer = 0f;
        ZoomUI.SetActive(ShowUI);
    }

    /// <summary>
    /// True with i percent chance: Random.Range(0, 100) yields 0 to 99, so 0 never passes and 100
    /// always does.
    /// </summary>
    public bool RandomChance(int i)
    {
        bool b = false;
        if(Random.Range(0,100) < i)
        {
            b = true;
        }
        return b;
    }

    /// <summary>
    /// Returns the point on segment origin to end closest to point, by projecting onto the
    /// segment's direction and clamping to its length. For origin (0,0), end (4,0) and point (5,3),
    /// the projection 5 is clamped to 4, giving (4,0). A zero-length segment normalizes to zero and
    /// returns origin.
    /// </summary>
    public Vector2 FindNearestPointOnLine(Vector2 origin, Vector2 end, Vector2 point)
    {
        //Get heading
        Vector2 heading = (end - origin);
        float magnitudeMax = heading.magnitude;
        heading.Normalize();

        //Do projection from the point but clamp it
        Vector2 lhs = point - origin;
        float dotP = Vector2.Dot(lhs, heading);
        dotP = Mathf.Clamp(dotP, 0f, magnitudeMax);
        return origin + heading * dotP;
    }

    /// <summary>
    /// Shows and logs a prompt for 5 real seconds; an empty string clears both prompt lines on the
    /// next frame instead.
    /// </summary>
    public void SetPrompt(string str)
    {
        if (str != "")
        {
            PromptTxt.text = str;
            PromptAnim.gameObject.SetActive(true);
            PromptAnim.Play();
            PromptTimer = 5;
            Log(str);
        }
        else
        {
            PromptTimer = 0f;
        }
    }

    /// <summary>
    /// Second prompt line with chosen alignment and the same 5-second timer; it is not logged.
    /// </summary>
    public void SetPrompt2(string str, TextAlignmentOptions Align = TextAlignmentOptions.Center)
    {
        PromptTxt2.alignment = Align;
        PromptTxt2.text = str;
        PromptTimer = 5;
    }
    
    /// <summary>
    /// Prepends to the log so the newest line is on top.
    /// </summary>
    public void Log(string str)
    {
        LogTxt.text = str + "\n" + LogTxt.text;
        print("LOG: " + str);
    }

    /// <summary>
    /// Space toggles riding; resuming needs an existing two-point path.
    /// </summary>
    public void RideToggle()
    {
        if (Player.Traveling)
        {
            Ride(false);
        }
        else if (WayPoints.Count > 1)
        {
            Ride(true);
        }
    }

    /// <summary>
    /// Starts or stops riding. Starting reads WayPoints[0] and [1], so a two-point path must exist.
    /// Stopping clears a fog hole at the stop point.
    /// </summary>
    public void Ride(bool b = true)
    {
        if (b)
        {
            Player.Traveling = true;
            Standard.ins.MBP.BtnsAdd("Stop");
            // && binds tighter than ||, so road following alone is enough for clip 2.
            if (CursorHit.collider != null && CursorHit.collider.gameObject.name == "Bounty" || FollowingRoad)
            {
                HunterACclip = 2;
            }
            else
            {
                HunterACclip = 1;
            }
            if (WayPoints[1].x > WayPoints[0].x)
            {
                PlayerACdir = -1;
            }
            else
            {
                PlayerACdir = 1;
            }
            PlayerACclip = 1;
        }
        else
        {
            Player.Traveling = false;
            FOW.MakeHole(PlayerOnMap.position, PlayerOnMap.GetComponent<ClearFog>().sightDistance);
            Standard.ins.MBP.BtnsRemove("Stop");
            HunterACclip = 0;
            PlayerACclip = 0;
        }
    }

    /// <summary>
    /// Leaves any place: hides all popups, returns to Map, stops camp smoke and resets PI_type.
    /// Non-mouse cursors in Normal camera move to the camera centre, and direct gamepad also drops
    /// the path.
    /// </summary>
    public void ExitPlace()
    {
        for (int i = 0; i < PlacePopups.Length; i++)
        {
            PlacePopups[i].gameObject.SetActive(false);
        }
        SetMode("Map");
        HunterACclip = 0;
        PlayerACclip = 0;
        PS_CampSmokeEm.rateOverTime = 0f;
        PS_CampSparksEm.rateOverTime = 0f;
        CampSmokePoint.gameObject.SetActive(false);
        if(Globals.CtrlType != "Mouse" && Globals.CamMode == "Normal")
        {
            CursorPos = MapCamPivot.position;
        }
        if(Globals.CtrlType == "GamepadDirect")
        {
            ClearPath();
        }
        PI_type = 0;
    }

    /// <summary>
    /// Camps anywhere by arriving at the camp popup itself, so that popup object must carry a
    /// PlaceInfo.
    /// </summary>
    public void Camp()
    {
        ArriveAtPlace(PlacePopups[4].gameObject);
    }

    /// <summary>
    /// Opens the inventory, which stops riding and clears the path, or closes it back to the map.
    /// </summary>
    public void ToggleInventory()
    {
        if(Mode != "Inventory")
        {
            SetMode("Inventory");
            Inv.SetBtns();
            Inv.gameObject.SetActive(true);
            Standard.ins.MBP.ShowBtns("SelectBackDiscard");
            PlaceToGo = null;
            ClearPath();
            Ride(false);
            PlayAudioClip(7);
        }
        else
        {
            SetMode("Map");
            Inv.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Adds item i from Standard's list without a size check; callers such as the dig reward check
    /// InventorySize first.
    /// </summary>
    public void AddInventoryItem(int i)
    {
        Globals.Inventory.Add(Standard.ins.Items[i]);
        Globals.InventoryChanged = true;
    }

    /// <summary>
    /// With pos -1, removes the first item of index type; otherwise removes slot pos when it is in
    /// range. An out-of-range slot removes nothing but still refreshes the buttons.
    /// </summary>
    public void RemoveInventoryItem(int pos = -1, int type = 0)
    {
        if(pos == -1)
        {
            Globals.Inventory.Remove(Standard.ins.Items[type]);
        }
        else if(pos < Globals.Inventory.Count)
        {
            Globals.Inventory.RemoveAt(pos);
        }
        Globals.InventoryChanged = true;
        Inv.SetBtns();
    }
    
    /// <summary>
    /// Enters boost aiming with a wide zoom of 8, or cancels it and restores the zoom.
    /// </summary>
    public void ToggleBoost()
    {
        if(Mode != "HorseBoost")
        {
            SetMode("HorseBoost");
            SetPrompt(GlobFunc.LocString("Game/BoostReady"));
            HorseBoostViz.gameObject.SetActive(true);
            Zoom(8f, false);
            ClearPath();
        }
        else
        {
            SetMode("Map");
            SetPrompt(GlobFunc.LocString("Game/BoostCancel"));
            HorseBoostViz.gameObject.SetActive(false);
            Zoom(MapZoomTargetPrev, false);
        }
    }

    /// <summary>
    /// Fires a boost from the hunter to the captured end point, using up one item of index 4.
    /// Travel starts after the short HorseBoostStart delay in Update.
    /// </summary>
    public void Boost()
    {
        HorseBoostViz.gameObject.SetActive(false);
        WayPoints.Clear();
        WayPoints.Add(PlayerOnMap.localPosition);
        WayPoints.Add(HorseBoostDestPos);
        HunterACclip = 6; //Boost
        if (WayPoints[1].x > WayPoints[0].x)
        {
            PlayerACdir = -1;
        }
        else
        {
            PlayerACdir = 1;
        }
        PlayerACclip = 1;
        TravelTime = 0;
        SetMode("HorseBoostStart");
        EventTimer = 0;
        CenterCamOn(PlayerOnMap);
        RemoveInventoryItem(-1, 4);
    }

    /// <summary>
    /// Enters binocular aiming centred on the hunter with the reach ring and a zoom of 8, or
    /// cancels it.
    /// </summary>
    public void ToggleBinoculars()
    {
        if(Mode != "Binocular")
        {
            CenterCamNow(PlayerOnMap);
            SetMode("Binocular");
            HunterACclip = 11;
            SetPrompt(GlobFunc.LocString("Game/BinocReady"));
            ClearPath();
            CursorViz.gameObject.SetActive(true);
            Hand.Show(4);
            RoadCursor.gameObject.SetActive(false);
            BinoMaxViz.gameObject.SetActive(true);
            BinoMaxViz.localScale = new Vector3(MaxViewDist * 2, MaxViewDist * 2, 1);
            CursorSpeed = 8f;
            CamFollowTimer = 0;
            CursorPos = PlayerOnMap.position;
            Zoom(8f, false);
        }
        else
        {
            SetMode("Map");
            HunterACclip = 0;
            Hand.Show(1);
            BinoMaxViz.gameObject.SetActive(false);
            SetPrompt(GlobFunc.LocString("Game/BinocCancel"));
            Zoom(MapZoomTargetPrev, false);
        }
    }

    /// <summary>
    /// Uses the binoculars at the cursor and consumes one item of index 3; Update grows and removes
    /// the reveal in BinocularUse.
    /// </summary>
    public void Binoculars()
    {
        Bino.gameObject.SetActive(true);
        BinoMaxViz.gameObject.SetActive(false);
        Bino.transform.position = CursorPos;
        Bino.See();
        EventTimer = 0;
        SetMode("BinocularUse");
        SetPrompt(GlobFunc.LocString("Game/BinocUse"));
        Hand.Show(1);
        HunterACclip = 12;
        RemoveInventoryItem(-1, 3);
    }

    /// <summary>
    /// Enters sniping aimed first at the bounty with a zoom of 8, or leaves it, clearing the lines
    /// and target and restoring speed and zoom.
    /// </summary>
    public void ToggleSnipe()
    {
        if (Mode != "Sniping")
        {
            Standard.ins.MBP.ShowBtns("Back");
            SetMode("Sniping");
            SetPrompt(GlobFunc.LocString("Game/SniperReady"));
            ClearPath();
            EventTimer = 0;
            HunterACclip = 30;
            SniperFillLR.enabled = true;
            SniperTargetPos = PlayerOnMap.position;
            SnipeVizExtraDist = 2;
            SnipeTarget = BountyOnMap.GetComponent<Unit>();
            CenterCamOn(PlayerOnMap);
            Zoom(8f, false);
        }
        else
        {
            HunterACclip = 0;
            SniperLR.enabled = false;
            SniperFillLR.enabled = false;
            SnipeTarget = null;
            SetMode("Map");
            SetPrompt(GlobFunc.LocString("Game/SniperReady"));
            Standard.ins.MBP.ShowBtns("CampInventory");
            Standard.ins.SetGameSpeed(Globals.GameSpeed, false);
            Zoom(MapZoomTargetPrev, false);
        }
    }

    /// <summary>
    /// Sends the scout out from the hunter's position and moves the town popup's indicator to its
    /// first button.
    /// </summary>
    public void ActivateSpy()
    {
        SetPrompt(GlobFunc.LocString("Game/ActivatingScout"));
        Spy.SetActive(true);
        Spy.transform.position = PlayerOnMap.position;
        PlacePopups[1].GetComponent<MenuInteract>().SetIndicatorPos(0);
    }

    /// <summary>
    /// Plays hunter state i during a freeze of the given length.
    /// </summary>
    public void PlayHunterAnim(int i, float time)
    {
        Freeze(time);
        HunterACclip = i;
    }

    /// <summary>
    /// Leaves a bullet-hole object up to 0.1 units from pos.
    /// </summary>
    private void KillHenchman(Vector3 pos)
    {
        GameObject bulletHole = Instantiate(Map.LandscapeObjects[0]);
        Vector3 Movement = new Vector3(Random.Range(-10, 10) * 0.01f, Random.Range(-10, 10) * 0.01f, 0);
        bulletHole.transform.position = pos + Movement;
    }

    /// <summary>
    /// Starts a random event. The next pause is 20 to 39 world seconds plus 3 per event so far,
    /// plus up to 5 more: after the second event, 26 to 50.
    /// </summary>
    private void Occur()
    {
        Freeze(0.5f);
        OccurCounter++;
        Ride(false);
        SetMode("Occurance");
        CenterCamOn(PlayerOnMap);
        PlayAudioClip(2);
        Occurances.gameObject.SetActive(true);
        Occurances.SomethingHappens();
        float PauseBeforeNextOcc = Random.Range(20, 40) + OccurCounter * 3;
        OccuranceTimer = Random.Range(PauseBeforeNextOcc, PauseBeforeNextOcc + 5f);
    }

    /// <summary>
    /// Interrupts the ride to show the bounty's trait as learned information.
    /// </summary>
    private void ImportantInfoFound()
    {
        Freeze(0.5f);
        Ride(false);
        SetMode("ImportantInfo");
        CenterCamOn(PlayerOnMap);
        PlayAudioClip(2);
        Important.LearnedThis(Globals.Bounties[Globals.ActiveBounty].Trait);
    }

    public void OpenTheWheel()
    {
        SetMode("Wheel");
        TheWheel.Setup();
    }

    /// <summary>
    /// Fills the default end-of-hunt gains. XP: bounty value / 5 times its XP factor, a speed bonus
    /// of 30, 20 or 10 percent of that on days 1 to 3, and 20 per day. Money: bounty value plus
    /// gold at the exchange rate, minus 50. For value 100, factor 1 and day 2: 20 + 4 + 40 = 64 XP.
    /// </summary>
    public void GainsDefault()
    {
        Globals.GainXpBounty = Mathf.RoundToInt(Globals.Bounties[Globals.ActiveBounty].Value / 5 * Globals.Bounties[Globals.ActiveBounty].XPgain);
        if (Days == 1)
        {
            Globals.GainXpSpeed = Mathf.RoundToInt(Globals.GainXpBounty * 0.3f);
        }
        else if (Days == 2)
        {
            Globals.GainXpSpeed = Mathf.RoundToInt(Globals.GainXpBounty * 0.2f);
        }
        else if (Days == 3)
        {
            Globals.GainXpSpeed = Mathf.RoundToInt(Globals.GainXpBounty * 0.1f);
        }
        else
        {
            Globals.GainXpSpeed = 0;
        }

        Globals.GainXpDay = Mathf.RoundToInt(20 * Days);
        Globals.GainXp = Globals.GainXpBounty + Globals.GainXpSpeed + Globals.GainXpDay;

        Globals.GainMoneyBounty = Mathf.RoundToInt(Globals.Bounties[Globals.ActiveBounty].Value);
        Globals.GainMoneyGold = Mathf.RoundToInt(Gold * Globals.GoldExchangeRate);
        Globals.GainMoneyOther = 0;
        Globals.GainMoney = Globals.GainMoneyBounty + Globals.GainMoneyGold + Globals.GainMoneyOther - 50f;

        Globals.ShowUI = true;
        Standard.ins.MBP.gameObject.SetActive(true);
    }

    /// <summary>
    /// Recomputes the totals after callers have overridden parts of them, then adds them to XP and
    /// the budget; carrying item index 5 also counts a secret map find.
    /// </summary>
    public void GainsAddUp()
    {
        Globals.GainXp = Globals.GainXpBounty + Globals.GainXpSpeed + Globals.GainXpDay;
        Globals.XP += (int)Globals.GainXp;

        Globals.GainMoney = Globals.GainMoneyBounty + Globals.GainMoneyGold + Globals.GainMoneyOther - 50f;
        Globals.TotalBudget += Globals.GainMoney;
        if (Globals.Inventory.Contains(Standard.ins.Items[5]))
        {
            Globals.SecretMapFound++;
        }
    }

    /// <summary>
    /// Ends the hunt with the bounty caught; the status check makes repeat calls do nothing.
    /// </summary>
    public void Arrest()
    {
        if (Globals.Bounties[Globals.ActiveBounty].Status != 2)
        {
            GainsDefault();
            GainsAddUp();
            Globals.CurrentState = State.BountyCaught;
            Globals.Bounties[Globals.ActiveBounty].Status = 2;
            Globals.CaughtBounties.Add(Globals.ActiveBounty);
            Globals.DayHistory[Globals.DayNum] = 200 + Globals.ActiveBounty;
            Globals.DayNum++;
            Globals.Morality++;
            Globals.Stats[3]++;
            SaveAndEnd();
        }
    }

    /// <summary>
    /// Ends the hunt with the bounty shot. XP from the bounty is halved (value / 10), and the next
    /// day is used up normally only above 49 health, otherwise as a sick day.
    /// </summary>
    public void Shoot()
    {
        if (Globals.Bounties[Globals.ActiveBounty].Status != 3)
        {
            GainsDefault();
            Globals.GainXpBounty = Mathf.RoundToInt(Globals.Bounties[Globals.ActiveBounty].Value / 10 * Globals.Bounties[Globals.ActiveBounty].XPgain);
            GainsAddUp();
            Globals.CurrentState = State.BountyShot;
            Globals.Bounties[Globals.ActiveBounty].Status = 3;
            Globals.CaughtBounties.Add(Globals.ActiveBounty);
            Globals.DayHistory[Globals.DayNum] = 300 + Globals.ActiveBounty;
            Globals.Morality--;
            Globals.Stats[4]++;
            if (Confrontation.PlayerHealth > 49)
            {
                Globals.DayNum++;
            }
            else
            {
                AddSickdays(1);
            }
            SaveAndEnd();
        }
    }

    /// <summary>
    /// Ends the hunt with the bounty gone: a hundredth of its value as XP and no bounty money. The
    /// state check stops repeats while Update keeps detecting the overrun.
    /// </summary>
    public void BountyEscaped()
    {
        if (Globals.CurrentState != State.Lost)
        {
            GainsDefault();
            Globals.GainXpBounty = Globals.Bounties[Globals.ActiveBounty].Value / 100;
            Globals.GainMoneyBounty = 0f;
            GainsAddUp();

            SetMode("Escaped");
            Globals.CurrentState = State.Lost;
            SaveAndEnd();
        }
    }

    /// <summary>
    /// Ends the hunt wounded: no bounty XP or money, gold value scaled by MoneyKept, two sick days.
    /// </summary>
    public void GetShot()
    {
        if (Globals.CurrentState != State.GotShot)
        {
            GainsDefault();
            Globals.GainXpBounty = 0;
            Globals.GainMoneyBounty = 0;
            Globals.GainMoneyGold = Mathf.Round(Globals.GainMoneyGold * MoneyKept);
            GainsAddUp();
            AddSickdays(2);
            Globals.CurrentState = State.GotShot;
            SaveAndEnd();
        }
    }

    /// <summary>
    /// Ends the hunt beaten: as when shot, but with one sick day.
    /// </summary>
    public void GetBeatenUp()
    {
        if (Globals.CurrentState != State.GotShot)
        {
            GainsDefault();
            Globals.GainXpBounty = 0;
            Globals.GainMoneyBounty = 0;
            Globals.GainMoneyGold = Mathf.Round(Globals.GainMoneyGold * MoneyKept);
            GainsAddUp();
            AddSickdays(1);
            Globals.CurrentState = State.GotBeatenUp;
            SaveAndEnd();
        }
    }

    /// <summary>
    /// Ends the hunt by giving up: no bounty XP or money, and one day used.
    /// </summary>
    public void GiveUp()
    {
        if (Globals.CurrentState != State.GiveUp)
        {
            GainsDefault();
            Globals.GainXpBounty = 0;
            Globals.GainMoneyBounty = 0;
            GainsAddUp();
            
            Globals.DayNum++;
            Globals.Stats[13]++;

            Globals.CurrentState = State.GiveUp;
            SaveAndEnd();
        }
    }

    /// <summary>
    /// Records s sick days. The bound is taken before the loop, which advances DayNum on each pass
    /// from DayNum to DayNum + s inclusive: with DayNum 10 and s 1, days 11 and 12 are marked 4.
    /// </summary>
    private void AddSickdays(int s)
    {
        Globals.Sickdays = s;
        Globals.Stats[7] += s;
        for (int i = Globals.DayNum, i_len = Globals.DayNum + Globals.Sickdays; i <= i_len; i++)
        {
            Globals.DayNum++;
            Globals.DayHistory[Globals.DayNum] = 4;
        }
    }

    /// <summary>
    /// Folds hunt stats into Globals, marks the following day with 1, saves, and loads the outro
    /// for special endings (ending 3 when beaten or shot) or the end-of-level scene otherwise.
    /// </summary>
    private void SaveAndEnd()
    {
        Globals.Stats[1] += Mathf.RoundToInt(StatDistTraveled * 100f);
        Globals.Stats[8] += StatCoffee;
        Globals.Stats[9] += StatFood;
        Globals.Stats[10] += StatPeople;
        Globals.Stats[11] += Mathf.RoundToInt(StatNightTraveled * 100f);
        Globals.DayHistory[Globals.DayNum + 1] = 1;
        Standard.ins.SC.Save();

        if (Globals.Ending > 1)
        {
            if (Globals.CurrentState == State.GotBeatenUp || Globals.CurrentState == State.GotShot)
            {
                Globals.Ending = 3;
            }
            Standard.ins.ChangeScene("Outro");
        }
        else
        {
            Standard.ins.ChangeScene("EndLevel");
        }
    }

    /// <summary>
    /// Removes the path and marker; Distance 0 also makes DistanceLeft non-positive, which hides
    /// the distance label.
    /// </summary>
    private void ClearPath()
    {
        WayPoints.Clear();
        X.SetActive(false);
        MapLR.enabled = false;
        Distance = 0;
    }

    /// <summary>
    /// Plays child i of AudioClips unless it is already playing, so repeats do not restart it.
    /// </summary>
    public void PlayAudioClip(int i)
    {
        if (AudioClips.GetChild(i).GetComponent<AudioSource>().isPlaying == false)
        {
            AudioClips.GetChild(i).GetComponent<AudioSource>().Play();
        }
    }

    /// <summary>
    /// Rolls the next spell length and the pause after it; the first pause, while the -5 marker is
    /// still set, is shorter: 10 to half the territory's maximum.
    /// </summary>
    private void NewWeather()
    {
        WeatherMax = Random.Range(Territory.WeatherDurationMin, Territory.WeatherDurationMax);
        if (WeatherInterval == -5)
        {
            WeatherInterval = -Random.Range(10f, Territory.WeatherIntervalMax / 2f);
        }
        else
        {
            WeatherInterval = -Random.Range(Territory.WeatherIntervalMin, Territory.WeatherIntervalMax);
        }
    }

    /// <summary>
    /// Shows the hunt's start date plus the days passed, in the current language's long date
    /// format, above the territory name.
    /// </summary>
    private void SetDate()
    {
        System.DateTime newdate = Globals.Date;
        newdate = newdate.AddDays(Days - 1);
        DateTxt.text = newdate.ToString("D", new CultureInfo(I2.Loc.LocalizationManager.CurrentLanguageCode)).ToUpper() + "\n" + GlobFunc.Loc("Territory/" + Territory.Name).ToUpper();
    }

    /// <summary>
    /// Shakes only when the screenshake option is on, which is the default.
    /// </summary>
    public void ScreenShake(float f)
    {
        if (PlayerPrefs.GetInt("Options_Screenshake", 1) == 1)
        {
            CamShake = f;
        }
    }

    public void StoreOpen()
    {
        Store.gameObject.SetActive(true);
        SetMode("Store");
        Store.StorePrices();
    }

    /// <summary>
    /// Colours the hotel button by whether 3 gold is available.
    /// </summary>
    public void TownUpdate()
    {
        if (Gold >= 3f)
        {
            HotelBtn.GetChild(0).GetComponent<TextMeshProUGUI>().color = Standard.ins.Colors[5];
            HotelBtn.GetChild(1).GetComponent<TextMeshProUGUI>().color = Standard.ins.Colors[5];
        }
        else
        {
            HotelBtn.GetChild(0).GetComponent<TextMeshProUGUI>().color = Standard.ins.Colors[2];
            HotelBtn.GetChild(1).GetComponent<TextMeshProUGUI>().color = Standard.ins.Colors[2];
        }
    }

    /// <summary>
    /// Closes the store and returns to the town popup when standing at the first town, otherwise to
    /// the map.
    /// </summary>
    public void StoreClose()
    {
        Store.gameObject.SetActive(false);
        if (Vector2.Distance(PlayerOnMap.position, Map.Towns[0].transform.position) < 0.1f)
        {
            PlacePopups[1].gameObject.SetActive(true);
            SetMode("Place");
            TownUpdate();
        }
        else
        {
            SetMode("Map");
        }
    }

    /// <summary>
    /// Advances the world clock directly; Hour, day rollover and lighting follow on the next frame.
    /// </summary>
    public void PassTime(float f)
    {
        WorldTimer += f;
    }

    /// <summary>
    /// Shows one perk card per owned perk and hides the remaining slots.
    /// </summary>
    private void SetPerks()
    {
        for(int i = 0; i < PS.Length; i++)
        {
            if(i < Globals.PerksCount)
            {
                PS[i].SetSlice(Globals.Perks[i]);
                PS[i].Show();
            }
            else
            {
                PS[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// True when the hunter lies within the same view half-extents the cursor is kept inside.
    /// </summary>
    private bool PlayerInView()
    {
        bool b = true;
        if (PlayerOnMap.position.x < MapCamPivot.position.x - CamWidthCap)
        {
            b = false;
        }
        if (PlayerOnMap.position.x > MapCamPivot.position.x + CamWidthCap)
        {
            b = false;
        }
        if (PlayerOnMap.position.y < MapCamPivot.position.y - CamHeightCap)
        {
            b = false;
        }
        if (PlayerOnMap.position.y > MapCamPivot.position.y + CamHeightCap)
        {
            b = false;
        }
        return b;
    }

    /// <summary>
    /// Debug overlay of travel, mode, cursor and timer values, shown when the debug option is on.
    /// </summary>
    void OnGUI()
    {
        if (PlayerPrefs.GetInt("Options_Debug", 0) == 1)
        {
            GUI.Box(new Rect(5, 255, 220, 500), "");
            GUI.Label(new Rect(10, 260, 300, 20), "Distance: " + Distance);
            GUI.Label(new Rect(10, 280, 300, 20), "DistanceLeft: " + DistanceLeft);
            GUI.Label(new Rect(10, 300, 300, 20), "TravelTime: " + TravelTime);
            GUI.Label(new Rect(10, 320, 300, 20), "Mode: " + Mode);
            GUI.Label(new Rect(10, 340, 300, 20), "PI: " + PI_type);
            GUI.Label(new Rect(10, 360, 300, 20), "HowsItGoing: " + Globals.HowsItGoing);
            GUI.Label(new Rect(10, 380, 300, 20), "PlaceToGo: " + PlaceToGo);
            GUI.Label(new Rect(10, 400, 300, 20), "# of WayPoints: " + WayPoints.Count);
            GUI.Label(new Rect(10, 420, 300, 20), "CursorPos: " + CursorPos);
            GUI.Label(new Rect(10, 440, 300, 20), "ClickPos: " + ClickPos);
            GUI.Label(new Rect(10, 460, 300, 20), "CamFollowTimer: " + CamFollowTimer);
            if (PlayerObjHit.collider != null)
            {
                GUI.Label(new Rect(10, 480, 300, 20), "PlayerObjHit.collider: " + PlayerObjHit.collider.name);
            }
            if(PlayerUnit.TerrainHit.collider != null)
            {
                GUI.Label(new Rect(10, 500, 300, 20), "PlayerUnit.TerrainHit: " + PlayerUnit.TerrainHit.collider.name);
            }
            if (CursorHit.collider != null)
            {
                GUI.Label(new Rect(10, 520, 300, 20), "CursorHit.collider: " + CursorHit.collider.name);
            }
            GUI.Label(new Rect(10, 540, 300, 20), "Globals.WorldSpeed: " + Globals.WorldSpeed);
            GUI.Label(new Rect(10, 560, 300, 20), "CursorMoveVec: " + CursorMoveVec);
            GUI.Label(new Rect(10, 580, 300, 20), "NoticeTimer: " + NoticeTimer);
            GUI.Label(new Rect(10, 600, 300, 20), "EventTimer: " + EventTimer);
            GUI.Label(new Rect(10, 620, 300, 20), "WeatherTimer: " + WeatherTimer.ToString("00") + " / " + WeatherInterval.ToString("00"));
            GUI.Label(new Rect(10, 640, 300, 20), "DistanceToBounty: " + DistanceToBounty);
            GUI.Label(new Rect(10, 660, 300, 20), "OccuranceTimer: " + OccuranceTimer);
            GUI.Label(new Rect(10, 680, 300, 20), "PC.Traveling: " + Player.Traveling);
            GUI.Label(new Rect(10, 700, 300, 20), "DayLight: " + DayLight);
            GUI.Label(new Rect(10, 720, 300, 20), "StatDistTraveled: " + StatDistTraveled);
        }
    }
}
