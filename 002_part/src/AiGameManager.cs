/*
 * Runs one endless-run session as a persistent singleton: each frame it reads the travelled
 * distance from Distance.Instance and uses it to turn hazards on and off, raise difficulty, choose
 * the hazard spawn probability and decide when a power-up or crane may spawn. Spawn gaps and
 * power-up cooldowns are drawn at random and measured in distance, not time. Flight is a two-step
 * handoff: FlyStart or GroundStart starts a camera transition, then after flightTransferTime the
 * Prepare method snapshots track and distance state and loads the other scene. ResetGameManager
 * and ResetRoll put the shared fields back to their start values between runs.
 */
using UnityEngine;
using System.Collections;

public class AiGameManager : MonoBehaviour {

	public static AiGameManager Instance = null;
	bool paused = true;
	public GameObject endScreen;
	int lastLoaded;
	// Use this for initialization
	void Awake () {
		// Each Awake overwrites Instance. DontDestroyOnLoad keeps this object and its run state
		// alive across the CraneFly and HorseRun scene loads.
		Instance = this;
        buttonX = Screen.width - 110;
        // Keeps the inspector start values so ResetGameManager can restore the hazard probability
        // and hazard state after a run has changed them.
        startHazProb = currentHazardProb;
        DontDestroyOnLoad(gameObject);
        // The saved dress choice defaults to 2 and is written back on first launch, so later reads
        // always find the key.
        if (PlayerPrefs.HasKey("LastDress")) {
            dressNum = PlayerPrefs.GetInt("LastDress");
        } else {
            dressNum = 2;
            PlayerPrefs.SetInt("LastDress", 2);
        }
        startHazard = hazardsOff;
    }
	/// <summary>
	/// Unity calls this after every scene load. It refetches the scene's EndScreen object, stops
	/// leftover sound effects and starts a hard cleanup with no delay.
	/// </summary>
	void OnLevelWasLoaded(int level)
    {
		lastLoaded = level;
		endScreen =  GameObject.Find("EndScreen");
		AudioManager.SharedInstance.KillSFX();
	    Clean(0, true);
    }
	
