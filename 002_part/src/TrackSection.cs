using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// This class is the core of the track generation system; all constituents of a complete
/// path are loaded into the scene as children of trackSection objects and those objects
/// carry all the information the system needs to generate them properly and recycle them
/// with the appropriate paths preserved for any other trackSections that would need that
/// track later.
/// </summary>
public class TrackSection : MonoBehaviour
{
  // Link to this section's track manager.
  public TrackManager trackManager;

  // Track section elements to be managed/programmed
  public ItemTrigger[] itemTriggers;
  /// <summary>
  /// Filled by FindArtParents in Start; indexed by currentArtStyle, so the order of the "Art_"
  /// children decides which art each style shows.
  /// </summary>
  public GameObject[] artParents;

	/// <summary>
	/// Index into artParents: Cave styles 0, Field 1, Forest 2, Mountain 3. TrackStyle.Default
	/// leaves the value unchanged.
	/// </summary>
	public int currentArtStyle = 0;
  public TrackStyle currentStyleVariation = TrackStyle.Default;

  // The number of the safest path from this trackSection
  public int safePath;

  /// <summary>
  /// Each trackSection will me able to carry a variable number of connectable endpoints
  /// and the information needed to decide how to connect it to the next trackSection
  /// (delegated to the endpoints) 
  /// </summary>
  public endPointScript[] endPoints;
  
  /// <summary>
  /// Each trackSection will have 3 paths (a minimum safe path, a middle path and a next to 
  /// minimum safe path (for the most part). These are the motion paths it carries and the 
  /// methods to how an engine is to use this section to connect upstream
  /// and downstream trackSections to it are handled here
  /// </summary>
  public MotionPath[] motionPath;

  /// <summary>
  /// A reference to the section(s) to it's upstream or downstream
  /// </summary>
  public TrackSection[] nextTrack;

  //Array and spawner for decorative objects to be enabled when the track is active
  public DecorationSpawner[] myDecorations;
  public HazardSpawner[] myHazardSpawners;
  /// <summary>
  /// First entry of myHazardSpawners. It stays null when the section has no HazardSpawner children,
  /// and then GetHazardSpawn skips the spawn.
  /// </summary>
  public HazardSpawner myHazardSpawner;

  public GameObject HACKspawnFab;

  // Path type information is used by endpoints to locate connectable sections to use in a randomized 
  // creation of a path endpoint. This is done so that sections that connect to paths beyond a certain
  // count are not used to eliminate dead-ends and/or increase the randomization. 
  // There are currently 9 types of pathway and each endpoint carries information on 
  // generation restrictions to the endpoint of another trackSection. ie there are some sections that
  // you would not want to connect a middle path in a 3-way junction to an end path, a section that
  // terminates (is a dead-end), a section that starts at an endpoint with more than 2 paths, (the 
  // ThreePaths ending section), etc.
  public PathTypes startingPaths;
  public PathTypes endingPaths;
  public TrackCurves curveType;
  public bool staticSection;

  // Section creation related flags.
  private bool isPlaced;
  private bool flaggedForRecycling;
  private bool createdDownstreamTracks;

  // This is a link to the section upstream from this section, in path terms.
  private TrackSection upstreamPath;

  // Tracks where in the recycling process this section is at, how many sections up/downstream it
  // has "touched," so that it can properly preserve physically attached pieces but recycle everything
  // else appropriately.
  public int recyclingStage;
  /// <summary>
  /// Reference copy of motionPath taken in InitSection. RestorePath reads it to undo SwapInPath.
  /// </summary>
  private MotionPath[] preservedPaths;

  // Gems list
  public GameObject staticGems;

	// Track materials/art stuff
	public MeshRenderer[] meshes;			// all submeshes of this section
	public Material[] fieldMats;
	public Material[] forestMats;
	public Material[] caveMats;
	public Material[] mountainMats;

