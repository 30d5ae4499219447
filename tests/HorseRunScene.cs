// The "HorseRun" scene built in code: its managers, the runner, and a track of straight three-lane pieces
// with their lanes, endpoints, hazard and decoration spots, as the scene file would hold them.
using System.Linq;
using UnityEngine;

/// <summary>
/// Build fills every field, so a test can drive the run through these references and inspect the
/// managers, the runner, the camera and the built track pieces.
/// </summary>
class HorseRunScene
{
	public AiGameManager Game;
	public Distance Distance;
	public ScoreManager Score;
	public ItemManager Items;
	public HazardManager Hazards;
	public UI_IngameManager Ui;
	public VehicleController Runner;
	public FollowMotionPath Follower;
	public VehicleCameraFollow Camera;
	public TrackManager Track;
	public GameObject[] Pieces;
	/// <summary>
	/// Length of one piece along local z: lanes run from 0 to 100, endpoints sit at 100 and the
	/// hazard spot at half of it, 50.
	/// </summary>
	public const float PieceLength = 100f;

	/// <summary>A straight piece: three lanes 3 apart along local z, an endpoint at its end (a Y junction has two),
	/// a hazard spot halfway.</summary>
	public static GameObject Piece(string name, string tag, bool isStatic, HazardTrack hazardTrack = HazardTrack.ThreeLanes, TrackCurves curve = TrackCurves.straight)
	{
		// The root object is never turned on here; Build turns on the track pieces and the
		// transition itself, and a start piece only in fly mode.
		var go = Scene.Make(name, tag);
		var lanes = new MotionPath[3];
		for (int i = 0; i < 3; i++)
		{
			lanes[i] = Scene.Add<MotionPath>(Scene.Make("Lane" + i, parent: go.transform).On());
			// Lanes 0, 1 and 2 get x = -3, 0 and 3, so lane 1 is the centre line, the same index
			// later given as safePath.
			float x = (i - 1) * 3f;
			lanes[i].controlPoints = new[] { new Vector3(x, 0, 0), new Vector3(x, 0, PieceLength / 2), new Vector3(x, 0, PieceLength) };
		}
		// A Y junction gets two endpoints and every other curve one; all of them sit at the same
		// spot, the far end of the piece at local z = 100.
		var endpoints = Enumerable.Range(0, curve == TrackCurves.Yjunction ? 2 : 1).Select(i =>
		{
			var end = Scene.Make("endpoint_" + i, parent: go.transform);
			end.transform.localPosition = new Vector3(0, 0, PieceLength);
			var endpoint = Scene.Add<endPointScript>(end, e => e.pathTypeConnectable = PathTypes.three);
			end.On();
			return endpoint;
		}).ToArray();
		var spot = Scene.Make("HazardSpot", parent: go.transform);
		spot.transform.localPosition = new Vector3(0, 0, PieceLength / 2);
		// The hazard spot gets empty exclusion lists rather than null ones, and is set to the
		// hazardTrack passed in, three lanes by default.
		Scene.Add<HazardSpawner>(spot, h => { h.trackType = hazardTrack; h.notAllowedHazards = new(); h.notAllowedGoodHazards = new(); });
		spot.On();
		var deco = Scene.Make("DecoSpot", parent: go.transform);
		// At x = 8 the decoration spot lies outside the outermost lane at x = 3.
		deco.transform.localPosition = new Vector3(8, 0, 20);
		// Each of the three decorations is a fresh object registered through Host.Prefab.
		Scene.Add<DecorationSpawner>(deco, d => d.decorations = new[] { Host.Prefab(Scene.Make("Tree")), Host.Prefab(Scene.Make("Rock")), Host.Prefab(Scene.Make("Bush")) });
		deco.On();
		Scene.Add<TrackSection>(go, s =>
		{
			s.motionPath = lanes; s.endPoints = endpoints; s.startingPaths = PathTypes.three; s.endingPaths = PathTypes.three;
			s.curveType = curve; s.staticSection = isStatic; s.safePath = 1;
		});
		// Wired only once the callback above has set the section's lanes, endpoints and path
		// types.
		Scene.Wire(go.GetComponent<TrackSection>());
		return go;
	}