	// Update is called once per frame
	void Update () {
        //flight override
        if (flying) {
			// Adding 100 seconds to the start time pushes the deadline away, so GroundStart fires
			// once rather than on every frame while flying is still true during the transition.
			if ( Time.time > startFlightTime + maxFlightTime){
				startFlightTime += 100f;
				GroundStart();
			}
		}

        //hazard switches
        if (!flying) {
			float dist = Distance.Instance.count;
			// Hazards first switch on once the distance passes hazardStartDistance, for example
			// past 200 with the default value.
			if (!hazardsStart){
				if (dist > hazardStartDistance){
					HazardSwitch();
					hazardsStart = true;
				}
			}
			// After HazardSwitch turns hazards off, they come back on hazardRestartDistance later:
			// turned off at 1200 with a gap of 50, they return once the distance passes 1250.
			if (hazardsStart && hazardsOff && (dist - hazardOffStart > hazardRestartDistance)){
				HazardSwitch();
			}

            // Difficulty rises one step per frame and only while hazards are on. Easy becomes
            // Medium past difficultyMediumDistance, and Medium becomes Hard past
            // difficultyHardDistance only if qualityRating is above -2.
            if (!hazardsOff && dist > difficultyHardDistance && HazardManager.SharedInstance.currentDifficulty == Difficulty.Medium && qualityRating > -2)
            {
                SetDifficulty(Difficulty.Hard);
            } else if (!hazardsOff && dist > difficultyMediumDistance && HazardManager.SharedInstance.currentDifficulty == Difficulty.Easy)
            {
                SetDifficulty(Difficulty.Medium);
            }

			// The next power-up is due currentRoll past the last one: with lastPowerUpDist 300 and
			// currentRoll 450, PowerUpSwitch runs once the distance passes 750. Setting
			// shouldSpawnPowerUp stops this check until the flag is cleared again.
			if (!shouldSpawnPowerUp) {
				if (dist > lastPowerUpDist + currentRoll){
					PowerUpSwitch();
				}
			}

			if (!shouldSpawnCrane) {
				if (dist > lastCraneDist + craneRoll){
					CraneSwitch();
				}
			}

			// Scans from the highest threshold down and takes the first one the distance exceeds.
			// With distances {0,1000,3000} and amounts {0.7,0.8,0.9}, a distance of 2000 gives
			// 0.8. Index 0 is never tested, so below every other threshold the probability keeps
			// its previous value. hazardProbAmounts needs an entry for each index of
			// hazardProbDistances.
			for (int i = hazardProbDistances.Length-1; i > 0; i--) {
				if (dist > hazardProbDistances[i]){
					currentHazardProb = hazardProbAmounts[i];
					HazardManager.SharedInstance.hazardSpawnProbability = currentHazardProb;
					break;
				}
			}
		}

        //powerup reroll timers
        if (scoreMultiWait > 0 && Distance.Instance.count > scoreWaitStart + scoreMultiWait) {
            scoreMultiWait = 0f;
        }
		if (gemMultiWait > 0 && Distance.Instance.count > gemWaitStart + gemMultiWait) {
			gemMultiWait = 0f;
		}
		if (shieldWait > 0 && Distance.Instance.count > shieldWaitStart + shieldWait) {
			shieldWait = 0f;
		}
		if (speedWait > 0 && Distance.Instance.count > speedWaitStart + speedWait) {
			speedWait = 0f;
		}
		if (magnetWait > 0 && Distance.Instance.count > magnetWaitStart + magnetWait) {
			magnetWait = 0f;
		}
		if (treasureWait > 0 && Distance.Instance.count > treasureWaitStart + treasureWait) {
			treasureWait = 0f;
		}
        
        // This value is the sentinel PowerUpRoll leaves when no type was eligible. Once any
        // cooldown has dropped to zero, the roll is retried.
        if (currentRoll == 999999999f) {
            if (scoreMultiWait == 0 || gemMultiWait == 0 || shieldWait == 0 || speedWait == 0 || magnetWait == 0 || treasureWait == 0)
            {
                PowerUpRoll();
            }
        }
           
	}

    

	public void Reset(){
	}
	/// <summary>
	/// The coroutines are started by name, with the delay in seconds. The hard variant also forces
	/// a garbage collection after unloading unused assets.
	/// </summary>
	public void Clean(float wait = 0, bool hard = false){
		if (hard) {
			StartCoroutine("CleanHard", wait);
		} else {
			StartCoroutine("CleanWait", wait);
		}
	}
	public IEnumerator CleanWait(float wait){
		yield return new WaitForSeconds (wait);
		Resources.UnloadUnusedAssets ();
	}
	public IEnumerator CleanHard(float wait){
		yield return new WaitForSeconds (wait);
		Resources.UnloadUnusedAssets ();
		System.GC.Collect ();
	}
	public void PlayAgain(){
	}
    public GameObject AdBanner = null;
    public bool ReplayGame = false;
	public bool begin = true;
	public bool started = false;
	public bool trackStarted = false;
	
	public int artStyle = 9;
	public bool forward = true;
	public bool backward;
	public int currentArtNum;
	public int lap;
	bool levelSelect;
	

    public void StartGame()
    {
        // AdBanner must be assigned. It is activated the first time, and on later calls it gets
        // the "On" message instead.
        if (!AdBanner.activeSelf)
        {
            AdBanner.SetActive(true);
        }
        else
        {
            Instance.AdBanner.SendMessage("On");
        }

        // started limits the first crane roll, which uses the wider first-spawn range, and the
        // first power-up roll to once per run until ResetGameManager clears the flag.
        if (!started)
        {
            CraneRoll(true);
            PowerUpRoll();
            started = true;
        }
    }

    
    /// <summary>
    /// maxFlightTime is the number of seconds after startFlightTime at which Update ends the
    /// flight.
    /// </summary>
    public float maxFlightTime = 60.0f;
	public float flightTime1 = 60.0f;
	public float flightTime2 = 90f;
	public float flightTime3 = 120f;
	public float transferDistFly;
	public float transferDistGround;
	public float transferDistDelta;
	public float flightTransferTime = 1f;
	float flightTransferTimeStart;
	public bool flying = false;
	public float startFlightTime = 0f;