	/// <summary>
	/// True when this section was enabled before the TrackManager reported start, so its hazards
	/// spawn with no delay.
	/// </summary>
	bool startingPiece;
	bool start;

	List<TrackCurves> temporaryForbiddenCurves = new List<TrackCurves>();

  /// <summary>
  /// Runs before Start, so myHazardSpawners is ready even if RequestHazardSpawn comes before this
  /// section's Start.
  /// </summary>
  void Awake()
  {
    FindHazSpawns();
  }

  // Use this for initialization
  void Start()
  {
    FindArtParents();
    InitSection();
  }

  /// <summary>
  /// Initialize a section and it's children and their variables 
  /// </summary>
  public void InitSection()
  {
    MotionPathHACK();
    // A static section is already in the scene. It starts generation itself, counts as placed
    // (which spawns its decorations) and registers as deployed.
    if (staticSection)
    {
        TestGeneration();
        IsPlaced = true;
        TrackManager.SharedInstance.DeployedTrackPieces.Add(gameObject);
    }

    if (staticGems == null)
        {
            Transform gemTran = transform.Find("Gems");
            if (gemTran != null)
            {
                staticGems = gemTran.gameObject;
            }
        }

    FindDecorations();
    // Shallow copy: it holds the same MotionPath references, not clones.
    preservedPaths = new MotionPath[motionPath.Length];
    System.Array.Copy(motionPath, preservedPaths, motionPath.Length);
  }

  /// <summary>
  /// Only direct children whose name contains "Art_" count. All are switched off so that ArtOn can
  /// enable just the one for the current style.
  /// </summary>
  void FindArtParents()
  {
    List<GameObject> foundArt = new List<GameObject>();

    foreach (Transform child in transform)
    {
      if(child.name.Contains("Art_"))
      {
        foundArt.Add(child.gameObject);
        child.gameObject.SetActive(false);
      }
    }
 
    artParents = foundArt.ToArray();
  }

  void FindDecorations()
  {
    List<DecorationSpawner> foundDec = new List<DecorationSpawner>();

    foreach (Transform child in transform)
    {
      DecorationSpawner dS = child.gameObject.GetComponent<DecorationSpawner>();
      if (dS!= null)
      {
        foundDec.Add(dS);
      }
    }

    myDecorations = foundDec.ToArray();
  }

  void FindHazSpawns()
  {
    List<HazardSpawner> foundHaz = new List<HazardSpawner>();

    foreach (Transform child in transform)
    {
      HazardSpawner dS = child.gameObject.GetComponent<HazardSpawner>();
      if (dS != null)
      {
        foundHaz.Add(dS);
      }
    }

    myHazardSpawners = foundHaz.ToArray();
    if (myHazardSpawners.Length > 0)
    {
      myHazardSpawner = myHazardSpawners[0];
    }
  }

  /// <summary>
  /// Creating also reaches inactive spawners (includeInactive true). Recycling only reaches active
  /// ones that hold a decoration.
  /// </summary>
  void CycleDecorations(bool create = true)
  {
    if (create)
    {
      foreach (DecorationSpawner dS in GetComponentsInChildren<DecorationSpawner>(true))
      {
        dS.SetAvailable();
      }
    }
    else
    {
      foreach (DecorationSpawner dS in GetComponentsInChildren<DecorationSpawner>())
      {
        if (dS.myDecoration != null)
          dS.RecycleDecoration();
      }
    }
  }
  /// <summary>
  /// The starting piece spawns at once; later sections wait 2 seconds.
  /// </summary>
  public void RequestHazardSpawn()
  {
    if (!startingPiece)
    {
      StartCoroutine("GetHazardSpawn", 2f);
    }
    else
    {
      StartCoroutine("GetHazardSpawn", 0f);
    }
  }