	/// <summary>
	/// Defaults give four straight track pieces, no hazards and a run speed of 20. Managers found
	/// through an existing instance are reused, so a second Build in the same host keeps them;
	/// HazardManager, UI_IngameManager, ItemManager and SocialHandler are made anew on every call.
	/// </summary>
	public static HorseRunScene Build(int trackPieces = 4, float hazardProbability = 0f, float runSpeed = 20f, bool fly = false, TrackCurves curve = TrackCurves.straight)
	{
		var s = new HorseRunScene();
		Host.RegisterLevel("Splash");
		Host.RegisterLevel("HorseRun");
		// The audio manager's object receives eight AudioSource components.
		if (!AudioManager.SharedInstance) Scene.Screen<AudioManager>("AudioManager", a => { for (int i = 0; i < 8; i++) a.gameObject.AddComponent<AudioSource>(); });
		if (!MusicManager.Instance) Scene.Screen<MusicManager>("MusicManager", m =>
		{
			var row = Scene.Make("SongRow");
			m.SongPrefab = Scene.Wire(Scene.Add<UI_SongPrefab>(row));
			// The song row is registered as a prefab only after its UI_SongPrefab has been wired.
			Host.Prefab(row);
			m.MenuMusic = new Song { Name = "MENU_SONG", DisplayName = "Menu", Artist = "", unlockedByDefault = true };
			m.Playlist = new[] { new Song { Name = "FREE_AT_LAST_NORMAL", DisplayName = "Free", Artist = "", unlockedByDefault = true }, new Song { Name = "DIE_YOUNG_ORCH", DisplayName = "Die Young", Artist = "" } };
		});
		s.Game = AiGameManager.Instance ? AiGameManager.Instance : Scene.Screen<AiGameManager>("AiGameManager", g =>
		{
			g.startTargetPos = new Vector3[10]; g.startTargetRot = new Vector3[10];
			// Base and current speed both start at runSpeed.
			g.baseSpeed = g.currentSpeed = runSpeed;
			// Sixteen art change distances and the hazard start distance are all 100000, far past
			// a default track of four 100-long pieces.
			g.artChangeDistances = Enumerable.Repeat(100000, 16).ToArray();
			g.hazardStartDistance = 100000;
			float[] levels = { 5f, 6f, 7f };
			// One levels array backs the score and gem multiplier lengths and, on the next line,
			// the shield, speed and magnet lengths; a change to one of its elements therefore
			// shows in all five ranges.
			g.scoreMultiplierRange = new[] { 2f, 3f, 4f }; g.scoreMultiplierLengthRange = g.gemMultiplierLengthRange = levels;
			g.gemMultiplierRange = new[] { 2f, 3f, 4f }; g.shieldLengthRange = g.speedLengthRange = g.magnetLengthRange = levels;
			g.magnetNumRange = new[] { 1, 2, 3 };
			var banner = Scene.Make("AdBanner", parent: g.transform);
			Scene.Add<AdBanner>(banner);
			g.AdBanner = banner.On();
		});
		s.Distance = Distance.Instance ? Distance.Instance : Scene.Screen<Distance>("Distance");
		s.Score = ScoreManager.Instance ? ScoreManager.Instance : Scene.Screen<ScoreManager>("ScoreManager");
		// hazardProbability reaches the manager unchanged, 0 by default, with shouldManageProb
		// set.
		s.Hazards = Scene.Screen<HazardManager>("HazardManager", h =>
		{
			h.shouldManageProb = true;
			h.hazardSpawnProbability = hazardProbability;
			var wall = Scene.Make("WallHazard", parent: h.transform);
			Scene.Add<Hazard>(wall, z => { z.trackType = HazardTrack.ThreeLanes; z.centerWall = true; });
			// The trigger child is tagged WallTrig and is turned on before its parent wall.
			var trig = Scene.Make("WallTrig", "WallTrig", wall.transform);
			Scene.Add<BoxCollider>(trig); Scene.Add<HitTrigger>(trig);
			trig.On(); wall.On();
		});
		s.Ui = Scene.Screen<UI_IngameManager>("UI_IngameManager");
		s.Items = Scene.Screen<ItemManager>("ItemManager", i => i.gameObject.tag = "ItemManager");
		if (!AssetBundleDownloader.Instance) Scene.Screen<AssetBundleDownloader>("AssetBundleDownloader");
		Scene.Screen<SocialHandler>("SocialHandler");

		var horse = Scene.Make("Horse", "Player");
		Scene.Add<Rigidbody>(horse); Scene.Add<BoxCollider>(horse);
		var animator = Scene.Add<Animator>(Scene.Make("HorseModel", parent: horse.transform).On());
		var rider = Scene.Add<Animator>(Scene.Make("AiModel", parent: horse.transform));
		// The follower starts paused; StartRun is what unpauses it.
		s.Follower = Scene.Add<FollowMotionPath>(horse, f => f.paused = true);
		// The runner is made after the follower because its callback stores the follower as
		// motionFollow; the back reference Follower.vehicle is set right after.
		s.Runner = Scene.Add<VehicleController>(horse, v =>
		{
			v.controlType = VehicleController.ControlType.TikiRun; v.motionFollow = s.Follower;
			// Both the vehicle and horse animators point at the one Animator on HorseModel.
			v.vehicleAnimator = v.horseAnimator = animator;
			v.aiAnimator = rider;
			v.vehicleMesh = Scene.Make("HorseMesh", parent: horse.transform).On();
			Scene.Add<Animation>(v.vehicleMesh);
		});
		s.Follower.vehicle = s.Runner;
		Scene.Wire(s.Runner);
		var cam = Scene.Make("Main Camera", "MainCamera");
		Scene.Add<Camera>(cam);
		s.Camera = Scene.Add<VehicleCameraFollow>(cam, c => c.target = horse.transform);
		Scene.Wire(s.Camera);
		s.Runner.camFollow = s.Camera;
		s.Runner.cam = cam;

		var track = Scene.Make("TrackManager");
		s.Track = Scene.Add<TrackManager>(track, t =>
		{
			t.transNames = Enumerable.Range(0, 10).Select(i => "Trans" + i).ToArray();
			// Holds the game manager's array itself, not a copy.
			t.artChangeDistances = s.Game.artChangeDistances;
			t.startPieces = Enumerable.Range(0, 10).Select(i => Piece("Start" + i, "Untagged", true)).ToArray();
			t.fly = fly;
			// In fly mode the last of the ten start pieces is turned on and becomes the start
			// path; otherwise no start piece is turned on in Build.
			if (fly) t.startPath = t.startPieces[9].On().GetComponent<TrackSection>();
		});
		Scene.Wire(s.Track);
		// Piece 0 with the default curve is named Track_3c_straight_0.
		s.Pieces = Enumerable.Range(0, trackPieces).Select(i => Piece("Track_3c_" + curve + "_" + i, "TrackPiece", false, curve: curve)).ToArray();
		// Named Trans0, the first of the track manager's transNames, and tagged TransitionPiece.
		var transition = Piece("Trans0", "TransitionPiece", false);

		horse.On();
		cam.On();
		track.On();
		foreach (var p in s.Pieces.Append(transition)) p.On();
		return s;
	}

	/// <summary>The title screen's start: the runner, the path and the distance counter go.</summary>
	public void StartRun()
	{
		// The follower and the distance counter are unpaused before the game manager's StartGame
		// runs.
		Follower.Unpause();
		Distance.Unpause();
		Game.StartGame();
	}
}