	/// <summary>
	/// Starts the ground-to-flight handoff: the vehicle becomes invincible, the camera transition
	/// runs, and PrepareToFly follows after flightTransferTime seconds.
	/// </summary>
	public void FlyStart(){
		
		flightTransferTimeStart = Time.time;
		VehicleController.Instance.Invincible ();
		VehicleController.Instance.fly = true;
		VehicleCameraFollow.Instance.StartCoroutine("GroundToFly", flightTransferTime);
		StartCoroutine ("YieldToFly", flightTransferTime);
	}

	public IEnumerator YieldToFly(float timeCount){
		yield return new WaitForSeconds (timeCount);
		PrepareToFly ();
	}

	bool flyFaded = false;
	/// <summary>
	/// Copies the track's style, direction, art number, lap and distances so the ground run can be
	/// rebuilt on return. It records the distance at take-off in transferDistFly, then loads the
	/// CraneFly scene and starts the flight clock.
	/// </summary>
	public void PrepareToFly(){
		trackStarted = false;
        flyFaded = false;

		artStyle = (int)TrackManager.SharedInstance.currentStyle;
		forward = TrackManager.SharedInstance.directionForward;
		backward = TrackManager.SharedInstance.directionBackward;
		currentArtNum = TrackManager.SharedInstance.currentArtNum;
		lap = TrackManager.SharedInstance.lapIteration;
		artChangeDistances = TrackManager.SharedInstance.artChangeDistances;
		addedDist = TrackManager.SharedInstance.addedDist;
		
		transferDistFly = Distance.Instance.count;
		currentTargetPos = VehicleCameraFollow.Instance.currentTargetPos;
		currentTargetRot = VehicleCameraFollow.Instance.currentTargetRot;
		transferDistGround = 0;
		Distance.Instance.fly = true;

        ItemManager.Instance.EndOfRun();
		AudioManager.SharedInstance.KillSFX ();
		UI_IngameManager.Instance.LoadingScreen ("CraneFly", false);
		startFlightTime = Time.time;
		flying = true;
	}
	

	public void GroundStart(){
        // Every PlayerTrigger in the scene is turned off before the transition back to the ground
        // begins.
        foreach (PlayerTrigger pt in FindObjectsOfType<PlayerTrigger>())
        {
            pt.TurnOff();
        }
        flightTransferTimeStart = Time.time;
		VehicleController.Instance.fly = true;
		VehicleCameraFollow.Instance.StartCoroutine("FlyToGround", flightTransferTime);
		StartCoroutine ("YieldToGround", flightTransferTime);
	}
	
	public IEnumerator YieldToGround(float timeCount){
		yield return new WaitForSeconds (timeCount);
		PrepareToGround ();
	}
	