  public IEnumerator GetHazardSpawn(float wait)
  {
    yield return new WaitForSeconds(wait);
    if (staticGems != null)
    {
        // GetComponentsInChildren<Transform> also returns staticGems' own transform, so the parent
        // is switched on along with every gem.
        foreach (Transform gem in staticGems.gameObject.GetComponentsInChildren<Transform>(true))
        {
            gem.gameObject.SetActive(true);
        }
    }
    if (myHazardSpawner)
    {
      myHazardSpawner.SpawnHazard();
    }
  }
  public void ResetHazardSpawners()
  {
    foreach (HazardSpawner hS in myHazardSpawners)
    {
      hS.RecycleHazard();
    }
  }

  /// <summary>
  /// Pads motionPath to three lanes by repeating entries in order. For example, two paths [A,B]
  /// become [A,B,A].
  /// </summary>
  void MotionPathHACK()
  {
    if (motionPath.Length < 3)
    {
      MotionPath[] nP = new MotionPath[3];

      for (int i = 0; i < 3; i++)
      {
        nP[i] = motionPath[i % motionPath.Length];
      }

      motionPath = nP;
    }
  }

  /// <summary>
  /// Each spawner lands 0 to 190 units forward and up to 30 units to either side, with a decoration
  /// type from 0 to 2 (integer Random.Range excludes 3).
  /// </summary>
  void TestDecoSpawnCreator(int num)
  {
    for (int i = 0; i < num; i++)
    {
      GameObject spawnerObject = Instantiate(HACKspawnFab, transform.position, transform.rotation) as GameObject;
      spawnerObject.transform.position += spawnerObject.transform.forward * Random.Range(0f, 190f);
      spawnerObject.transform.position += spawnerObject.transform.right * Random.Range(-30f, 30f);
      spawnerObject.transform.parent = transform;

      DecorationSpawner dS = spawnerObject.GetComponent<DecorationSpawner>();

      dS.myType = (DecorationTypes)Random.Range(0, 3);

      dS.randomizeYRotation = dS.wiggleXRotation = dS.wiggleZRotation = dS.varySize = true;
    }
  }

  void SpawnItems()
  {
    for (int i = 0; i < 10; i++)
    {
      ItemTrigger iT = Instantiate(itemTriggers[0], iTween.PointOnPath(motionPath[1].controlPoints,i*10), Quaternion.identity) as ItemTrigger;
    }
  }

	/// <summary>
	/// Sets the art index and the materials together. ArtOn and OnDisable read currentArtStyle
	/// later, so it must be set before the section is enabled.
	/// </summary>
	public void PieceStyle(TrackStyle style)
	{
		currentStyleVariation = style;

    switch (currentStyleVariation)
    {
      case TrackStyle.Cave :
        currentArtStyle = 0;
        break;
      case TrackStyle.CaveOpen :
        currentArtStyle = 0;
        break;
      case TrackStyle.CaveLWall:
        currentArtStyle = 0;
        break;
      case TrackStyle.CaveRWall :
        currentArtStyle = 0;
        break;
      case TrackStyle.Field :
        currentArtStyle = 1;
        break;
      case TrackStyle.FieldGrown :
        currentArtStyle = 1;
        break;
      case TrackStyle.Forest :
        currentArtStyle = 2;
        break;
      case TrackStyle.ForestClear :
        currentArtStyle = 2;
        break;
      case TrackStyle.Mountain :
        currentArtStyle = 3;
        break;
    }

    MeshSwitch();
	}

