/*
 * Builds and runs an endless track as one shared scene-wide instance. It gathers tagged track,
 * start and transition pieces into pools, works out which pooled pieces may attach to each
 * endpoint, and places pieces at endpoints as the track grows. Progress is measured against
 * artChangeDistances, a list of segment lengths. Update compares it with the distance travelled to
 * step currentArtNum forward, or backward on the next lap once the last segment is passed. Each
 * step runs a phase cycle held in currentPath: MoveToTransition flags a pending change,
 * GenerateFollowingTrackSection arms a timer when the next piece is placed, and Update then calls
 * Transition to swap the style and later returns to Run. Awake reads and writes run state on
 * AiGameManager, and BackgroundChange fades fog, ambient light, backdrops and ambient sound for a
 * style.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// This is a manager class which is very prone to error.
/// Editing here is discouraged tremendously.
/// However, if it is required to fix problems here, make sure you understand
/// all script interactions with TrackSection scripts, EndPointScripts, and the GameManager.
/// </summary>
public class TrackManager : MonoBehaviour {

    #region Singleton Structure
    /// <summary>
    /// Backing field for SharedInstance. The first Awake sets it; any later TrackManager leaves it
    /// as is and destroys its own game object instead.
    /// </summary>
    private static TrackManager _sharedInstance = null;
    /// <summary>
    /// Lock object taken by the SharedInstance getter. Awake writes _sharedInstance without taking
    /// it.
    /// </summary>
    private static readonly object padlock = new object();

    /// <summary>
    /// Returns the registered instance. When no TrackManager has yet run Awake, it logs a warning
    /// and returns null, so callers that run early in startup must handle null.
    /// </summary>
    public static TrackManager SharedInstance
    {
        get
        {
            lock (padlock)
            {
                if (_sharedInstance == null)
                {
                    Debug.LogWarning("No Track Manager found!");
                }
                return _sharedInstance;
            }
        }
    }
    #endregion

    #region Track Art Switch Script

    /// <summary>
    /// Style handed to every piece placed by GenerateFollowingTrackSection. Awake overwrites this
    /// default with TransConvert(currentArtNum), and Transition and MoveToTransition change it
    /// during play.
    /// </summary>
    public TrackStyle currentStyle = TrackStyle.Forest;
    /// <summary>
    /// Phase of the art-change cycle. Only Run lets Update's distance check fire.
    /// MovingToTransition and Transition each advance to the next phase through the timer in
    /// Update, after GenerateFollowingTrackSection arms it. AdvanceTrack also broadcasts this
    /// value.
    /// </summary>
    public CurrentPathStatus currentPath;
    /// <summary>
    /// Static, so it is shared across instances. MoveToTransition sets it to an entry of transNames
    /// chosen by segment and direction. The cases that switch style directly leave it unchanged.
    /// </summary>
    public static string currentTransName = String.Empty;

    /// <summary>
    /// Fog colour captured in BackgroundChange as the start point of the FogColor lerp. colorTime
    /// is the lerp's progress; BackgroundChange resets it to 0 before each new fade.
    /// </summary>
    private Color colorOrig;
    private float colorTime;
    public Color colorField;
    public Color colorForest;
    public Color colorCave;
    public Color colorMountain;
    /// <summary>
    /// Ambient light captured in BackgroundChange as the start point of the AmbientColor lerp.
    /// ambientTime is its progress and is reset to 0 alongside it.
    /// </summary>
    private Color ambientOrig;
    private float ambientTime;
    public Color ambientField;
    public Color ambientForest;
    public Color ambientCave;
    public Color ambientMountain;
    /// <summary>
    /// Target fog densities per style group, passed to FogChange. Density moves 0.001 per second,
    /// so going from fogForest 0.002 to fogMountain 0.005 takes about three seconds.
    /// </summary>
    public float fogField = 0.001f;
    public float fogForest = 0.002f;
    public float fogCave = 0.003f;
    public float fogMountain = 0.005f;
    /// <summary>
    /// Rate multiplier for the colour lerps. At 1 a fog or ambient colour fade finishes after about
    /// one second; at 0.5 it takes about two.
    /// </summary>
    public float backgroundSpeed = 1f;
    /// <summary>
    /// Delay in seconds before the fog and colour fades begin. BackgroundChange copies it into
    /// backgroundWaitCount, Update counts that down, and the fade coroutines wait until it is no
    /// longer positive.
    /// </summary>
    public float backgroundWait;
    private float backgroundWaitCount;

    /// <summary>
    /// Length of each art segment in the same units as Distance.count, indexed by currentArtNum.
    /// Their sum is one lap (fullDist). Awake may replace the array with the one held by
    /// AiGameManager. Update reverses direction when currentArtNum reaches the array length.
    /// </summary>
    public int[] artChangeDistances = new int[16];

    /// <summary>
    /// Pool of regular pieces. PopulateTrackPiecePool fills it by tag and CloneTrackSection grows
    /// it. It is the candidate set for every endpoint query.
    /// </summary>
    public GameObject[] trackPieces;

    /// <summary>
    /// Pool of transition pieces. Every endpoint processed by
    /// DiscoverConnectablePiecesSingleEndpoint receives this whole array as its
    /// ConnectableTransitions.
    /// </summary>
    public GameObject[] transitionPieces;
    /// <summary>
    /// Start pieces, indexed so that index matches the integer value of a TrackStyle, with index 9
    /// reserved for a fresh run. Awake activates the one matching the start case and deactivates
    /// the rest.
    /// </summary>
    public GameObject[] startPieces;
    /// <summary>
    /// The start piece chosen in Awake, read from the single activated entry of startPieces.
    /// </summary>
    public TrackSection startPath;
    /// <summary>
    /// Backdrops that BackgroundChange indexes as 0 field, 1 forest, 2 cave and 3 mountain.
    /// backgroundsCam uses the same indexing.
    /// </summary>
    public GameObject[] backgrounds;
    public GameObject[] backgroundsCam;
    /// <summary>
    /// Transition names that MoveToTransition picks from by segment and direction. It reads indices
    /// 0 through 9.
    /// </summary>
    public string[] transNames;

    private int trackForkCounter;

    /// <summary>
    /// Armed by GenerateFollowingTrackSection. While it is true, Update adds frame time to
    /// pathChangeTime. Once that reaches pathChangeTimeMax, Update advances currentPath one phase
    /// and clears the flag. While it is set, later placements do not re-arm or reset it.
    /// </summary>
    private bool pathChange;
    private float pathChangeTime;
    public float pathChangeTimeMax = 1f;

    /// <summary>
    /// Direction of travel through the art segments. Awake copies both flags from AiGameManager,
    /// and Update flips them together at each lap end. If both are false, Update still adds to
    /// addedDist but leaves currentArtNum alone, and TransConvert falls back to Field.
    /// </summary>
    public bool directionForward = true;
    public bool directionBackward;

    #endregion

    #region Track Generation Settings
    [SerializeField]
    public int currentArtNum;
    /// <summary>
    /// Laps completed. Each lap moves Update's distance threshold up by fullDist.
    /// </summary>
    public int lapIteration;
    [SerializeField]
    public float addedDist;
    /// <summary>
    /// Sum of all artChangeDistances, i.e. one lap. Awake computes it on a fresh run and otherwise
    /// reads it back from AiGameManager.
    /// </summary>
    public float fullDist;
    /// <summary>
    /// Sum of the segment lengths before the starting segment. Update adds it to Distance.count, so
    /// a run that starts mid-way is measured the same way as one that started at segment 0.
    /// </summary>
    public float startFibDist;
    // These settings control pooling behavior and logic pathways to take when decideing to use pooled pieces or generate new ones
    public int maxNewTrackSectionAttempts = 10;
    /// <summary>
    /// Every piece placed by GenerateFollowingTrackSection, in placement order. This class only
    /// ever adds to it.
    /// </summary>
    private List<GameObject> deployedTrackPieces = new List<GameObject>();

    // The tag used by the track pool to populate the track piece pool
    public string trackPiecesTag = "TrackPiece";
    public string transPiecesTag = "TransitionPiece";
    public string startPiecesTag = "StartPiece";

    // Controls track destruction frequency
    public float trackSectionDestroyTimer = 0.5f;     // Runs a destruction routine which removes unusable track
    /// <summary>
    /// When set, Awake skips start-piece, music, flight-time and difficulty setup. Update skips
    /// MoveToTransition but still advances the segment, and BackgroundChange swaps the run ambience
    /// for flight audio.
    /// </summary>
    public bool fly;
    // Set this to your player option to alter where to try and start the track
    public bool start;
    public TrackCurves[] disallowedStartingCurves = {TrackCurves.cliff, TrackCurves.trans};

    // Track Recyling Settings
    public int upStreamPreserveNumber = 2;

    #endregion

    /// <summary>
    /// Exposes the placement list. The setter replaces the list outright, so later placements go
    /// into whichever list was assigned last.
    /// </summary>
    public List<GameObject> DeployedTrackPieces {
        get { return deployedTrackPieces; }
        set { deployedTrackPieces = value; }
    }

    /// <summary>
    /// Sets up the singleton and restores run state from AiGameManager before anything is derived
    /// from it. It then sets the starting style and scene look. When not flying, it also selects
    /// the start piece, flight-time tier, oni mode and difficulty.
    /// </summary>
    void Awake() {
        // A second TrackManager destroys its own object and skips all setup below, so only the
        // first one pulls and publishes state.
        if (_sharedInstance != null && _sharedInstance != this) {
            Destroy(gameObject);
        } else {
            _sharedInstance = this;
            // AiGameManager carries run state across loads. These copies restore direction, lap,
            // segment and accumulated distance, and everything computed below depends on them.
            directionForward = AiGameManager.Instance.forward;
            directionBackward = AiGameManager.Instance.backward;
            lapIteration = AiGameManager.Instance.lap;
            currentArtNum = AiGameManager.Instance.currentArtNum;
            addedDist = AiGameManager.Instance.addedDist;
           
            // A nonzero transferDistFly means the game manager holds segment lengths to reuse.
            // Otherwise the array set in the inspector stays.
            if (AiGameManager.Instance.transferDistFly != 0)
            {
                artChangeDistances = AiGameManager.Instance.artChangeDistances;
            }

            // On a fresh run (begin), derive the lap length and the distance before the starting
            // segment, then publish them. Later loads read the published values back so the
            // thresholds stay consistent.
            if (AiGameManager.Instance.begin)
            {
                foreach (int smth in artChangeDistances)
                {
                    fullDist = fullDist + smth;
                }
                // Walks segments currentArtNum - 1 down to 0. Take lengths 100, 200, 300,
                // currentArtNum 2 and addedDist starting at 0: startFibDist and addedDist each
                // become 300. Update's threshold for segment 2 is then 300 + 300, and count + 300
                // exceeds it once count passes 300, the length of segment 2 itself.
                for (int i = currentArtNum; i > 0; i--)
                {
                    startFibDist = startFibDist + artChangeDistances[i - 1];
                    addedDist = addedDist + artChangeDistances[i - 1];
                }
                AiGameManager.Instance.fullDist = fullDist;
                AiGameManager.Instance.startFibDist = startFibDist;
                AiGameManager.Instance.addedDist = addedDist;
            }
            else
            {
                fullDist = AiGameManager.Instance.fullDist;
                startFibDist = AiGameManager.Instance.startFibDist;
            }

            start = false;
            // The style comes from segment and direction via TransConvert. Its integer form is
            // stored on AiGameManager, and the scene look is applied at once, without the timed
            // transition cycle.
            currentStyle = TransConvert(currentArtNum);
            AiGameManager.Instance.artStyle = (int)currentStyle;
            BackgroundChange(currentStyle);

            if (fly == false)
            {
                // Unlocks the music for the starting segment.
                SongSwitcher(currentArtNum);
                // A run starting past segment 0 is not treated as a fresh begin. That sends the
                // loop below into its style-matched branch.
                if (currentArtNum != 0)
                {
                   AiGameManager.Instance.begin = false;
                }
                // Activates one start piece and deactivates the rest. Normally it is the piece
                // whose index equals the style's integer value, with the target pose at that same
                // index. On a fresh run at segment 0 it is the piece at index 9, with the target
                // pose at index 1.
                for (int i = 0; i < startPieces.Length; i++) {
                    if (!AiGameManager.Instance.begin) {
                        if (i == (int)currentStyle)
                        {
                            startPieces[i].SetActive(true);
                            startPath = startPieces[i].GetComponent<TrackSection>();
                            AiGameManager.Instance.currentTargetPos = AiGameManager.Instance.startTargetPos[i];
                            AiGameManager.Instance.currentTargetRot = AiGameManager.Instance.startTargetRot[i];
                        }
                        else
                        {
                            startPieces[i].SetActive(false);
                        }
                    } else {
                        if (i == 9) {

                            startPieces[i].SetActive(true);
                            startPath = startPieces[i].GetComponent<TrackSection>();
                            AiGameManager.Instance.currentTargetPos = AiGameManager.Instance.startTargetPos[1];
                            AiGameManager.Instance.currentTargetRot = AiGameManager.Instance.startTargetRot[1];
                        } else {
                            startPieces[i].SetActive(false);
                        }
                    }
                }
                // Flight-time tiers: segments 0 to 4 use flightTime1, 5 to 8 use flightTime2, and
                // 9 and above use flightTime3. Update raises the tier as segments advance on the
                // first lap.
                if (currentArtNum <= 4) 
                {
                    AiGameManager.Instance.maxFlightTime = AiGameManager.Instance.flightTime1;
                }
                else if (currentArtNum <= 8)
                {
                    AiGameManager.Instance.maxFlightTime = AiGameManager.Instance.flightTime2;
                }
                else
                {
                    AiGameManager.Instance.maxFlightTime = AiGameManager.Instance.flightTime3;
                }

                // && binds tighter than ||, so this means currentArtNum >= 12, or currentArtNum >=
                // 11 while moving backward.
                if (currentArtNum >= 12 || currentArtNum >= 11 && directionBackward)
                {
                    VehicleController.Instance.OniSwitch(true);
                } 
                // Hard difficulty applies from segment 8 onward, or on any lap after the first.
                if (currentArtNum >= 8 || lapIteration > 0 ) {
                    HazardManager.SharedInstance.ChangeDifficulty(Difficulty.Hard);
                }
            }
            // Cleared on every path so that later loads take the read-back branch above.
            AiGameManager.Instance.begin = false;
        }
    }

    /// <summary>
    /// Each frame it runs the fade-delay countdown, the phase timer, and the segment-end distance
    /// test that advances the segment, lap and direction.
    /// </summary>
    void Update() {
        // Holds the fade coroutines back. It runs down to zero or slightly below and is reloaded
        // by BackgroundChange.
        if (backgroundWaitCount > 0) backgroundWaitCount -= Time.deltaTime;
        // Timer armed by GenerateFollowingTrackSection. When it expires, MovingToTransition moves
        // to Transition via Transition(), or Transition moves to Run after AiGameManager.Clean.
        // The flag clears either way, so each phase waits for the next placed piece to re-arm it.
        if (pathChange) {
            pathChangeTime += Time.deltaTime;
            if (pathChangeTime >= pathChangeTimeMax) {
                if (currentPath == CurrentPathStatus.MovingToTransition) {
                    Transition(currentArtNum);
                } else if (currentPath == CurrentPathStatus.Transition) {
                    AiGameManager.Instance.Clean(10f, false);
                    currentPath = CurrentPathStatus.Run;
                }

                pathChange = false;
            }
        }
            // Segment-end test with threshold fullDist * lapIteration +
            // artChangeDistances[currentArtNum] + addedDist. With lengths 100 and 150, lap 0 and
            // addedDist 0, it fires past 100; addedDist becomes 100, and the next segment fires
            // past 250. It runs only in Run, so it waits for a transition to finish unless
            // MoveToTransition left currentPath at Run.
            if (currentPath == CurrentPathStatus.Run && artChangeDistances.Length > 0 && 
                Distance.Instance.count + startFibDist
                > (fullDist * lapIteration + (artChangeDistances[currentArtNum] + addedDist))) {

                // MoveToTransition receives the segment being left, before the index changes
                // below. Transition and GenerateFollowingTrackSection later read the new index.
                if (!fly) MoveToTransition(currentArtNum);
                // Accumulated before the index moves, so the next threshold is the passed length
                // plus the new segment's own length.
                addedDist += artChangeDistances[currentArtNum];
                if (directionForward)
                {
                    currentArtNum++;
                    // First lap only: unlock the new segment's song and raise the flight-time
                    // tier. flightTime1 moves to flightTime2 once the segment is at least 4,
                    // flightTime2 moves to flightTime3 at 8 or more, and flightTime3 is left as
                    // is.
                    if (lapIteration == 0)
                    {
                        SongSwitcher(currentArtNum);
                        if (AiGameManager.Instance.maxFlightTime != AiGameManager.Instance.flightTime3)
                        {
                            if (AiGameManager.Instance.maxFlightTime == AiGameManager.Instance.flightTime2)
                            {
                                if (currentArtNum >= 8)
                                {
                                    AiGameManager.Instance.maxFlightTime = AiGameManager.Instance.flightTime3;
                                }
                            }
                            else if (currentArtNum >= 4)
                            {
                                AiGameManager.Instance.maxFlightTime = AiGameManager.Instance.flightTime2;
                            }
                        }
                    }
                    else if (currentArtNum == 1)
                    {
                        AiGameManager.Instance.FinalTreasureSwitch();
                    }
                    // The Checkpoint preference keeps the furthest segment reached.
                    // PlayerPrefs.GetInt returns 0 when the key is absent, so the first step to
                    // segment 1 stores it.
                    if (currentArtNum > PlayerPrefs.GetInt("Checkpoint"))
                    {
                        PlayerPrefs.SetInt("Checkpoint", currentArtNum);
                    }
                    // Passing the last segment flips to backward, starts a new lap, resets
                    // addedDist and steps back to the last valid index. With length N,
                    // currentArtNum reaches N and returns to N - 1, so the last segment is run
                    // again in reverse with threshold fullDist * lap + its length.
                    if (currentArtNum == artChangeDistances.Length)
                    {
                        AiGameManager.Instance.FinalTreasureSwitch();
                        directionBackward = true;
                        directionForward = false;
                        lapIteration++;
                        addedDist = 0;
                        currentArtNum--;
                    }
                }
                else if (directionBackward)
                {
                    // Stepping below 0 while moving backward flips to forward, starts a new lap,
                    // resets addedDist and brings the index back to 0.
                    currentArtNum--;
                    if (currentArtNum < 0)
                    {
                        directionForward = true;
                        directionBackward = false;
                        lapIteration++;
                        addedDist = 0;
                        currentArtNum++;
                    }
                }
                // The in-game checkpoint UI fires only for segments 0 through 10.
                if (currentArtNum <= 10)
                {
                    UI_IngameManager.Instance.Checkpoint();
                }

            }
    }


    /// <summary>
    /// Sets start two seconds after the coroutine is started. Awake clears the flag.
    /// </summary>
    IEnumerator StartOff() {
		yield return new WaitForSeconds(2);
		start = true;
	}

    /// <summary>
    /// For the segment being left, picks a transition name from transNames by segment and
    /// direction, and sets currentPath to MovingToTransition. It does so only when currentStyle
    /// differs from the style the case checks against. Cases 3 and 8 instead set currentStyle at
    /// once and leave currentPath as it was, so no timed transition runs. Numbers outside 0 to 14
    /// do nothing.
    /// </summary>
    public void MoveToTransition(int trackArt) {
        switch (trackArt) {
            case 0: //        GLOBAL ART: forestClear          ------>         GLOBAL ART: field
                if (directionForward)
                {
                    if (currentStyle != TrackStyle.ForestClear)
                    {
                        currentTransName = transNames[0];
                        currentPath = CurrentPathStatus.MovingToTransition;
                    }
                }
                else if (directionBackward)
                {
                    if (currentStyle != TrackStyle.Field)
                    {
                        currentTransName = transNames[1];
                        currentPath = CurrentPathStatus.MovingToTransition;
                    }
                }
                break;
            case 1: //        GLOBAL ART: field          ------>         GLOBAL ART: fieldGrown
                if (directionForward)
                {
                    if (currentStyle != TrackStyle.FieldGrown)
                    {
                        currentTransName = transNames[1];
                        currentPath = CurrentPathStatus.MovingToTransition;
                    }
                }
                else if (directionBackward)
                {
                    if (currentStyle != TrackStyle.ForestClear)
                    {
                        currentTransName = transNames[0];
                        currentPath = CurrentPathStatus.MovingToTransition;
                    }
                }
                break;
            case 2: //        GLOBAL ART: fieldGrown          ------>         GLOBAL ART: forestClear
                if (directionForward)
                {
                    if (currentStyle != TrackStyle.ForestClear)
                    {
                        currentTransName = transNames[0];
                        currentPath = CurrentPathStatus.MovingToTransition;
                    }
                }
                else if (directionBackward)
                {
                    if (currentStyle != TrackStyle.FieldGrown)
                    {
                        currentTransName = transNames[1];
                        currentPath = CurrentPathStatus.MovingToTransition;
                    }
                }
                break;
            // This case changes the style directly, with no transition name and no phase change.
            // Update may therefore fire the next segment's test without waiting for a timer, and
            // no BackgroundChange call happens here.
            case 3: //        GLOBAL ART: forestClear          ------>         GLOBAL ART: forest
                if (directionForward)
                {
                    if (currentStyle != TrackStyle.Forest)
                    {
                        currentStyle = TrackStyle.Forest;
                    }
                }
                else if (directionBackward)
                {
                    if (currentStyle != TrackStyle.ForestClear)
                    {
                        currentStyle = TrackStyle.ForestClear;
                    }
                }
                break;

            case 4: //        GLOBAL ART: forest          ------>         GLOBAL ART: cave
                if (directionForward)
                {
                    if (currentStyle != TrackStyle.Cave)
                    {
                        currentTransName = transNames[2];
                        currentPath = CurrentPathStatus.MovingToTransition;
                    }
                }
                else if (directionBackward)
                {
                    if (currentStyle != TrackStyle.Forest)
                    {
                        currentTransName = transNames[3];
                        currentPath = CurrentPathStatus.MovingToTransition;
                    }
                }
                break;
            case 5: //        GLOBAL ART: cave          ------>         GLOBAL ART: LWall
                if (directionForward)
                {
                    if (currentStyle != TrackStyle.CaveLWall)
                    {
                        currentTransName = transNames[4];
                        currentPath = CurrentPathStatus.MovingToTransition;
                    }
                }
                else if (directionBackward)
                {
                    if (currentStyle != TrackStyle.Cave)
                    {
                        currentTransName = transNames[5];
                        currentPath = CurrentPathStatus.MovingToTransition;
                    }
                }
                break;
            case 6: //        GLOBAL ART: LWall          ------>         GLOBAL ART: cave
                if (directionForward)
                {
                    if (currentStyle != TrackStyle.Cave)
                    {
                        currentTransName = transNames[5];
                        currentPath = CurrentPathStatus.MovingToTransition;
                    }
                }
                else if (directionBackward)
                {
                    if (currentStyle != TrackStyle.CaveLWall)
                    {
                        currentTransName = transNames[4];
                        currentPath = CurrentPathStatus.MovingToTransition;
                    }
                }
                break;
            case 7: //        GLOBAL ART: cave          ------>         GLOBAL ART: forestClear
                if (directionForward)
                {
                    if (currentStyle != TrackStyle.ForestClear)
                    {
                        currentTransName = transNames[3];
                        currentPath = CurrentPathStatus.MovingToTransition;
                        // Leaving segment 7 forward also raises hazard difficulty to Hard,
                        // matching the segment-8 rule that Awake applies on load.
                        HazardManager.SharedInstance.ChangeDifficulty(Difficulty.Hard);
                    }
                }
                else if (directionBackward)
                {
                    if (currentStyle != TrackStyle.Cave)
                    {
                        currentTransName = transNames[2];
                        currentPath = CurrentPathStatus.MovingToTransition;
                    }
                }
                break;
            // Like case 3, this assigns the style directly and keeps currentPath unchanged.
            case 8: //        GLOBAL ART: forestClear          ------>         GLOBAL ART: forest
                if (directionForward)
                {
                    if (currentStyle != TrackStyle.Forest)
                    {
                        currentStyle = TrackStyle.Forest;
                    }
                }
                else if (directionBackward)
                {
                    if (currentStyle != TrackStyle.ForestClear)
                    {
                        currentStyle = TrackStyle.ForestClear;
                    }
                }
                break;
            case 9: //        GLOBAL ART: forest          ------>         GLOBAL ART: cave
                if (directionForward)
                {
                    if (currentStyle != TrackStyle.Cave)
                    {
                        currentTransName = transNames[2];
                        currentPath = CurrentPathStatus.MovingToTransition;
                    }
                }
                else if (directionBackward)
                {
                    if (currentStyle != TrackStyle.Forest)
                    {
                        currentTransName = transNames[3];
                        currentPath = CurrentPathStatus.MovingToTransition;
                    }
                }
                break;
            case 10: //        GLOBAL ART: cave          ------>         GLOBAL ART: mountain
                if (directionForward)
                {
                    if (currentStyle != TrackStyle.Mountain)
                    {
                        currentTransName = transNames[8];
                        currentPath = CurrentPathStatus.MovingToTransition;
                    }
                }
                else if (directionBackward)
                {
                    if (currentStyle != TrackStyle.Cave)
                    {
                        currentTransName = transNames[9];
                        currentPath = CurrentPathStatus.MovingToTransition;
                    }
                }
                break;
            case 11: //        GLOBAL ART: mountain          ------>         GLOBAL ART: cave
                if (directionForward)
                {
                    if (currentStyle != TrackStyle.Cave)
                    {
                        currentTransName = transNames[9];
                        currentPath = CurrentPathStatus.MovingToTransition;
                    }
                }
                else if (directionBackward)
                {
                    if (currentStyle != TrackStyle.Mountain)
                    {
                        currentTransName = transNames[8];
                        currentPath = CurrentPathStatus.MovingToTransition;
                    }
                }
                break;
            case 12: //        GLOBAL ART: cave          ------>         GLOBAL ART: rWall
                if (directionForward)
                {
                    if (currentStyle != TrackStyle.CaveRWall)
                    {
                        currentTransName = transNames[4];
                        currentPath = CurrentPathStatus.MovingToTransition;
                    }
                }
                else if (directionBackward)
                {
                    if (currentStyle != TrackStyle.Cave)
                    {
                        currentTransName = transNames[6];
                        currentPath = CurrentPathStatus.MovingToTransition;
                    }
                }
                break;
            case 13: //        GLOBAL ART: rWall          ------>         GLOBAL ART: caveOpen
                if (directionForward)
                {
                    if (currentStyle != TrackStyle.CaveOpen)
                    {
                        currentTransName = transNames[6];
                        currentPath = CurrentPathStatus.MovingToTransition;
                    }
                }
                else if (directionBackward)
                {
                    if (currentStyle != TrackStyle.CaveRWall)
                    {
                        currentTransName = transNames[7];
                        currentPath = CurrentPathStatus.MovingToTransition;
                    }
                }
                break;
            case 14: //        GLOBAL ART: caveOpen          ------>         GLOBAL ART: cave
                if (directionForward)
                {
                    if (currentStyle != TrackStyle.Cave)
                    {
                        currentTransName = transNames[7];
                        currentPath = CurrentPathStatus.MovingToTransition;
                    }
                }
                else if (directionBackward)
                {
                    if (currentStyle != TrackStyle.CaveOpen)
                    {
                        currentTransName = transNames[4];
                        currentPath = CurrentPathStatus.MovingToTransition;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Order matters here. Pools are gathered by tag and endpoint lists are built while pieces are
    /// still active, because FindGameObjectsWithTag skips inactive objects. Non-static pieces are
    /// deactivated only after that, and then trackStarted is reported to AiGameManager.
    /// </summary>
    void Start() {
        TestInitScript();
        InitializeTrackPieces();
        AiGameManager.Instance.trackStarted = true;
    }

    #region Initialization Related Functions
    /// <summary>
    /// Replaces both pool arrays with the currently active objects carrying the configured tags.
    /// Returns whether any regular piece was found; an empty transition pool does not affect the
    /// result.
    /// </summary>
    public bool PopulateTrackPiecePool() {
        trackPieces = GameObject.FindGameObjectsWithTag(trackPiecesTag);
        transitionPieces = GameObject.FindGameObjectsWithTag(transPiecesTag);
        return (trackPieces.Length > 0);
    }

    /// <summary>
    /// For every endpoint under the regular, start and transition pieces, stores the result of
    /// DiscoverConnectablePiecesSingleEndpoint. GetComponentsInChildren without includeInactive
    /// ignores inactive objects, so start pieces that Awake deactivated are skipped. Returns false
    /// without touching any endpoint when the regular pool is empty.
    /// </summary>
    public bool DiscoverAllConnectablePieces() {
        if (trackPieces.Length > 0) {
            foreach (GameObject sectionToModify in trackPieces) {
                foreach (endPointScript endpoint in sectionToModify.GetComponentsInChildren<endPointScript>()) {
                    endpoint.ConnectableTrackPieces = DiscoverConnectablePiecesSingleEndpoint(endpoint);
                }
            }
            foreach (GameObject sectionToModify in startPieces) {
                foreach (endPointScript endpoint1 in sectionToModify.GetComponentsInChildren<endPointScript>()) {
                    endpoint1.ConnectableTrackPieces = DiscoverConnectablePiecesSingleEndpoint(endpoint1);
                }
            }
            foreach (GameObject sectionToModify in transitionPieces) {
                foreach (endPointScript endpoint in sectionToModify.GetComponentsInChildren<endPointScript>()) {
                    endpoint.ConnectableTrackPieces = DiscoverConnectablePiecesSingleEndpoint(endpoint);
                }
            }
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Candidates come from the regular pool only. A piece qualifies if its startingPaths equals
    /// the endpoint's pathTypeConnectable, its curveType is in trackCurvesConnectable, and it is
    /// not static. The endpoint also receives the whole transition pool. The array is written onto
    /// the endpoint and returned. With no match it logs and returns null, and callers that assign
    /// the result store that null.
    /// </summary>
    public GameObject[] DiscoverConnectablePiecesSingleEndpoint(endPointScript endpoint) {
        var allowableCurves = new List<TrackCurves>(endpoint.trackCurvesConnectable);

        // The query is deferred LINQ, so the filter runs again on each ToArray call. The returned
        // array comes from a second pass over trackPieces.
        var query = from potentialPiece in trackPieces
                    where potentialPiece.GetComponent<TrackSection>().startingPaths == endpoint.pathTypeConnectable &&
                     allowableCurves.Contains(potentialPiece.GetComponent<TrackSection>().curveType) &&
                     !potentialPiece.GetComponent<TrackSection>().staticSection
                    select potentialPiece;
        endpoint.ConnectableTrackPieces = query.ToArray<GameObject>();

        endpoint.ConnectableTransitions = transitionPieces;

        if (endpoint.ConnectableTrackPieces.Length == 0) {
            Debug.LogWarning("Unable to find a connectable piece for: " + endpoint);
            return null;
        }
        return query.ToArray<GameObject>();
    }

    /// <summary>
    /// Same filter as DiscoverConnectablePiecesSingleEndpoint, plus endingPaths equal to
    /// PathTypes.None, so only pieces with no onward path qualify. It does not set
    /// ConnectableTransitions. With no match it logs and returns null.
    /// </summary>
    public GameObject[] ForceConnectablePiecesSingleEndpoint(endPointScript endpoint) {
        var allowableCurves = new List<TrackCurves>(endpoint.trackCurvesConnectable);

        var query = from potentialPiece in trackPieces
                    where potentialPiece.GetComponent<TrackSection>().startingPaths == endpoint.pathTypeConnectable &&
                    potentialPiece.GetComponent<TrackSection>().endingPaths == PathTypes.None &&
                     allowableCurves.Contains(potentialPiece.GetComponent<TrackSection>().curveType) &&
                     !potentialPiece.GetComponent<TrackSection>().staticSection
                    select potentialPiece;
        endpoint.ConnectableTrackPieces = query.ToArray<GameObject>();

        if (endpoint.ConnectableTrackPieces.Length == 0) {
            Debug.LogWarning("Unable to find a connectable piece for: " + endpoint);
            return null;
        }
        return query.ToArray<GameObject>();
    }

    /// <summary>
    /// Instantiates a copy at the origin and runs InitSection on it. The copy is appended to the
    /// transition or regular pool and given MakeCloneReady and the source's parent. It then
    /// announces its start path and curve, and its own endpoints request candidates. Because it
    /// joins the pool before the announcement, any endpoint query run afterward can return it. It
    /// stays at the origin until GenerateFollowingTrackSection moves it.
    /// </summary>
    public GameObject CloneTrackSection(GameObject oldSection,bool transPiece= false ) {
        //Create a game object copy of the track section
        GameObject newGameObj = Instantiate(oldSection, Vector3.zero, Quaternion.identity) as GameObject;
        TrackSection newSection = newGameObj.GetComponent<TrackSection>();
        newSection.InitSection();

        //Place this track in the track manager's pool
        if (transPiece) {
            // Pool arrays have a fixed size, so each clone copies the whole array into a list and
            // back, which costs time in proportion to the pool size.
            var tList = new List<GameObject>(transitionPieces);
            tList.Add(newGameObj);
            transitionPieces = tList.ToArray();
        } else {
            var tList = new List<GameObject>(trackPieces);
            tList.Add(newGameObj);
            trackPieces = tList.ToArray();
        }

        //Initialize and update this new track so its ready for use
        newSection.MakeCloneReady();
        newGameObj.transform.parent = oldSection.transform.parent;

        // The new section's start path and curve are what DiscoverConnectablePiecesSingleEndpoint
        // filters on, which is why those two values are broadcast.
        NotifyEndpointsOfNewSection(newSection.startingPaths, newSection.curveType);

        foreach (endPointScript endpoint in newSection.endPoints) {
            endpoint.RequestConnectables();
        }
        return newGameObj;
    }

    /// <summary>
    /// Broadcasts through Messenger under the NewTrackSectionAvailable message key. How anyone
    /// reacts depends on the subscribers.
    /// </summary>
    public void NotifyEndpointsOfNewSection(PathTypes newType, TrackCurves newCurve) {
        Messenger<PathTypes, TrackCurves>.
            Invoke(appMessages.GetMessageFor(appMessages.Messages.NewTrackSectionAvailable), newType, newCurve);
    }

    /// <summary>
    /// Hides non-static pieces so they wait in the pool until GenerateFollowingTrackSection
    /// activates them. Static pieces stay active and are marked as placed. Start pieces are not
    /// visited here.
    /// </summary>
    void InitializeTrackPieces() {
        foreach (GameObject section in trackPieces) {
            TrackSection sectionInst = section.GetComponent<TrackSection>();
            if (!sectionInst.staticSection) {
                section.SetActive(false);
            } else {
                sectionInst.IsPlaced = true;
            }
        }

        foreach (GameObject section in transitionPieces) {
            TrackSection sectionInst = section.GetComponent<TrackSection>();

            if (!sectionInst.staticSection) {
                section.SetActive(false);
            } else {
                sectionInst.IsPlaced = true;
            }
        }
    }
    #endregion

    #region Track Generation Algorithm

    /// <summary>
    /// Places a pool piece at the endpoint's position and rotation with the current style,
    /// activates it, marks it placed, requests hazards and records it. Before that, it may arm the
    /// phase timer. In MovingToTransition it arms only when currentStyle differs from
    /// TransConvert(currentArtNum), the style Transition would set. In Transition it always arms
    /// and calls CoinSwitch. It never re-arms while a timer is already running.
    /// </summary>
    public void GenerateFollowingTrackSection(Transform endpoint, GameObject newSection)
    {
        TrackSection thisSection = newSection.GetComponent<TrackSection>();
        // The piece gets the style current at placement time. A later Transition changes only what
        // pieces placed afterward receive from here.
        thisSection.PieceStyle(currentStyle);

        if (!pathChange)
        {
            // Every case below compares currentStyle with the style TransConvert gives for the
            // same segment and direction. For example, segment 4 forward arms unless the style is
            // already Forest.
            if (currentPath == CurrentPathStatus.MovingToTransition)
            {
                switch (currentArtNum)
                {
                    case 0: //        GLOBAL ART: forestClear          ------>         GLOBAL ART: field
                        if (directionForward)
                        {
                            if (currentStyle != TrackStyle.Field)
                            {
                                pathChangeTime = 0f;
                                pathChange = true;
                            }
                            
                        }
                        else if (directionBackward)
                        {
                            if (currentStyle != TrackStyle.ForestClear)
                            {
                                pathChangeTime = 0f;
                                pathChange = true;
                            }
                            
                        }
                        break;
                    case 1: //        GLOBAL ART: field          ------>         GLOBAL ART: fieldGrown
                        if (directionForward)
                        {
                            if (currentStyle != TrackStyle.ForestClear)
                            {
                                pathChangeTime = 0f;
                                pathChange = true;
                            }
                            
                        }
                        else if (directionBackward)
                        {
                            if (currentStyle != TrackStyle.FieldGrown)
                            {
                                pathChangeTime = 0f;
                                pathChange = true;
                            }
                            
                        }
                        break;
                    case 2: //        GLOBAL ART: fieldGrown          ------>         GLOBAL ART: forestClear
                        if (directionForward)
                        {
                            if (currentStyle != TrackStyle.FieldGrown)
                            {
                                pathChangeTime = 0f;
                                pathChange = true;
                            }
                            
                        }
                        else if (directionBackward)
                        {
                            if (currentStyle != TrackStyle.ForestClear)
                            {
                                pathChangeTime = 0f;
                                pathChange = true;
                            }
                            
                        }
                        break;
                    case 3: //        GLOBAL ART: forestClear          ------>         GLOBAL ART: forest
                        if (directionForward)
                        {
                            if (currentStyle != TrackStyle.ForestClear)
                            {
                                pathChangeTime = 0f;
                                pathChange = true;
                            }
                            
                        }
                        else if (directionBackward)
                        {
                            if (currentStyle != TrackStyle.Forest)
                            {
                                pathChangeTime = 0f;
                                pathChange = true;
                            }
                            
                        }
                        break;
                    case 4: //        GLOBAL ART: forest          ------>         GLOBAL ART: cave
                        if (directionForward)
                        {
                            if (currentStyle != TrackStyle.Forest)
                            {
                                pathChangeTime = 0f;
                                pathChange = true;
                            }
                            
                        }
                        else if (directionBackward)
                        {
                            if (currentStyle != TrackStyle.Cave)
                            {
                                pathChangeTime = 0f;
                                pathChange = true;
                            }
                           
                        }
                        break;
                    case 5: //        GLOBAL ART: cave          ------>         GLOBAL ART: LWall
                        if (directionForward)
                        {
                            if (currentStyle != TrackStyle.Cave)
                            {
                                pathChangeTime = 0f;
                                pathChange = true;
                            }
                            
                        }
                        else if (directionBackward)
                        {
                            if (currentStyle != TrackStyle.CaveLWall)
                            {
                                pathChangeTime = 0f;
                                pathChange = true;
                            }
                            
                        }
                        break;
                    case 6: //        GLOBAL ART: LWall          ------>         GLOBAL ART: cave
                        if (directionForward)
                        {
                            if (currentStyle != TrackStyle.CaveLWall)
                            {
                                pathChangeTime = 0f;
                                pathChange = true;
                            }
                          
                        }
                        else if (directionBackward)
                        {
                            if (currentStyle != TrackStyle.Cave)
                            {
                                pathChangeTime = 0f;
                                pathChange = true;
                            }
                            
                        }
                        break;
                    case 7: //        GLOBAL ART: cave          ------>         GLOBAL ART: forestClear
                        if (directionForward)
                        {
                            if (currentStyle != TrackStyle.Cave)
                            {
                                pathChangeTime = 0f;
                                pathChange = true;
                            }
                            
                        }
                        else if (directionBackward)
                        {
                            if (currentStyle != TrackStyle.ForestClear)
                            {
                                pathChangeTime = 0f;
                                pathChange = true;
                            }
                            
                        }
                        break;
                    case 8: //        GLOBAL ART: forestClear          ------>         GLOBAL ART: forest
                        if (directionForward)
                        {
                            if (currentStyle != TrackStyle.ForestClear)
                            {
                                pathChangeTime = 0f;
                                pathChange = true;
                            }
                            
                        }
                        else if (directionBackward)
                        {
                            if (currentStyle != TrackStyle.Forest)
                            {
                                pathChangeTime = 0f;
                                pathChange = true;
                            }
                           
                        }
                        break;
                    case 9: //        GLOBAL ART: forest          ------>         GLOBAL ART: cave
                        if (directionForward)
                        {
                            if (currentStyle != TrackStyle.Forest)
                            {
                                pathChangeTime = 0f;
                                pathChange = true;
                            }
                            
                        }
                        else if (directionBackward)
                        {
                            if (currentStyle != TrackStyle.Cave)
                            {
                                pathChangeTime = 0f;
                                pathChange = true;
                            }
                           
                        }
                        break;
                    case 10: //        GLOBAL ART: cave          ------>         GLOBAL ART: mountain
                        if (directionForward)
                        {
                            if (currentStyle != TrackStyle.Cave)
                            {
                                pathChangeTime = 0f;
                                pathChange = true;
                            }
                            
                        }
                        else if (directionBackward)
                        {
                            if (currentStyle != TrackStyle.Mountain)
                            {
                                pathChangeTime = 0f;
                                pathChange = true;
                            }
                            
                        }
                        break;
                    case 11: //        GLOBAL ART: mountain          ------>         GLOBAL ART: cave
                        if (directionForward)
                        {
                            if (currentStyle != TrackStyle.Mountain)
                            {
                                pathChangeTime = 0f;
                                pathChange = true;
                            }
                            
                        }
                        else if (directionBackward)
                        {
                            if (currentStyle != TrackStyle.Cave)
                            {
                                pathChangeTime = 0f;
                                pathChange = true;
                            }
                           
                        }
                        break;
                    case 12: //        GLOBAL ART: cave          ------>         GLOBAL ART: rWall
                        if (directionForward)
                        {
                            if (currentStyle != TrackStyle.Cave)
                            {
                                pathChangeTime = 0f;
                                pathChange = true;
                            }
                            
                        }
                        else if (directionBackward)
                        {
                            if (currentStyle != TrackStyle.CaveRWall)
                            {
                                pathChangeTime = 0f;
                                pathChange = true;
                            }
                            
                        }
                        break;
                    case 13: //        GLOBAL ART: rWall          ------>         GLOBAL ART: caveOpen
                        if (directionForward)
                        {
                            if (currentStyle != TrackStyle.CaveRWall)
                            {
                                pathChangeTime = 0f;
                                pathChange = true;
                            }
                            
                        }
                        else if (directionBackward)
                        {
                            if (currentStyle != TrackStyle.CaveOpen)
                            {
                                pathChangeTime = 0f;
                                pathChange = true;
                            }
                           
                        }
                        break;
                    case 14: //        GLOBAL ART: caveOpen          ------>         GLOBAL ART: cave
                        if (directionForward)
                        {
                            if (currentStyle != TrackStyle.CaveOpen)
                            {
                                pathChangeTime = 0f;
                                pathChange = true;
                            }
                            
                        }
                        else if (directionBackward)
                        {
                            if (currentStyle != TrackStyle.Cave)
                            {
                                pathChangeTime = 0f;
                                pathChange = true;
                            }
                           
                        }
                        break;
                }

            }
            else if (currentPath == CurrentPathStatus.Transition)
            {
                pathChangeTime = 0f;
                pathChange = true;
                AiGameManager.Instance.CoinSwitch();
            }
        }
        // The piece's own origin is placed exactly on the endpoint, taking its rotation too.
        newSection.transform.position = endpoint.position;
        newSection.transform.rotation = endpoint.rotation;

        newSection.SetActive(true);
        thisSection.IsPlaced = true;
        thisSection.RequestHazardSpawn();
        // Added through the property, so it lands in whichever list the setter last assigned.
        DeployedTrackPieces.Add(newSection);
    }
    #endregion

    /// <summary>
    /// Sets currentStyle to the style TransConvert(artNum) gives for the present direction,
    /// assigning only when it differs. It then moves currentPath to Transition. Update calls it
    /// with the already advanced segment index. It changes only the field and does not call
    /// BackgroundChange.
    /// </summary>
    public void Transition(int artNum)
    {
        switch (artNum)
        {
            case 0: // forestClear -> field
                if (directionForward)
                {
                    if (currentStyle != TrackStyle.Field)
                    {
                        currentStyle = TrackStyle.Field; // показываем field
                    }
                }
                else if (directionBackward)
                {
                    if (currentStyle != TrackStyle.ForestClear)
                    {
                        currentStyle = TrackStyle.ForestClear; // показываем forestClear
                    }
                }
                break;
            case 1: // field -> fieldGrown
                if (directionForward)
                {
                    if (currentStyle != TrackStyle.ForestClear)
                    {
                        currentStyle = TrackStyle.ForestClear; // показываем forestClear
                    }
                }
                else if (directionBackward)
                {
                    if (currentStyle != TrackStyle.FieldGrown)
                    {
                        currentStyle = TrackStyle.FieldGrown; // показываем fieldGrown
                    }
                }
                break;
            case 2: // fieldGrown -> forestClear
                if (directionForward)
                {
                    if (currentStyle != TrackStyle.FieldGrown)
                    {
                        currentStyle = TrackStyle.FieldGrown; // показываем fieldGrown
                    }
                }
                else if (directionBackward)
                {
                    if (currentStyle != TrackStyle.ForestClear)
                    {
                        currentStyle = TrackStyle.ForestClear; // показываем forestClear
                    }
                }
                break;
            case 3: // forestClear -> forest
                if (directionForward)
                {
                    if (currentStyle != TrackStyle.ForestClear)
                    {
                        currentStyle = TrackStyle.ForestClear;
                    }
                }
                else if (directionBackward)
                {
                    if (currentStyle != TrackStyle.Forest)
                    {
                        currentStyle = TrackStyle.Forest;
                    }
                }
                break;
            case 4: // forest -> cave
                if (directionForward)
                {
                    if (currentStyle != TrackStyle.Forest)
                    {
                        currentStyle = TrackStyle.Forest;
                    }
                }
                else if (directionBackward)
                {
                    if (currentStyle != TrackStyle.Cave)
                    {
                        currentStyle = TrackStyle.Cave;
                    }
                }
                break;
            case 5: // cave -> LWall
                if (directionForward)
                {
                    if (currentStyle != TrackStyle.Cave)
                    {
                        currentStyle = TrackStyle.Cave;
                    }
                }
                else if (directionBackward)
                {
                    if (currentStyle != TrackStyle.CaveLWall)
                    {
                        currentStyle = TrackStyle.CaveLWall;
                    }
                }
                break;
            case 6: // LWall -> cave
                if (directionForward)
                {
                    if (currentStyle != TrackStyle.CaveLWall)
                    {
                        currentStyle = TrackStyle.CaveLWall;
                    }
                }
                else if (directionBackward)
                {
                    if (currentStyle != TrackStyle.Cave)
                    {
                        currentStyle = TrackStyle.Cave;
                    }
                }
                break;
            case 7: // cave -> forestClear
                if (directionForward)
                {
                    if (currentStyle != TrackStyle.Cave)
                    {
                        currentStyle = TrackStyle.Cave;
                    }
                }
                else if (directionBackward)
                {
                    if (currentStyle != TrackStyle.ForestClear)
                    {
                        currentStyle = TrackStyle.ForestClear;
                    }
                }
                break;
            case 8: // forestClear -> forest
                if (directionForward)
                {
                    if (currentStyle != TrackStyle.ForestClear)
                    {
                        currentStyle = TrackStyle.ForestClear;
                    }
                }
                else if (directionBackward)
                {
                    if (currentStyle != TrackStyle.Forest)
                    {
                        currentStyle = TrackStyle.Forest;
                    }
                }
                break;
            case 9: // forest -> cave
                if (directionForward)
                {
                    if (currentStyle != TrackStyle.Forest)
                    {
                        currentStyle = TrackStyle.Forest;
                    }
                }
                else if (directionBackward)
                {
                    if (currentStyle != TrackStyle.Cave)
                    {
                        currentStyle = TrackStyle.Cave;
                    }
                }
                break;
            case 10: // cave -> mountain
                if (directionForward)
                {
                    if (currentStyle != TrackStyle.Cave)
                    {
                        currentStyle = TrackStyle.Cave;
                    }
                }
                else if (directionBackward)
                {
                    if (currentStyle != TrackStyle.Mountain)
                    {
                        currentStyle = TrackStyle.Mountain;
                    }
                }
                break;
            case 11: // mountain -> cave
                if (directionForward)
                {
                    if (currentStyle != TrackStyle.Mountain)
                    {
                        currentStyle = TrackStyle.Mountain;
                    }
                }
                else if (directionBackward)
                {
                    if (currentStyle != TrackStyle.Cave)
                    {
                        currentStyle = TrackStyle.Cave;
                    }
                }
                break;
            case 12: // cave -> rWall
                if (directionForward)
                {
                    if (currentStyle != TrackStyle.Cave)
                    {
                        currentStyle = TrackStyle.Cave;
                    }
                }
                else if (directionBackward)
                {
                    if (currentStyle != TrackStyle.CaveRWall)
                    {
                        currentStyle = TrackStyle.CaveRWall;
                    }
                }
                break;
            case 13: // rwall ->cave Open
                if (directionForward)
                {
                    if (currentStyle != TrackStyle.CaveRWall)
                    {
                        currentStyle = TrackStyle.CaveRWall;
                    }
                }
                else if (directionBackward)
                {
                    if (currentStyle != TrackStyle.CaveOpen)
                    {
                        currentStyle = TrackStyle.CaveOpen;
                    }
                }
                break;
            case 14: // caveOpen -> cave
                if (directionForward)
                {
                    if (currentStyle != TrackStyle.CaveOpen)
                    {
                        currentStyle = TrackStyle.CaveOpen;
                    }
                }
                else if (directionBackward)
                {
                    if (currentStyle != TrackStyle.Cave)
                    {
                        currentStyle = TrackStyle.Cave;
                    }
                }
                break;
        }
        // Set even when no case matched, so the cycle still reaches its final phase and returns to
        // Run after the next timer.
        currentPath = CurrentPathStatus.Transition;
    }
    /// <summary>
    /// Maps a segment index and direction to a style. For example, segment 4 gives Forest forward
    /// and Cave backward. Awake uses it for the starting look, and Transition and
    /// GenerateFollowingTrackSection follow the same table.
    /// </summary>
    public TrackStyle TransConvert(int artNum) {
        switch (artNum)
        {
            case 0: // forestClear -> field
                if (directionForward)
                {
                    return TrackStyle.Field; // показываем field
                }
                else if (directionBackward)
                {
                    return TrackStyle.ForestClear; // показываем forestClear
                }
                break;
            case 1: // field -> fieldGrown
                if (directionForward)
                {
                    return TrackStyle.ForestClear; // показываем forestClear
                }
                else if (directionBackward)
                {
                    return TrackStyle.FieldGrown; // показываем fieldGrown
                }
                break;
            case 2: // fieldGrown -> forestClear
                if (directionForward)
                {
                    return TrackStyle.FieldGrown; // показываем fieldGrown
                }
                else if (directionBackward)
                {
                    return TrackStyle.ForestClear; // показываем forestClear
                }
                break;
            case 3: // forestClear -> forest
                if (directionForward)
                {
                    return TrackStyle.ForestClear;
                }
                else if (directionBackward)
                {
                    return TrackStyle.Forest;
                }
                break;
            case 4: // forest -> cave
                if (directionForward)
                {
                    return TrackStyle.Forest;
                }
                else if (directionBackward)
                {
                    return TrackStyle.Cave;
                }
                break;
            case 5: // cave -> LWall
                if (directionForward)
                {
                    return TrackStyle.Cave;
                }
                else if (directionBackward)
                {
                    return TrackStyle.CaveLWall;
                }
                break;
            case 6: // LWall -> cave
                if (directionForward)
                {
                    return TrackStyle.CaveLWall;
                }
                else if (directionBackward)
                {
                    return TrackStyle.Cave;
                }
                break;
            case 7: // cave -> forestClear
                if (directionForward)
                {
                    return TrackStyle.Cave;
                }
                else if (directionBackward)
                {
                    return TrackStyle.ForestClear;
                }
                break;
            case 8: // forestClear -> forest
                if (directionForward)
                {
                    return TrackStyle.ForestClear;
                }
                else if (directionBackward)
                {
                    return TrackStyle.Forest;
                }
                break;
            case 9: // forest -> cave
                if (directionForward)
                {
                    return TrackStyle.Forest;
                }
                else if (directionBackward)
                {
                    return TrackStyle.Cave;
                }
                break;
            case 10: // cave -> mountain
                if (directionForward)
                {
                    return TrackStyle.Cave;
                }
                else if (directionBackward)
                {
                    return TrackStyle.Mountain;
                }
                break;
            case 11: // mountain -> cave
                if (directionForward)
                {
                    return TrackStyle.Mountain;
                }
                else if (directionBackward)
                {
                    return TrackStyle.Cave;
                }
                break;
            case 12: // cave -> rWall
                if (directionForward)
                {
                    return TrackStyle.Cave;
                }
                else if (directionBackward)
                {
                    return TrackStyle.CaveRWall;
                }
                break;
            case 13: // rwall -> caveOpen
                if (directionForward)
                {
                    return TrackStyle.CaveRWall;
                }
                else if (directionBackward)
                {
                    return TrackStyle.CaveOpen;
                }
                break;
            case 14: // caveOpen -> cave
                if (directionForward)
                {
                    return TrackStyle.CaveOpen;
                }
                else if (directionBackward)
                {
                    return TrackStyle.Cave;
                }
                break;
        }
        // Fallback for indices outside 0 to 14, or when neither direction flag is set.
        return TrackStyle.Field;
    }

    /// <summary>
    /// Unlocks a song for a segment through MusicManager. Several segments share a song, and
    /// indices outside 0 to 14 unlock nothing. Awake calls it for the starting segment, and Update
    /// calls it on each forward step of the first lap.
    /// </summary>
    public void SongSwitcher(int artNum) {
        switch (artNum)
        {
            case 0:
                MusicManager.Instance.UnlockSong("FREE_AT_LAST_NORMAL");
                break;
            case 1:
                MusicManager.Instance.UnlockSong("DIE_YOUNG_ORCH");
                break;
            case 2:
                MusicManager.Instance.UnlockSong("DIE_YOUNG_ORCH");
                break;
            case 3:
                MusicManager.Instance.UnlockSong("FREE_AT_LAST_OFFVOCAL");
                break;
            case 4:
                MusicManager.Instance.UnlockSong("FREE_AT_LAST_OFFVOCAL");
                break;
            case 5:
                MusicManager.Instance.UnlockSong("DIE_YOUNG_OFFVOCAL");
                break;
            case 6:
                MusicManager.Instance.UnlockSong("DIE_YOUNG_OFFVOCAL");
                break;
            case 7:
                MusicManager.Instance.UnlockSong("DIE_YOUNG_OFFVOCAL");
                break;
            case 8:
                MusicManager.Instance.UnlockSong("DIE_YOUNG_OFFVOCAL");
                break;
            case 9:
                MusicManager.Instance.UnlockSong("DIE_YOUNG_OFFVOCAL");
                break;
            case 10:
                MusicManager.Instance.UnlockSong("DIE_YOUNG_OFFVOCAL");
                break;
            case 11:
                MusicManager.Instance.UnlockSong("FREE_AT_LAST ORCHESTRAL");
                break;
            case 12:
                MusicManager.Instance.UnlockSong("DIE_YOUNG_FINAL");
                break;
            case 13:
                MusicManager.Instance.UnlockSong("DIE_YOUNG_FINAL");
                break;
            case 14:
                MusicManager.Instance.UnlockSong("DIE_YOUNG_FINAL");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Works on style groups: field, forest, cave and mountain. For the group it fades master
    /// audio, starts the group's looping ambience and stops the others, restarts the fog density
    /// and colour fades toward the group's values, and shows only the matching backdrops. When fly
    /// is set it then forces flight music and ambience over the run ambience. Styles outside these
    /// groups change only the fly part.
    /// </summary>
    public void BackgroundChange(TrackStyle style)
    {
        switch (style)
        {
            case TrackStyle.Field:
            case TrackStyle.FieldGrown:
                AudioManager.SharedInstance.StartCoroutine(AudioManager.SharedInstance.MasterFadeOutIn(2f, 1f));
                AudioManager.SharedInstance.SoundName("SFX_Run_ambField", 0.2f, true, 128);
                AudioManager.SharedInstance.StopSound("SFX_Fly_ambFly");
                AudioManager.SharedInstance.StopSound("SFX_Run_ambForest");
                AudioManager.SharedInstance.StopSound("SFX_Run_ambCave");
                AudioManager.SharedInstance.StopSound("SFX_Run_ambMountain");
                // Stopping by name works because the fades are started by name below. It keeps an
                // older fade from running on and advancing the shared colorTime and ambientTime
                // after they are reset.
                StopCoroutine("FogChange");
                StopCoroutine("FogColor");
                StopCoroutine("AmbientColor");
                // This branch does not reload backgroundWaitCount, unlike the other groups. The
                // field fades therefore start at once unless an earlier countdown is still
                // running.
                StartCoroutine("FogChange", fogField);
                // Current values become the lerp start points before the timers are zeroed. The
                // colour coroutines read these fields every frame.
                colorOrig = RenderSettings.fogColor;
                ambientOrig = RenderSettings.ambientLight;
                colorTime = 0;
                ambientTime = 0;
                StartCoroutine("FogColor", colorField);
                StartCoroutine("AmbientColor", ambientField);
                // The mountain case reads index 3, so a non-empty backgrounds or backgroundsCam
                // array needs at least four entries.
                if (backgrounds.Length > 0)
                {
                    foreach (GameObject back in backgrounds)
                    {
                        back.SetActive(false);
                    }
                    backgrounds[0].SetActive(true);
                }

                if (backgroundsCam.Length > 0)
                {
                    foreach (GameObject back in backgroundsCam)
                    {
                        back.SetActive(false);
                    }
                    backgroundsCam[0].SetActive(true);
                }
                break;
            case TrackStyle.Forest:
            case TrackStyle.ForestClear:
                AudioManager.SharedInstance.StartCoroutine(AudioManager.SharedInstance.MasterFadeOutIn(2f, 1f));
                AudioManager.SharedInstance.SoundName("SFX_Run_ambForest", 0.2f, true, 128);
                AudioManager.SharedInstance.StopSound("SFX_Fly_ambFly");
                AudioManager.SharedInstance.StopSound("SFX_Run_ambField");
                AudioManager.SharedInstance.StopSound("SFX_Run_ambCave");
                AudioManager.SharedInstance.StopSound("SFX_Run_ambMountain");
                StopCoroutine("FogChange");
                StopCoroutine("FogColor");
                StopCoroutine("AmbientColor");

                // The fades below wait backgroundWait seconds before starting, counted down in
                // Update.
                backgroundWaitCount = backgroundWait;
                StartCoroutine("FogChange", fogForest);
                colorOrig = RenderSettings.fogColor;
                ambientOrig = RenderSettings.ambientLight;
                colorTime = 0;
                ambientTime = 0;
                StartCoroutine("FogColor", colorForest);
                StartCoroutine("AmbientColor", ambientForest);
                if (backgrounds.Length > 0)
                {
                    foreach (GameObject back in backgrounds)
                    {
                        back.SetActive(false);
                    }
                    backgrounds[1].SetActive(true);
                }

                if (backgroundsCam.Length > 0)
                {
                    foreach (GameObject back in backgroundsCam)
                    {
                        back.SetActive(false);
                    }
                    backgroundsCam[1].SetActive(true);
                }
                break;
            case TrackStyle.Cave:
            case TrackStyle.CaveOpen:
            case TrackStyle.CaveLWall:
            case TrackStyle.CaveRWall:
                AudioManager.SharedInstance.StartCoroutine(AudioManager.SharedInstance.MasterFadeOutIn(2f, 1f));
                AudioManager.SharedInstance.SoundName("SFX_Run_ambCave", 0.2f, true, 128);
                AudioManager.SharedInstance.StopSound("SFX_Fly_ambFly");
                AudioManager.SharedInstance.StopSound("SFX_Run_ambField");
                AudioManager.SharedInstance.StopSound("SFX_Run_ambForest");
                AudioManager.SharedInstance.StopSound("SFX_Run_ambMountain");
                StopCoroutine("FogChange");
                StopCoroutine("FogColor");
                StopCoroutine("AmbientColor");
                backgroundWaitCount = backgroundWait;
                StartCoroutine("FogChange", fogCave);
                colorOrig = RenderSettings.fogColor;
                ambientOrig = RenderSettings.ambientLight;
                colorTime = 0;
                ambientTime = 0;
                StartCoroutine("FogColor", colorCave);
                StartCoroutine("AmbientColor", ambientCave);
                if (backgrounds.Length > 0)
                {
                    foreach (GameObject back in backgrounds)
                    {
                        back.SetActive(false);
                    }
                    backgrounds[2].SetActive(true);
                }

                if (backgroundsCam.Length > 0)
                {
                    foreach (GameObject back in backgroundsCam)
                    {
                        back.SetActive(false);
                    }
                    backgroundsCam[2].SetActive(true);
                }
                break;
            case TrackStyle.Mountain:
                AudioManager.SharedInstance.StartCoroutine(AudioManager.SharedInstance.MasterFadeOutIn(2f, 1f));
                AudioManager.SharedInstance.SoundName("SFX_Run_ambMountain01", 0.2f, true, 128);
                AudioManager.SharedInstance.StopSound("SFX_Fly_ambFly");
                AudioManager.SharedInstance.StopSound("SFX_Run_ambField");
                AudioManager.SharedInstance.StopSound("SFX_Run_ambForest");
                AudioManager.SharedInstance.StopSound("SFX_Run_ambCave");
                StopCoroutine("FogChange");
                StopCoroutine("FogColor");
                StopCoroutine("AmbientColor");

                backgroundWaitCount = backgroundWait;
                StartCoroutine("FogChange", fogMountain);
                colorOrig = RenderSettings.fogColor;
                ambientOrig = RenderSettings.ambientLight;
                colorTime = 0;
                ambientTime = 0;
                StartCoroutine("FogColor", colorMountain);
                StartCoroutine("AmbientColor", ambientMountain);
                if (backgrounds.Length > 0)
                {
                    foreach (GameObject back in backgrounds)
                    {
                        back.SetActive(false);
                    }
                    backgrounds[3].SetActive(true);
                }

                if (backgroundsCam.Length > 0)
                {
                    foreach (GameObject back in backgroundsCam)
                    {
                        back.SetActive(false);
                    }
                    backgroundsCam[3].SetActive(true);
                }
                break;
        }
        // Flight mode takes the music out of the playlist and forces a fixed song. It also stops
        // every run ambience, including the one just started above.
        if (fly) {
            MusicManager.Instance.inPlaylist = false;
            MusicManager.Instance.ForcePlaySong("DIE_YOUNG_FINAL");
            AudioManager.SharedInstance.SoundName("SFX_Fly_StartFF_01", 0.5f, false, 128);
            AudioManager.SharedInstance.SoundName("SFX_Fly_ambFly01", 0.5f, true, 128);
            AudioManager.SharedInstance.StopSound("SFX_Run_ambField");
            AudioManager.SharedInstance.StopSound("SFX_Run_ambForest");
            AudioManager.SharedInstance.StopSound("SFX_Run_ambCave");
            AudioManager.SharedInstance.StopSound("SFX_Run_ambMountain");
        }
    }

    /// <summary>
    /// After the delay, moves RenderSettings.fogDensity toward num by 0.001 per second of frame
    /// time, one step per frame. Going down, it sets num exactly once density drops to or below it.
    /// Going up, it stops at the first value at or above num. If density already equals num it ends
    /// at once.
    /// </summary>
    public IEnumerator FogChange(float num)
    {
        while (backgroundWaitCount > 0)    yield return null;
        if (RenderSettings.fogDensity > num)
        {
            while (RenderSettings.fogDensity > num)
            {
                RenderSettings.fogDensity = RenderSettings.fogDensity - Time.deltaTime * 0.001f;
                yield return null;
            }
            RenderSettings.fogDensity = num;
        }
        else if (RenderSettings.fogDensity < num)
        {
            while (RenderSettings.fogDensity < num)
            {
                RenderSettings.fogDensity = RenderSettings.fogDensity + Time.deltaTime * 0.001f;
                yield return null;
            }
        }
        else
        {
            yield break;
        }
    }

    /// <summary>
    /// After the delay, lerps from colorOrig with colorTime, which grows by frame time times
    /// backgroundSpeed. Color.Lerp clamps t to 1, so once colorTime reaches 1 the colour equals col
    /// exactly and the loop ends. With backgroundSpeed 2 that takes about half a second.
    /// </summary>
    public IEnumerator FogColor(Color col)
    {
        while (backgroundWaitCount > 0) yield return null;
        while (RenderSettings.fogColor != col)
        {
            RenderSettings.fogColor = Color.Lerp(colorOrig, col, colorTime);
            colorTime += Time.deltaTime * backgroundSpeed;
            yield return null;
        }
        RenderSettings.fogColor = col;
    }

    /// <summary>
    /// Same scheme as FogColor, using ambientOrig and ambientTime to fade
    /// RenderSettings.ambientLight toward col.
    /// </summary>
    public IEnumerator AmbientColor(Color col)
    {
        while (backgroundWaitCount > 0) yield return null;
        while (RenderSettings.ambientLight != col)
        {
            RenderSettings.ambientLight = Color.Lerp(ambientOrig, col, ambientTime);
            ambientTime += Time.deltaTime * backgroundSpeed;
            yield return null;
        }
        RenderSettings.ambientLight = col;
    }

    /// <summary>
    /// Broadcasts the given section together with the current phase. Subscribers can then react
    /// according to whether a transition is pending.
    /// </summary>
    public void AdvanceTrack(TrackSection fromSection) {
        Messenger<TrackSection, CurrentPathStatus>.
            Invoke(appMessages.GetMessageFor(appMessages.Messages.AdvanceTrack), fromSection, currentPath);
    }

    /// <summary>
    /// Only increments trackForkCounter.
    /// </summary>
    public void RegisterTrackFork() {
        trackForkCounter++;
    }

    /// <summary>
    /// Executes the cleanup and track recycling behavior when a track section permits a track recycle
    /// </summary>
    /// <param name="preserveTrack">Track to preserve for recycling</param>
    /// <param name="recycleTrack">Track to recycling</param>
    public void AdvanceTrackRecycling(TrackSection preserveTrack, TrackSection recycleTrack) {
        recycleTrack.AdvanceRecycling(preserveTrack);
    }
    #region Testing/Helper Functions

    /// <summary>
    /// Fills the pools, then builds endpoint candidate lists. Both return values are ignored, so an
    /// empty regular pool simply leaves the endpoints unset.
    /// </summary>
    void TestInitScript() {
        PopulateTrackPiecePool();
        DiscoverAllConnectablePieces();
    }
    #endregion
}