	/// <summary>
	/// transferDistDelta is the distance covered while flying: take-off at 1500 and landing at 2300
	/// give 800. Distance stops running here. The HorseRun scene is loaded and CheckpointUsed is
	/// set only when ContinueRun is true.
	/// </summary>
	public void PrepareToGround(bool ContinueRun = true){
		trackStarted = false;
        flyFaded = false;
        flying = false;
		transferDistGround = Distance.Instance.count;
		forward = TrackManager.SharedInstance.directionForward;
		backward = TrackManager.SharedInstance.directionBackward;
		currentArtNum = TrackManager.SharedInstance.currentArtNum;
		addedDist = TrackManager.SharedInstance.addedDist;
		lap = TrackManager.SharedInstance.lapIteration;
		transferDistDelta = transferDistGround - transferDistFly;
		transferDistFly = 0;
		Distance.Instance.fly = false;
		Distance.Instance.running = false;

		ItemManager.Instance.EndOfRun();
		AudioManager.SharedInstance.KillSFX ();
        AudioManager.SharedInstance.SoundName("SFX_Fly_EndGood_01", 0.5f, false, 128);
        AudioManager.SharedInstance.SoundName("SFX_Run_pUpCrane", 0.5f, false, 128);
        ReplayGame = true;
		if (ContinueRun) {
			Instance.CheckpointUsed = true;
			UI_IngameManager.Instance.LoadingScreen ("HorseRun", true);
		}
	}
	/// <summary>
	/// The screenshot coroutine starts first. ActualEndScreen then waits until the end of the frame
	/// before ending the run, showing the end UI and starting a soft cleanup.
	/// </summary>
	public void EndScreen(){
		SocialHandler.instance.StartCoroutine("GrabScreenShot");
		StartCoroutine ("ActualEndScreen");
		
	}

	public IEnumerator ActualEndScreen(){
		
		yield return new WaitForEndOfFrame ();
        ItemManager.Instance.EndOfRun();
        UI_IngameManager.Instance.EndGame();
        
		Clean (0,false);
	}
    public int lives = 1;
	public float fullDist = 0;
	public float addedDist = 0f;
	public bool noHorse = false;
	public int dressNum;

    /// <summary>
    /// Returns distance, score, track, flight, speed and hazard state to the start of a run.
    /// hazardsOff and currentHazardProb come from the values captured in Awake, and aNum sets the
    /// starting art number.
    /// </summary>
    public void ResetGameManager(bool replay, int aNum)
    {
        Distance.Instance.count = 0;
        Distance.Instance.countSinceDeath = 0;
        Distance.Instance.running = false;
        ScoreManager.Instance.score = 0;
        begin = true;
        started = false;
        trackStarted = false;
        noHorse = false;
        artStyle = 9;
        forward = true;
        backward = false;
        currentArtNum = aNum;
        lap = 0;
        transferDistFly = 0f;
        transferDistGround = 0f;
        transferDistDelta = 0f;
        flying = false;
        startFlightTime = 0f;
        fullDist = 0f;
        addedDist = 0;
        speedGainDist = 0f;
        currentSpeed = baseSpeed;
        SetDifficulty(Difficulty.Easy);
        hazardsStart = false;
        hazardsOff = startHazard;
        hazardOffStart = 0f;
        currentHazardProb = startHazProb;
        lives = 1;
        ReplayGame = replay;
    }
	


	public int[] artChangeDistances;
    public float currentSpeed = 80f;
    public float baseSpeed = 80f;
    public float speedUpDist = 2000f;
    public void SetSpeedDist(float x)
    {
        speedGainDist = x;
    }

    public float speedGainDist = 0f;

    public void SetPause (bool b)
    {
        paused = b;    
    }
    public bool hazardsStart = false;
    bool startHazard;
    public Difficulty difficulty = Difficulty.Easy;
    /// <summary>
    /// Keeps this copy and HazardManager's difficulty the same. Every difficulty change in this
    /// class goes through here.
    /// </summary>
    public void SetDifficulty(Difficulty diff)
    {
        difficulty = diff;
        HazardManager.SharedInstance.currentDifficulty = diff;
    }