	/// <summary>
	/// A style that matches no case, such as Default, leaves every mesh's materials as they are.
	/// </summary>
	public void MeshSwitch()
	{
		foreach(MeshRenderer mesh in meshes)
		{
			switch (currentStyleVariation)
			{
				case TrackStyle.Cave:
					mesh.materials = caveMats;
					break;
				case TrackStyle.CaveOpen:
					mesh.materials = caveMats;
					break;
				case TrackStyle.CaveLWall:
					mesh.materials = caveMats;
					break;
				case TrackStyle.CaveRWall:
					mesh.materials = caveMats;
					break;
				case TrackStyle.Field:
					mesh.materials = fieldMats;
					break;
				case TrackStyle.FieldGrown:
					mesh.materials = fieldMats;
					break;
				case TrackStyle.Forest:
					mesh.materials = forestMats;
					break;
				case TrackStyle.ForestClear:
					mesh.materials = forestMats;
					break;
				case TrackStyle.Mountain:
					mesh.materials = mountainMats;
					break;
			}
		}
	}

  void OnEnable()
  {
    // Only the first section enabled while trackStarted is false starts StartOff. The flag makes sure
    // this happens once.
    if (TrackManager.SharedInstance != null)
    {
      if (!AiGameManager.Instance.trackStarted)
      {
        AiGameManager.Instance.trackStarted = true;
        TrackManager.SharedInstance.StartCoroutine("StartOff");
      }
    }

    if (TrackManager.SharedInstance != null && !TrackManager.SharedInstance.start){
				startingPiece = true;
			}else{
				startingPiece = false;
			}


		// Static sections that are enabled during flying take the manager's current style rather
		// than their own.
		if (staticSection && AiGameManager.Instance.flying)
		{
			PieceStyle(TrackManager.SharedInstance.currentStyle);
		}
    StartCoroutine("ArtOn");
		// Subscribe to the AdvanceTrack message so that lower-level tracks can be
		// activated.
		Messenger<TrackSection, CurrentPathStatus>.AddListener
		(appMessages.GetMessageFor(appMessages.Messages.AdvanceTrack), this.RequestConnectingTracks);
	}

  /// <summary>
  /// The 0.5 second delay means the art appears after the section is enabled, not in the same
  /// frame.
  /// </summary>
  IEnumerator ArtOn()
  {
    yield return new WaitForSeconds(0.5f);

    if (artParents.Length > 0)
    {
      artParents[currentArtStyle].SetActive(true);
      artParents[currentArtStyle].SendMessage("ArtVariation", currentStyleVariation, SendMessageOptions.DontRequireReceiver);
    }
  }

	/// <summary>
	/// This turns off the parent at the current index. If currentArtStyle changes while the section
	/// is enabled, a different parent is turned off than the one ArtOn turned on.
	/// </summary>
	void OnDisable()
	{
    if (artParents.Length > 0)
    {
      artParents[currentArtStyle].SetActive(false);
    }
		// Unsubscribe from messages.
		Messenger<TrackSection, CurrentPathStatus>.RemoveListener
		(appMessages.GetMessageFor(appMessages.Messages.AdvanceTrack), this.RequestConnectingTracks);
	}

	public void TestGeneration()
	{
		StartCoroutine(TestGenEnum());
	}

	/// <summary>
	/// Maps the Moving path to the appropriate spline of the current trackSections
	/// motionPaths.
	/// </summary>
	/// <returns>The to section.</returns>
	/// <param name="moPath">Mo path.</param>
	public int PathToSection(int moPath)
	{
		// Maps the moving lane (0 to 2) to a motion path index. For example, sideL sends lane 0 to
		// 0 and lanes 1 and 2 to 1. A fork uses the lane directly; other curves always use 0.
		int trackInd = 0;

		switch(curveType)
		{
		case TrackCurves.Yjunction :
			trackInd = (moPath == 2) ? 1 : 0;
			break;
		case TrackCurves.fork :
			trackInd = moPath;
			break;
		case TrackCurves.sideL :
			trackInd = (moPath == 0) ? 0 : 1;
			break;
		case TrackCurves.sideR :
			trackInd = (moPath == 2) ? 1 : 0;
			break;
		default :
			trackInd = 0;
			break;
		}

		return trackInd;
	}