	/// <summary>
	/// hazardsOff starts true, so hazards stay off until Update passes hazardStartDistance.
	/// </summary>
	public bool hazardsOff = true;
    public int hazardStartDistance = 200;
    public int hazardRestartDistance = 50;
    public int difficultyMediumDistance = 5000;
    public int difficultyHardDistance = 10000;
    float hazardOffStart = 0f;
    public int[] hazardProbDistances;
    public float[] hazardProbAmounts;
    /// <summary>
    /// Toggles hazards. Turning them on picks Hard past difficultyHardDistance if qualityRating is
    /// above -2, otherwise Medium past difficultyMediumDistance, otherwise leaves the difficulty as
    /// it is. Turning them off forces Easy and records the distance at which the restart gap
    /// begins.
    /// </summary>
    public void HazardSwitch()
    {
        if (hazardsOff)
        {
            if (Distance.Instance.count > difficultyHardDistance && qualityRating > -2)
            {
                SetDifficulty(Difficulty.Hard);
            }
            else if (Distance.Instance.count > difficultyMediumDistance) {
                SetDifficulty(Difficulty.Medium);
            }

            hazardsOff = false;
        } else {
            SetDifficulty(Difficulty.Easy);
            hazardsOff = true;
			hazardOffStart = Distance.Instance.count;
			
        }
    }
    public float currentHazardProb = 0.7f;
    float startHazProb;

    public float startFibDist = 0f;

    //get powerups
    public float powerUpSpawnMin = 100f;
	public float powerUpSpawnMax = 700f;
    /// <summary>
    /// The min and max are both 1000 by default, so each cooldown is exactly 1000 units of distance
    /// unless changed in the inspector.
    /// </summary>
    public float powerUpWaitMin = 1000f;
    public float powerUpWaitMax = 1000f;
    public float scoreMultiRoll = 0;
    public float gemMultiRoll = 0;
    public float magnetRoll = 0;
    public float shieldRoll = 0;
    public float speedRoll = 0;
    public float treasureRoll = 0;
    /// <summary>
    /// currentRoll is the distance gap to the next power-up, taken from the smallest eligible type
    /// roll.
    /// </summary>
    public float currentRoll = 0;
    public GameObject currentPowerUp;

	public float[] scoreMultiplierRange;
	public float[] scoreMultiplierLengthRange;
	public float[] gemMultiplierRange;
	public float[] gemMultiplierLengthRange;
	public int[] magnetNumRange;
	public float[] magnetLengthRange;
	public float[] shieldLengthRange;
	public float[] speedLengthRange;
	
    public float craneSpawnMinFirst = 500f;
    public float craneSpawnMaxFirst = 1000f;
    public float craneSpawnMin = 750f;
    public float craneSpawnMax = 1500f;
    /// <summary>
    /// Each Wait holds a cooldown span and each WaitStart the distance at which it began. A Wait of
    /// zero or less means that power-up type is available.
    /// </summary>
    public float scoreMultiWait;
    public float scoreWaitStart;
    public float gemMultiWait;
    public float gemWaitStart;
    public float magnetWait;
    public float magnetWaitStart;
    public float shieldWait;
    public float shieldWaitStart;
    public float speedWait;
    public float speedWaitStart;
    public float treasureWait;
    public float treasureWaitStart;
    public bool shouldSpawnPowerUp = false;
    public bool shouldSpawnCrane = false;
    public bool shouldSpawnCoin = false;
    public bool shouldSpawnGoal = false;
    public Vector3 currentTargetPos;
    public Vector3 currentTargetRot;
    public Vector3[] startTargetPos;
    public Vector3[] startTargetRot;
    public float lastPowerUpDist = 0f;
    public float lastCraneDist = 0f;

    public float craneRoll = 0;
    public bool debug = false;

    /// <summary>
    /// Clears every spawn gap, cooldown, chosen power-up and spawn flag so the next run starts
    /// rolling from distance zero.
    /// </summary>
    public void ResetRoll()
    {
        lastPowerUpDist = 0;
        lastCraneDist = 0;
        scoreMultiWait = 0;
        scoreWaitStart = 0;
        gemMultiWait = 0;
        gemWaitStart = 0;
        magnetWait = 0;
        magnetWaitStart = 0;
        shieldWait = 0;
        shieldWaitStart = 0;
        speedWait = 0;
        speedWaitStart = 0;
        treasureWait = 0;
        treasureWaitStart = 0;
        currentRoll = 0;
        craneRoll = 0;
        
        scoreMultiRoll = 0;
        gemMultiRoll = 0;
        magnetRoll = 0;
        shieldRoll = 0;
        speedRoll = 0;
        treasureRoll = 0;
        currentPowerUp = null;

        currentRoll = 0;

        craneRoll = 0;
        
        scoreMultiRoll = 0;
        gemMultiRoll = 0;
        magnetRoll = 0;
        shieldRoll = 0;
        speedRoll = 0;
        treasureRoll = 0;
        currentPowerUp = null;

        shouldSpawnPowerUp = false;
        shouldSpawnCrane = false;
        shouldSpawnCoin = false;
        shouldSpawnGoal = false;
    }
    /// <summary>
    /// The first crane of a run is placed between 500 and 1000 by default. Each later crane is
    /// placed between 750 and 1500 after the last one.
    /// </summary>
    public void CraneRoll(bool first = false) {
        if (first) {
            craneRoll = Random.Range(craneSpawnMinFirst, craneSpawnMaxFirst);
        } else {
            craneRoll = Random.Range(craneSpawnMin, craneSpawnMax);
        }
    }
    /// <summary>
    /// Every type gets a random gap, but only types with a level of zero or more and no active
    /// cooldown compete. The smallest gap wins and sets currentPowerUp. If none qualify,
    /// currentRoll stays at 999999999 and currentPowerUp keeps its old value.
    /// </summary>
    public void PowerUpRoll()
    {
        currentRoll = 999999999f;
        scoreMultiRoll = Random.Range(powerUpSpawnMin, powerUpSpawnMax);
        gemMultiRoll = Random.Range(powerUpSpawnMin, powerUpSpawnMax);
        magnetRoll = Random.Range(powerUpSpawnMin, powerUpSpawnMax);
        shieldRoll = Random.Range(powerUpSpawnMin, powerUpSpawnMax);
        speedRoll = Random.Range(powerUpSpawnMin, powerUpSpawnMax);
        treasureRoll = Random.Range(powerUpSpawnMin, powerUpSpawnMax);

        if (ItemManager.Instance.scoreMultiLevel >= 0 && scoreMultiWait <= 0)
        {
            if (scoreMultiRoll < currentRoll)
            {
                currentRoll = scoreMultiRoll;
                currentPowerUp = ItemManager.Instance.scoreMultiObj;
            }
        }
        if (ItemManager.Instance.gemMultiLevel >= 0 && gemMultiWait <= 0)
        {
            if (gemMultiRoll < currentRoll)
            {
                currentRoll = gemMultiRoll;
                currentPowerUp = ItemManager.Instance.gemMultiObj;
            }
        }
        if (ItemManager.Instance.magnetLevel >= 0 && magnetWait <= 0)
        {
            if (magnetRoll < currentRoll)
            {
                currentRoll = magnetRoll;
                currentPowerUp = ItemManager.Instance.magnetObj;
            }
        }
        if (ItemManager.Instance.shieldLevel >= 0 && shieldWait <= 0)
        {
            if (shieldRoll < currentRoll)
            {
                currentRoll = shieldRoll;
                currentPowerUp = ItemManager.Instance.shieldObj;
            }
        }
        if (ItemManager.Instance.speedLevel >= 0 && speedWait <= 0)
        {
            if (speedRoll < currentRoll)
            {
                currentRoll = speedRoll;
                currentPowerUp = ItemManager.Instance.speedObj;
            }
        }
        if (ItemManager.Instance.treasureLevel >= 0 && treasureWait <= 0)
        {
            if (treasureRoll < currentRoll)
            {
                currentRoll = treasureRoll;
                currentPowerUp = ItemManager.Instance.treasureObj;
            }
        }

    }