	/// <summary>
	/// Calls AdvanceTrack four times, each at the end of a separate frame.
	/// </summary>
	IEnumerator TestGenEnum()
	{
		yield return new WaitForEndOfFrame();
		TrackManager.SharedInstance.AdvanceTrack(null);
		yield return new WaitForEndOfFrame();
		TrackManager.SharedInstance.AdvanceTrack(null);
		yield return new WaitForEndOfFrame();
		TrackManager.SharedInstance.AdvanceTrack(null);
		yield return new WaitForEndOfFrame();
		TrackManager.SharedInstance.AdvanceTrack(null);
	}

	/// <summary>
	/// Finds the endpoints.
	/// </summary>
	public void FindEndpoints()
	{
		endPoints = gameObject.GetComponentsInChildren<endPointScript>();
	}

	/// <summary>
	/// Routine to fire off a request to each [frame alternating?] endpoint for 
	/// each trackSection to revieg potentially connectable pieces and recieve
	/// [a selection/an array of] potentially connectable trackSections.
	/// </summary>
	/// <param name="upstreamSection">Upstream section.</param>
	/// <param name="pathStatus">Current path status.</param>
  public void RequestConnectingTracks(TrackSection upstreamSection, CurrentPathStatus pathStatus)
  {
    // Each section builds its downstream pieces once, and never while flagged for recycling. The
    // AdvanceTrack broadcast reaches every section, so only the sender's downstream sections (or
    // all of them when the upstream is null) respond.
    if (!CreatedDownstreamTracks && !FlaggedForRecycling)
    {
      if (upstreamSection == null || upstreamSection.FindDownstreamSections().Contains(this))
      {
        CreatedDownstreamTracks = true;
        nextTrack = new TrackSection[endPoints.Length];
        GameObject newSection = null;
        // During a transition endpoint 0 takes the transition piece; the other endpoints, and
        // endpoint 0 when no transition piece is found, take the normal selection.
        if (pathStatus == CurrentPathStatus.Transition)
        {
          newSection = endPoints[0].SelectConnectingSection(pathStatus);
          if (newSection)
          {
            TrackManager.SharedInstance.GenerateFollowingTrackSection(endPoints[0].transform, newSection);
            nextTrack[0] = newSection.GetComponent<TrackSection>();
            nextTrack[0].UpstreamPath = this;
          }
          pathStatus = CurrentPathStatus.Run;
        }
        {
          for (int i = nextTrack[0] != null ? 1 : 0; i < endPoints.Length; i++)
          {
            newSection = endPoints[i].SelectConnectingSection(pathStatus);
            // Picks again while the curve is in temporaryForbiddenCurves, up to
            // maxNewTrackSectionAttempts times. After that the last pick is used even if it is
            // still forbidden.
            for (int iter = 0; iter < TrackManager.SharedInstance.maxNewTrackSectionAttempts && newSection && temporaryForbiddenCurves.Contains(newSection.GetComponent<TrackSection>().curveType); iter++)
            {
              newSection = endPoints[i].SelectConnectingSection(pathStatus);
            }
            if (newSection)
            {
              TrackManager.SharedInstance.GenerateFollowingTrackSection(endPoints[i].transform, newSection);
              nextTrack[i] = newSection.GetComponent<TrackSection>();
              nextTrack[i].UpstreamPath = this;

              // If the endpoint explicitly holds on to them, the connected section will have either
              // add or replace the currently secondary forbidden curves.
              if (endPoints[i].secondaryForbiddenCurves.Length > 0)
              {
                // Replaces the child's forbidden list rather than adding to it.
                nextTrack[i].temporaryForbiddenCurves = new List<TrackCurves>(endPoints[i].secondaryForbiddenCurves);
              }
            }
            else
            {
              Debug.LogWarning("No useable following section found for: " + endPoints[i].gameObject);
            }
          }
        }
      }
    }
  }