    /// <summary>
    /// obj must have an ItemTrigger component. Only the six power-up types start a cooldown,
    /// measured from the current distance; any other type falls through unchanged.
    /// </summary>
    public void WaitRoll(GameObject obj)
    {
		Item.ItemType iT = obj.GetComponent<ItemTrigger>().itemtype;
        switch (iT)
        {
            case Item.ItemType.ScoreMulti:
                scoreMultiWait = Random.Range(powerUpWaitMin, powerUpWaitMax);
				scoreWaitStart = Distance.Instance.count;
                break;
            case Item.ItemType.GemMulti:
                gemMultiWait = Random.Range(powerUpWaitMin, powerUpWaitMax);
				gemWaitStart = Distance.Instance.count;
                break;
            case Item.ItemType.Magnet:
                magnetWait = Random.Range(powerUpWaitMin, powerUpWaitMax);
				magnetWaitStart = Distance.Instance.count;
                break;
            case Item.ItemType.Shield:
                shieldWait = Random.Range(powerUpWaitMin, powerUpWaitMax);
				shieldWaitStart = Distance.Instance.count;
                break;
            case Item.ItemType.Speed:
                speedWait = Random.Range(powerUpWaitMin, powerUpWaitMax);
				speedWaitStart = Distance.Instance.count;
                break;
            case Item.ItemType.Treasure:
                treasureWait = Random.Range(powerUpWaitMin, powerUpWaitMax);
				treasureWaitStart = Distance.Instance.count;
                break;
        }

    }

	/// <summary>
	/// First call: sets difficulty to Easy and flags the goal to spawn. Next call: destroys every
	/// Goal item, then sets Medium if qualityRating is below -1 and Hard otherwise, so -1 gives
	/// Hard and -2 gives Medium.
	/// </summary>
	public void FinalTreasureSwitch(){
		if (shouldSpawnGoal) {
            foreach (ItemTrigger it in FindObjectsOfType<ItemTrigger>())
            {
                if (it.itemtype == Item.ItemType.Goal)
                {
                    Destroy(it.gameObject);
                }
            }

            if (qualityRating < -1)
            {
                SetDifficulty(Difficulty.Medium);
            } else
            {
                SetDifficulty(Difficulty.Hard);
            }
			shouldSpawnGoal = false;
		} else {
            SetDifficulty(Difficulty.Easy);
            shouldSpawnGoal = true;
		}
	}

	public void CoinSwitch() {
		if (shouldSpawnCoin) {
            shouldSpawnCoin = false;
		} else {
			shouldSpawnCoin = true;
		}
	}
    /// <summary>
    /// Update calls this once the crane gap is passed, and that call only sets the flag. The next
    /// call clears the flag, makes the current distance the new base and rolls the next gap.
    /// </summary>
    public void CraneSwitch()
    {
        if (shouldSpawnCrane)
        {
            shouldSpawnCrane = false;
            lastCraneDist = Distance.Instance.count;
            CraneRoll();
        }
        else
        {
            shouldSpawnCrane = true;
        }
    }
    /// <summary>
    /// The first call marks a power-up as due. The second call clears the flag, starts the cooldown
    /// for currentPowerUp, makes the current distance the new base and rolls again, so
    /// currentPowerUp must be set by then.
    /// </summary>
    public void PowerUpSwitch()
    {
        if (shouldSpawnPowerUp)
        {
            shouldSpawnPowerUp = false;
            lastPowerUpDist = Distance.Instance.count;
            WaitRoll(currentPowerUp);
            PowerUpRoll();
        }
        else
        {
            shouldSpawnPowerUp = true;
        }
    }

	/// <summary>
	/// qualityRating gates the harder settings: Hard from distance needs a value above -2, and
	/// FinalTreasureSwitch picks Medium below -1.
	/// </summary>
	public int qualityRating = 0;
	float garbageTimer = 0;
	float buttonX;
    /// <summary>
    /// PrepareToGround sets CheckpointUsed when the run continues after a flight.
    /// </summary>
    public bool CheckpointUsed = false;

}