  public void SetTrackParameters()
  {
    // Tokens are tested with string.Contains on this list, so any token that is a substring of it
    // matches. If no token matches, s stays 0.
    string keywords = "3c,1l,1c,1r,2l,2r";
    string[] goName = name.Split('_');
    int s = 0;
    for (int i = 0; i < goName.Length; i++)
    {
      if (keywords.Contains(goName[i].ToLower()))
      {
        s = i;
        break;
      }
    }
    // With the name "X_1l_straight_1c", s=1: starting 1l, curve straight, endpoints 1c (four
    // tokens = s+3). "X_3c_fork" has no third token, so the curve token "fork" also sets the
    // endpoints.
    SetStartingPaths(goName[s]);
    SetCurveTypes(goName[s + 1]);
    if (goName.Length == s + 3)
    {
      SetEndpointsParameters(goName[s + 2]);
    }
    else
    {
      SetEndpointsParameters(goName[s + 1]);
    }
  }

  private void SetStartingPaths(string paths)
  {
    switch (paths.ToLower())
    {
      case "3c":
        startingPaths = PathTypes.three;
        break;
      case "1l":
        startingPaths = PathTypes.oneLeft;
        break;
      case "1c":
        startingPaths = PathTypes.oneCenter;
        break;
      case "1r":
        startingPaths = PathTypes.oneRight;
        break;
      case "2l":
        startingPaths = PathTypes.twoLeft;
        break;
      case "2r":
        startingPaths = PathTypes.twoRight;
        break;
    }
  }

  private void SetCurveTypes(string curve)
  {
    switch (curve.ToLower())
    {
      case "straight":
        curveType = TrackCurves.straight;
        break;
      case "curvel":
        curveType = TrackCurves.curveL;
        break;
      case "curver":
        curveType = TrackCurves.curveR;
        break;
      case "sidel":
        curveType = TrackCurves.sideL;
        break;
      case "sider":
        curveType = TrackCurves.sideR;
        break;
      case "trans":
        curveType = TrackCurves.trans;
        break;
      case "yjunction":
        curveType = TrackCurves.Yjunction;
        break;
      case "fork":
        curveType = TrackCurves.fork;
        break;
      case "cliff":
        curveType = TrackCurves.cliff;
        break;
      case "tjunction":
        curveType = TrackCurves.Tjunction;
        break;
      case "turnl":
        curveType = TrackCurves.turnL;
        break;
      case "turnr":
        curveType = TrackCurves.turnR;
        break;
    }
  }

  private void SetEndpointsParameters(string endPath)
  {
    // Endpoints are looked up lazily the first time, when they were not assigned.
    if (endPoints.Length == 0)
    {
      FindEndpoints();
    }
    if (endPoints.Length == 0)
    {
      Debug.Log("missing endpoints");
      return;
    }
    switch (endPath.ToLower())
    {
      case "3c":
        endPoints[0].pathTypeConnectable = PathTypes.three;
        break;
      case "1l":
        endPoints[0].pathTypeConnectable = PathTypes.oneLeft;
        break;
      case "1c":
        endPoints[0].pathTypeConnectable = PathTypes.oneCenter;
        break;
      case "1r":
        endPoints[0].pathTypeConnectable = PathTypes.oneRight;
        break;
      case "2l":
        endPoints[0].pathTypeConnectable = PathTypes.twoLeft;
        break;
      case "2r":
        endPoints[0].pathTypeConnectable = PathTypes.twoRight;
        break;
      case "fork":
        // Multi-exit pieces are matched by endpoint child name ("endpoint_0" to "endpoint_2").
        // Endpoints with other names keep their current pathTypeConnectable.
        foreach (endPointScript e in endPoints)
        {
          switch (e.name.ToLower())
          {
            case "endpoint_0":
              e.pathTypeConnectable = PathTypes.oneLeft;
              break;
            case "endpoint_1":
              e.pathTypeConnectable = PathTypes.oneCenter;
              break;
            case "endpoint_2":
              e.pathTypeConnectable = PathTypes.oneRight;
              break;
            default:
              break;
          }
        } break;
      case "sidel":
        foreach (endPointScript e in endPoints)
        {
          switch (e.name.ToLower())
          {
            case "endpoint_0":
              e.pathTypeConnectable = PathTypes.oneLeft;
              break;
            case "endpoint_1":
              e.pathTypeConnectable = PathTypes.twoRight;
              break;
            default:
              break;
          }
        } break;
      case "sider":
        foreach (endPointScript e in endPoints)
        {
          switch (e.name.ToLower())
          {
            case "endpoint_1":
              e.pathTypeConnectable = PathTypes.twoLeft;
              break;
            case "endpoint_2":
              e.pathTypeConnectable = PathTypes.oneRight;
              break;
            default:
              break;
          }
        } break;
      case "yjunction":
        foreach (endPointScript e in endPoints)
        {
          switch (e.name.ToLower())
          {
            case "endpoint_0":
              e.pathTypeConnectable = PathTypes.oneLeft;
              break;
            case "endpoint_2":
              e.pathTypeConnectable = PathTypes.oneRight;
              break;
            default:
              break;
          }
        } break;
      default:
        break;
    }
  }

  /// <summary>
  /// Swaps a section's motion path and stores the "normal path" for that track section
  /// in case it is reused again later. This will preserve any physical connectivity
  /// while allowing for changes in track path.
  /// </summary>
  /// <param name="swapPath">Swap path.</param>
  /// <param name="laneNumber">Lane number.</param>
  public void SwapInPath(MotionPath swapPath, int laneNumber)
  {
    motionPath[laneNumber] = swapPath;
  }

	/// <summary>
	/// Routine to put a trackSection's motion paths back to their defauly values
	/// from their preserved path values.
	/// </summary>
	/// <param name="laneNumber">Lane number.</param>
	public void RestorePath(int laneNumber)
	{
		motionPath[laneNumber] = preservedPaths[laneNumber];
	}

	/// <summary>
	/// Simple routine to restore all a trackSection's paths to their preserved
	/// default values.
	/// </summary>
	public void RestoreAllPaths()
	{
		for (int i = 0; i < motionPath.Length; i++)
		{
			RestorePath(i);
		}
	}

	/// <summary>
	/// Resets the recycling status to 0.
	/// </summary>
	public void ResetRecyclingStatus()
	{
		// Recurses through the whole downstream tree.
		recyclingStage = 0;
		if(nextTrack != null)
		{
			foreach(TrackSection tS in nextTrack)
			{
				if (tS) tS.ResetRecyclingStatus();
			}
		}
	}

  /// <summary>
  /// Each call spreads to every neighbour except the caller, so the wave never goes back the way it
  /// came. A section is recycled once it has been reached more than upStreamPreserveNumber times.
  /// </summary>
  public void AdvanceRecycling(TrackSection preserveSection)
  {
    if (nextTrack != null)
    {
      foreach (TrackSection tS in nextTrack)
      {
        if (tS && tS != preserveSection)
        {
          tS.AdvanceRecycling(this);
        }
      }
    }

    if (UpstreamPath != null)
    {
      if (UpstreamPath != preserveSection)
      {
        UpstreamPath.AdvanceRecycling(this);
      }
    }
    recyclingStage++;
    // If I get through all the elses, I can be recycled.
    if (recyclingStage > TrackManager.SharedInstance.upStreamPreserveNumber && !FlaggedForRecycling)
    {
      StartCoroutine(RecycleMe(TrackManager.SharedInstance.trackSectionDestroyTimer));
    }
  }

  /// <summary>
  /// The flag is set before the wait. This stops AdvanceRecycling from starting a second RecycleMe
  /// and makes RequestConnectingTracks ignore the section meanwhile.
  /// </summary>
  IEnumerator RecycleMe(float timeToRecycle)
  {
    CycleDecorations(false);
    FlaggedForRecycling = true;
    yield return new WaitForSeconds(timeToRecycle);
    ResetHazardSpawners();
    MakeReadyForDeployment();
    FlaggedForRecycling = false;
  }
  
	/// <summary>
	/// Unlike MakeReadyForDeployment, this leaves DeployedTrackPieces and the downstream sections'
	/// upstream links as they are.
	/// </summary>
	public void MakeCloneReady()
	{
		// Only placed sections are cloned: the source's hazards and decorations came along (from a
		// clone made earlier in the same frame, copies still waiting for Destroy too), and none of
		// them belongs to a pool. They leave the hierarchy at once, so neither this clone nor a
		// clone made from it keeps them.
		var copies = new List<Transform>();
		foreach (Hazard h in GetComponentsInChildren<Hazard>(true)) copies.Add(h.transform);
		foreach (DecorationSpawner dS in GetComponentsInChildren<DecorationSpawner>(true))
		{
			foreach (Transform t in dS.transform) copies.Add(t);
			dS.myDecoration = null;
		}
		foreach (HazardSpawner hS in myHazardSpawners) hS.myHazard = null;
		foreach (Transform t in copies)
		{
			t.gameObject.SetActive(false);
			t.parent = null;
			Destroy(t.gameObject);
		}
		RestoreAllPaths();
		temporaryForbiddenCurves.Clear();
		CreatedDownstreamTracks = false;
		IsPlaced = false;
		gameObject.SetActive(false);
		nextTrack = null;
		UpstreamPath = null;
		recyclingStage = 0;
	}

	/// <summary>
	/// Recivled/recycled the current trackSection for redeploymant: should be
	/// callable from the prefab or instance if the prefab in general
	/// </summary>
	public void MakeReadyForDeployment()
	{
		RestoreAllPaths();
    TrackManager.SharedInstance.DeployedTrackPieces.Remove(gameObject);
		temporaryForbiddenCurves.Clear();
		CreatedDownstreamTracks = false;
		if (nextTrack != null)
		{
			// Downstream sections lose their upstream link, so later AdvanceRecycling calls do not
			// reach back into this recycled section.
			foreach(TrackSection tS in nextTrack)
			{
				if (tS) tS.UpstreamPath = null;
			}
		}
    // Static sections stay marked as placed.
    if(!staticSection)
    {
       IsPlaced = false;
    }
		
		gameObject.SetActive(false);
		nextTrack = null;
		UpstreamPath = null;
		recyclingStage = 0;
	}

	/// <summary>
	/// Recurses through all a trackSection's downstream connections and returns a 
	/// list of them.
	/// </summary>
	/// <returns>The downstream sections.</returns>
	public List<TrackSection> FindDownstreamSections()
	{
		// A leaf returns null. AddRange(null) then throws, and the empty catch swallows it, so
		// leaves add nothing.
		if (nextTrack == null)
		{
			return null;
		}
		List<TrackSection> next = new List<TrackSection>(nextTrack);
    foreach (TrackSection tS in nextTrack)
    {
      try
      {
        next.AddRange(tS.FindDownstreamSections());
      }
      catch
      {
        // Do nothing.
      }
    }

		return next;
	}

	public bool IsPlaced
	{
		get { return isPlaced; }
		// Every set to true spawns decorations again, even when the section was already placed.
		set { if (value)
      {

        CycleDecorations();
      }
      isPlaced = value;
    }
	}
	public bool FlaggedForRecycling
	{
		get { return flaggedForRecycling; }
		set { flaggedForRecycling = value; }
	}

	public bool CreatedDownstreamTracks
	{
		get { return createdDownstreamTracks; }
		set { createdDownstreamTracks = value; }
	}
	
	public TrackSection UpstreamPath
	{
		get { return upstreamPath; }
		set { upstreamPath = value; }
	}
}
