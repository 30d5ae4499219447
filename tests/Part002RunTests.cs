/*
 * Drives the horse run: track generation and recycling, lane moves, jumps and slides,
 * distance-based speed and hazard settings, hazards and shields, stage changes with music, items,
 * revives, the crane flight, the chase camera and mesh combining. Tests build a scene with
 * HorseRunScene.Build and usually let it run half a second before StartRun. They then feed swipes,
 * touches and clicks through EasyTouch and Host and read state off the scene's components. Item
 * builds pickup prefabs that other tests reuse, and most tests check Scene.NoErrors last.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class Part002RunTests
{
	public Part002RunTests() { Host.Reset(); }

	/// <summary>
	/// Each swipe is followed by 0.1 s of frames so it is handled before the test's next input.
	/// </summary>
	static void Swipe(EasyTouch.SwipeType type)
	{
		EasyTouch.Swipe(type);
		Host.Run(0.1f);
	}

	[Fact]
	public void TrackIsGeneratedAheadOfTheStartPieceCloningWhenNoneIsFree()
	{
		// With a single spare piece the generator soon has none free and must clone; probability
		// 1, start distance 0 and hazardsOff false let a hazard appear in the first sections.
		var scene = HorseRunScene.Build(trackPieces: 1, hazardProbability: 1f);
		scene.Game.hazardStartDistance = 0;
		scene.Game.hazardsOff = false;
		Host.Run(0.5f);
		Scene.NoErrors();
		// The active start path is start piece 9, and piece 0 has been switched off.
		Assert.Same(scene.Track.startPieces[9].GetComponent<TrackSection>(), scene.Track.startPath);
		Assert.False(scene.Track.startPieces[0].activeSelf);
		Assert.True(scene.Track.DeployedTrackPieces.Count >= 4, "the start piece and the sections placed after it");
		Assert.True(scene.Track.trackPieces.Count(p => p.name.EndsWith("(Clone)")) >= 2, "pieces are cloned when the pool has none free");
		var section = scene.Track.startPath;
		// The track is straight here, so section i after the start sits at z = i × PieceLength,
		// for example the third at 3 × PieceLength.
		for (int i = 1; i <= 3; i++)
		{
			section = section.nextTrack[0];
			Assert.Equal(new Vector3(0, 0, i * HorseRunScene.PieceLength), section.transform.position);
		}

		scene.StartRun();
		Host.Run(2.5f);
		// The section under the only hazard is a live section carrying a hazard and decorations,
		// which the clone checks below start from.
		var source = Object.FindObjectsOfType<Hazard>().Single().currentTrack;
		var clone = scene.Track.CloneTrackSection(source.gameObject);
		clone.SetActive(true);
		// A clone of a clone is checked the same way as the first clone.
		var cloneOfClone = scene.Track.CloneTrackSection(clone);
		Host.Step();
		foreach (var c in new[] { clone, cloneOfClone })
		{
			// The true flag includes inactive children, so even a hidden Hazard would fail;
			// decoration spawners must come out with no children.
			Assert.Empty(c.GetComponentsInChildren<Hazard>(true));
			Assert.All(c.GetComponentsInChildren<DecorationSpawner>(true), d => Assert.Empty(d.transform));
		}
		// Only the original wall hazard remains after both clones and a frame.
		Assert.Equal(1, Scene.Count("WallHazard"));
	}

	[Fact]
	public void SectionsBehindTheRunnerAreRecycledAndPlacedAgain()
	{
		// Four pooled pieces and 45 s at 0.05 s steps carry the runner past 850 units, far more
		// track than the pool holds, so sections have to be reused.
		var scene = HorseRunScene.Build(trackPieces: 4);
		Host.Run(0.5f);
		scene.StartRun();
		Host.Run(45f, 0.05f);
		Assert.True(scene.Runner.transform.position.z > 850f);
		Assert.False(scene.Track.startPath.gameObject.activeSelf, "the start piece was recycled");
		// Fewer than nine pieces in total shows reuse rather than endless cloning.
		Assert.True(scene.Track.trackPieces.Length < 9, "the run went past more sections than were ever made");
		Assert.InRange(scene.Track.DeployedTrackPieces.Count, 3, 8);
		Scene.NoErrors();
	}

	[Fact]
	public void RunnerChangesLanesUnlessWalledJumpsAndSlides()
	{
		var scene = HorseRunScene.Build();
		scene.Runner.mechanimRig = true;
		scene.Runner.dodgeTime = 0.3f;
		scene.Runner.vehicleAnimator.state = "Idle";
		// The run loop clip is registered by name; the assertion below looks for it on the
		// AudioManager's sources.
		Host.RegisterResource("SFX_Run_runHorse", AudioClip.Blank("SFX_Run_runHorse"));
		Host.Run(0.5f);
		scene.StartRun();
		Host.Run(0.5f);
		Assert.Contains(AudioManager.SharedInstance.GetComponents<AudioSource>(), c => c.isPlaying && c.clip.name == "SFX_Run_runHorse");
		// From the middle lane 1 a left swipe reaches lane 0 at x -3 to one decimal, so lanes are
		// 3 units apart in x.
		Swipe(EasyTouch.SwipeType.Left);
		Host.Run(1f);
		Assert.Equal(0, scene.Follower.laneNum);
		Assert.Equal(-3f, scene.Runner.transform.position.x, 1);
		// Two right swipes 0.3 s apart cross from lane 0 to lane 2 at x 3.
		Swipe(EasyTouch.SwipeType.Right);
		Host.Run(0.3f);
		Swipe(EasyTouch.SwipeType.Right);
		Host.Run(1f);
		Assert.Equal(2, scene.Follower.laneNum);
		Assert.Equal(3f, scene.Runner.transform.position.x, 1);
		// With centerWall set, the left swipe is refused at once and the lane stays 2.
		scene.Follower.centerWall = true;
		Swipe(EasyTouch.SwipeType.Left);
		Assert.Equal(2, scene.Follower.laneNum);
		scene.Follower.centerWall = false;
		Host.Run(0.3f);
		// After this Swipe with a false second argument and one more left swipe the runner ends in
		// lane 1, so only one of the two moves it.
		EasyTouch.Swipe(EasyTouch.SwipeType.Left, false);
		Host.Run(0.5f);
		Swipe(EasyTouch.SwipeType.Left);
		Host.Run(1f);
		Assert.Equal(1, scene.Follower.laneNum);

		// jumping is set as soon as the up swipe is handled and cleared again within 2 s.
		Swipe(EasyTouch.SwipeType.Up);
		Assert.True(scene.Runner.jumping);
		Host.Run(2f);
		Assert.False(scene.Runner.jumping);
		// A down swipe starts the slide, and its dust effect must be emitting during it.
		Swipe(EasyTouch.SwipeType.Down);
		Assert.True(scene.Runner.sliding);
		Assert.True(scene.Runner.downFX.emitting, "the slide's dust runs in the slide state");
		Scene.NoErrors();
	}

	[Fact]
	public void DistanceRaisesSpeedDifficultyAndSwitchesHazards()
	{
		var scene = HorseRunScene.Build();
		// Speed-up at 50, hazards from 30, medium difficulty from 80, and a hazard chance of 0.1
		// from 0, 0.5 from 20 and 0.9 from 60.
		scene.Game.speedUpDist = 50;
		scene.Game.hazardStartDistance = 30;
		scene.Game.difficultyMediumDistance = 80;
		scene.Game.hazardProbDistances = new[] { 0, 20, 60 };
		scene.Game.hazardProbAmounts = new[] { 0.1f, 0.5f, 0.9f };
		Host.Run(0.5f);
		// Before the run, hazards are off and distance is 0.
		Assert.True(scene.Game.hazardsOff);
		Assert.Equal(0f, scene.Distance.count);
		scene.StartRun();
		// After 2 s the count reads 40: past 30, so hazards are on, and inside the 20 to 60
		// bracket, so the chance is 0.5.
		Host.Run(2f);
		Assert.Equal(40f, scene.Distance.count, 0);
		Assert.False(scene.Game.hazardsOff, "hazards start at hazardStartDistance");
		Assert.Equal(0.5f, scene.Hazards.hazardSpawnProbability);
		// One more second passes the 50 speed-up: speed reads 40 and hazards are off for a
		// stretch.
		Host.Run(1f);
		Assert.Equal(40f, scene.Runner.currentSpeed);
		Assert.True(scene.Game.hazardsOff, "each speed-up gives a hazard-free stretch");
		// Two seconds later hazards are back and difficulty is Medium, past 80.
		Host.Run(2f);
		Assert.False(scene.Game.hazardsOff);
		Assert.Equal(Difficulty.Medium, scene.Hazards.currentDifficulty);
		// The assertion runs before each of three steps, so the 0.9 chance of the bracket from 60
		// must hold across frames.
		for (int i = 0; i < 3; i++, Host.Step()) Assert.Equal(0.9f, scene.Hazards.hazardSpawnProbability);
		Scene.NoErrors();
	}

	[Fact]
	public void HazardsArePlacedLockLanesAndKillUnlessShielded()
	{
		// Shield level 0 fixes the level at which the shield pickup below works.
		PlayerPrefs.SetInt("ShieldLevel", 0);
		var scene = HorseRunScene.Build(hazardProbability: 1f);
		scene.Game.hazardStartDistance = 0;
		scene.Game.hazardsOff = false;
		Host.Run(0.5f);
		scene.StartRun();
		Host.Run(2.5f);
		var hazard = Object.FindObjectsOfType<Hazard>().Single();
		// The hazard is placed on its section and active.
		Assert.True(hazard.IsPlaced && hazard.gameObject.activeSelf);
		// The hazard sits under a HazardSpawner whose myHazard points back at it.
		var spawner = hazard.transform.parent.GetComponent<HazardSpawner>();
		Assert.Same(hazard, spawner.myHazard);
		// As the runner nears, the hazard walls off its lane, seen through centerWall, within 10
		// s.
		Assert.True(Host.RunUntil(() => scene.Follower.centerWall, 10f), "the hazard walls off its lane as the runner nears");

		// Touch takes the item first here, while the hits below take the runner first and the
		// hazard's HitTrigger second.
		Host.Touch(Object.Instantiate(Part002StageAndItemTests.Item(global::Item.ItemType.Shield)) as GameObject, scene.Runner.gameObject);
		Host.Touch(scene.Runner.gameObject, hazard.GetComponentInChildren<HitTrigger>().gameObject);
		// A first hit under a shield keeps distance running and uses up the shield.
		Assert.True(scene.Distance.running, "a shielded hit is survived");
		Assert.False(scene.Runner.shieldOn, "and breaks the shield");
		// A second hit with no shield stops distance and pauses the follower, and the end screen
		// is in within 2 s.
		Host.Touch(scene.Runner.gameObject, hazard.GetComponentInChildren<HitTrigger>().gameObject);
		Assert.False(scene.Distance.running);
		Assert.True(scene.Follower.paused);
		Host.Run(2f);
		Assert.True(scene.Ui.EndScreenTween.entered);
		Scene.NoErrors();
	}
}

/// <summary>
/// Covers stage changes, item pickups, revives and the crane flight.
/// </summary>
public class Part002StageAndItemTests
{
	public Part002StageAndItemTests() { Host.Reset(); }

	[Fact]
	public void StagesChangeArtFogSongAndCheckpointByDistance()
	{
		// The stage song is registered at 120 s so it is still playing through the checks below.
		Host.RegisterResource("DIE_YOUNG_ORCH", AudioClip.Blank("DIE_YOUNG_ORCH", 120f));
		var scene = HorseRunScene.Build(curve: TrackCurves.Yjunction);
		// The first art change moves to distance 60 so it comes within seconds.
		scene.Track.artChangeDistances[0] = 60;
		Host.Run(0.5f);
		// No song plays before the run starts.
		Assert.Null(MusicManager.Instance.AmIPlaying());
		Assert.Equal(TrackStyle.Field, scene.Track.currentStyle);
		scene.StartRun();
		// The right swipe before running puts the runner in lane 2 for the fork.
		EasyTouch.Swipe(EasyTouch.SwipeType.Right);
		// After 3.2 s art 1 is reached: checkpoint 1 is saved, song 1 is unlocked and the path
		// heads for the transition.
		Host.Run(3.2f);
		Assert.Equal(1, scene.Track.currentArtNum);
		Assert.Equal(1, PlayerPrefs.GetInt("Checkpoint"));
		Assert.True(MusicManager.Instance.Playlist[1].unlocked);
		Assert.Equal(CurrentPathStatus.MovingToTransition, scene.Track.currentPath);
		Assert.True(Host.RunUntil(() => scene.Track.currentPath == CurrentPathStatus.Transition, 20f));
		Assert.Equal(TrackStyle.ForestClear, scene.Track.currentStyle);
		Assert.True(Host.RunUntil(() => scene.Track.currentPath == CurrentPathStatus.Run, 20f));
		// Once the path is back to Run, a piece named Trans0 is among the deployed pieces.
		Assert.Contains(scene.Track.DeployedTrackPieces, p => p.name.StartsWith("Trans0"));
		Assert.Equal(2, scene.Follower.laneNum);
		float z = scene.Runner.transform.position.z;
		Host.Run(1f);
		// More than 10 units in 1 s shows the runner keeps moving on its branch after the
		// transition.
		Assert.True(scene.Runner.transform.position.z > z + 10f, "the runner on the fork's other branch runs on past the transition");
		Assert.Contains(scene.Track.DeployedTrackPieces, p => p.GetComponent<TrackSection>().currentArtStyle == 2);

		float fog = RenderSettings.fogDensity;
		// Touching BackgroundSwitch starts the fog change; after 3 s the density is above the
		// field value.
		Host.Touch(scene.Runner.gameObject, Scene.Body("BackgroundSwitch"));
		Host.Run(3f);
		Assert.True(RenderSettings.fogDensity > fog, "forest fog is thicker than field fog");
		// The checkpoint bonus coin is waited for up to 12 s, then the stage song must be playing
		// on both managers.
		Assert.True(Host.RunUntil(() => scene.Items.CoinCount == 1, 12f), "the checkpoint's bonus coin comes 10 s after the stage change");
		Assert.Equal("DIE_YOUNG_ORCH", AudioManager.SharedInstance.SongNamePlaying());
		Assert.Equal("DIE_YOUNG_ORCH", MusicManager.Instance.AmIPlaying());
		Scene.NoErrors();
	}

	[Fact]
	public void AStageWithoutItsTransitionPieceGoesOnWithTheUsualTrack()
	{
		var scene = HorseRunScene.Build();
		scene.Track.artChangeDistances[0] = 60;
		// With no piece by this name, the path must still pass through Transition back to Run and
		// the runner must keep moving.
		scene.Track.transNames[0] = "NoSuchPiece";
		Host.Run(0.5f);
		scene.StartRun();
		Assert.True(Host.RunUntil(() => scene.Track.currentPath == CurrentPathStatus.Transition, 20f));
		Assert.True(Host.RunUntil(() => scene.Track.currentPath == CurrentPathStatus.Run, 20f));
		float z = scene.Runner.transform.position.z;
		Host.Run(1f);
		Assert.True(scene.Runner.transform.position.z > z + 10f);
		Scene.NoErrors();
	}

	/// <summary>
	/// Builds a pickup prefab with a collider, a renderer and an ItemTrigger of the given type and
	/// value; value defaults to 1.
	/// </summary>
	internal static GameObject Item(Item.ItemType type, int value = 1)
	{
		var go = Scene.Make(type.ToString());
		Scene.Add<BoxCollider>(go);
		Scene.Add<MeshRenderer>(go);
		Scene.Add<ItemTrigger>(go, i => { i.itemtype = type; i.itemValue = value; });
		return Host.Prefab(go);
	}

	[Fact]
	public void ItemsAreSpawnedAndPickedUpByType()
	{
		// Levels 0 fix the shield, multiplier and magnet behaviour checked below.
		PlayerPrefs.SetInt("ShieldLevel", 0);
		PlayerPrefs.SetInt("MutiplierLevel", 0);
		PlayerPrefs.SetInt("MagnetLevel", 0);
		var scene = HorseRunScene.Build();
		scene.Runner.speedFX.trail = true;
		scene.Items.coinObj = Item(global::Item.ItemType.Coin);
		var lerp = Scene.Make("LerpGem"); Scene.Add<MeshRenderer>(lerp); Scene.Add<LerpGem>(lerp);
		// LerpGem is registered as a resource because a gem pickup spawns a LerpGem clone, counted
		// below.
		Host.RegisterResource("LerpGem", Host.Prefab(lerp));
		Host.Run(0.5f);
		scene.StartRun();

		var spawner = Scene.Live<PowerUpSpawner>("Spawner");
		// The spawner is switched off and on with shouldSpawnCoin set, so enabling it spawns a
		// coin and clears the flag.
		spawner.gameObject.SetActive(false);
		scene.Game.shouldSpawnCoin = true;
		spawner.gameObject.SetActive(true);
		Assert.False(scene.Game.shouldSpawnCoin);
		var coin = spawner.spawnedItem;
		// The coin counts once, hides itself and shows "1" on the coin label.
		Host.Touch(coin, scene.Runner.gameObject);
		Assert.Equal(1, scene.Items.CoinCount);
		Assert.False(coin.activeSelf);
		Assert.Equal("1", scene.Ui.CoinsLabel.text);

		Host.Touch(Object.Instantiate(Item(global::Item.ItemType.Shield)) as GameObject, scene.Runner.gameObject);
		Assert.True(scene.Runner.shieldOn && scene.Runner.powerUpInvincible && scene.Runner.shieldFX.emitting);
		// At level 0 the multiplier doubles score: AddScore(10) adds 20.
		Host.Touch(Object.Instantiate(Item(global::Item.ItemType.ScoreMulti)) as GameObject, scene.Runner.gameObject);
		float score = scene.Score.score;
		scene.Score.AddScore(10f);
		Assert.Equal(score + 20f, scene.Score.score);
		Host.Touch(Object.Instantiate(Item(global::Item.ItemType.Magnet)) as GameObject, scene.Runner.gameObject);
		// A gem worth 3 raises GemCount to 3 and spawns one LerpGem clone, which is gone 0.5 s
		// later.
		Host.Touch(Object.Instantiate(Item(global::Item.ItemType.Gem, 3)) as GameObject, scene.Runner.gameObject);
		Assert.Equal(3f, scene.Items.GemCount);
		Assert.Equal(1, Scene.Count("LerpGem(Clone)"));
		Host.Run(0.5f);
		Assert.Equal(0, Scene.Count("LerpGem(Clone)"));
		// Five more seconds end the shield and bring the multiplier back to 1.
		Host.Run(5f);
		Assert.False(scene.Runner.shieldOn);
		Assert.Equal(1f, scene.Score.currentMutiplier);

		// The ring counter gets its own label so the ring count can be read from it.
		var counter = Scene.Live<UI_RingCounter>("Rings", set: r => r.label = Scene.Add<UILabel>(Scene.Make("RingLabel").On()));
		// Fifteen rings worth 2 each are touched one at a time; each hides on pickup, the counter
		// ends at 15 and the coin count goes from 1 to 3.
		for (int i = 0; i < 15; i++)
		{
			var ring = Scene.Live<PlayerTrigger>("Ring", set: p => p.itemValue = 2);
			Host.Touch(ring.gameObject, scene.Runner.gameObject);
			Assert.False(ring.gameObject.activeSelf);
		}
		Assert.Equal("15", counter.label.text);
		Assert.Equal(3, scene.Items.CoinCount);
		var missed = Scene.Live<PlayerTrigger>("MissedRing");
		// A ring 5 units to the side and 1 ahead is passed without a touch and is switched off
		// within 0.5 s.
		missed.transform.position = scene.Runner.transform.position + new Vector3(5, 0, 1);
		Host.Run(0.5f);
		Assert.False(missed.gameObject.activeSelf);
		PlayerPrefs.SetInt("SpeedLevel", 0);
		// AssignPowerLevels rereads the saved levels so SpeedLevel 0 applies.
		scene.Items.AssignPowerLevels();
		float speed = scene.Runner.currentSpeed;
		Host.Touch(Object.Instantiate(Item(global::Item.ItemType.Speed)) as GameObject, scene.Runner.gameObject);
		Assert.True(scene.Runner.speedOn && scene.Runner.speedFX.emitting && scene.Runner.speedFX.gameObject.activeSelf, "the speed trail shows");
		// At level 0 the speed boost adds 20 to currentSpeed and ends within 5.5 s.
		Assert.Equal(speed + 20f, scene.Runner.currentSpeed);
		Host.Run(5.5f);
		Assert.False(scene.Runner.speedOn);

		var chest = Scene.Live<UI_TreasureChest>("Chest", set: c => Scene.Wire(c));
		scene.Game.shouldSpawnGoal = true;
		// The chest reward is 5000 plus half of countSinceDeath, floored: a count of 301 gives
		// 5150.
		int reward = Mathf.FloorToInt(5000 + scene.Distance.countSinceDeath * 0.5f);
		Host.Touch(Object.Instantiate(Item(global::Item.ItemType.Goal)) as GameObject, scene.Runner.gameObject);
		// The goal pickup clears shouldSpawnGoal, and the chest shows the reward within 1.1 s.
		Assert.False(scene.Game.shouldSpawnGoal);
		Host.Run(1.1f);
		Assert.Equal(reward.ToString(), chest.scoreLabel.text);
		Assert.True(chest.chestTween.entered);

		// EndOfRun saves the coin count to the Coins preference.
		scene.Items.EndOfRun();
		Assert.Equal(scene.Items.CoinCount, PlayerPrefs.GetInt("Coins"));
		Scene.NoErrors();
	}

	[Fact]
	public void ReviveSpendsALifeOrCoinsAndRestartsTheRun()
	{
		var scene = HorseRunScene.Build();
		Host.Run(0.5f);
		scene.StartRun();
		Host.Run(1f);
		var wall = Scene.Body("WallTrig", "WallTrig");
		Host.Touch(scene.Runner.gameObject, wall);
		Assert.False(scene.Distance.running);
		// The first revive spends the one life, restarts distance and follower and makes the
		// runner invincible.
		Host.Click(scene.Ui.ReviveButton.gameObject);
		Assert.True(scene.Distance.running && !scene.Follower.paused && scene.Runner.invincible);
		Assert.Equal(0, scene.Game.lives);
		// A hit straight after the revive is ignored; 3.1 s later a hit ends the run again.
		Host.Touch(scene.Runner.gameObject, wall);
		Assert.True(scene.Distance.running, "a hit right after the revive is ignored");
		Host.Run(3.1f);
		Host.Touch(scene.Runner.gameObject, wall);
		// With no life and no coins the revive is refused.
		Host.Click(scene.Ui.ReviveButton.gameObject);
		Assert.False(scene.Distance.running, "no life and no coins left");
		// Five coins pay for the next revive and are all spent.
		scene.Items.CoinCount = 5;
		Host.Click(scene.Ui.ReviveButton.gameObject);
		Assert.True(scene.Distance.running);
		Assert.Equal(0, scene.Items.CoinCount);
		Scene.NoErrors();
	}

	[Fact]
	public void CranePickupFliesAndLandsBackOnTheRun()
	{
		var scene = HorseRunScene.Build();
		// Both levels are registered so the loads below build a flying scene and a running scene.
		Host.RegisterLevel("CraneFly", () => HorseRunScene.Build(fly: true));
		Host.RegisterLevel("HorseRun", () => HorseRunScene.Build());
		Host.Run(0.5f);
		// A 5 s flight limit keeps the round trip within the waits below.
		scene.Game.maxFlightTime = 5f;
		scene.StartRun();
		Host.Run(1f);
		Host.Touch(Object.Instantiate(Item(global::Item.ItemType.Crane)) as GameObject, scene.Runner.gameObject);
		Assert.True(scene.Runner.fly);
		// The crane pickup sets fly, CraneFly is loaded within 5 s, and the game manager and
		// distance are marked as flying.
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "CraneFly", 5f));
		Assert.True(AiGameManager.Instance.flying);
		Assert.True(Distance.Instance.fly);
		// The flight ends by loading HorseRun within 10 s, with the checkpoint used and a positive
		// distance carried over.
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "HorseRun", 10f));
		Assert.False(AiGameManager.Instance.flying);
		Assert.True(AiGameManager.Instance.CheckpointUsed);
		Assert.True(AiGameManager.Instance.transferDistDelta > 0, "the flight counted distance");
		Scene.NoErrors();
	}
}

/// <summary>
/// Covers the follow camera and CombineChildren.
/// </summary>
public class Part002CameraAndMeshTests
{
	public Part002CameraAndMeshTests() { Host.Reset(); }

	[Fact]
	public void CameraChasesSwitchesPresetsByTriggerAndZoomsOnPinch()
	{
		var scene = HorseRunScene.Build();
		scene.Camera.followMode = VehicleCameraFollow.FollowMode.CHASE;
		scene.Runner.isPlayer = true;
		Host.Run(0.5f);
		scene.StartRun();
		Host.Run(3f);
		var cam = scene.Camera.transform.position;
		var runner = scene.Runner.transform.position;
		// In chase mode the camera trails 15 to 35 units behind and sits within 1 of chaseHeight
		// above the runner.
		Assert.InRange(runner.z - cam.z, 15f, 35f);
		Assert.InRange(cam.y - runner.y, scene.Camera.chaseHeight - 1f, scene.Camera.chaseHeight + 1f);

		scene.Camera.camSpeed = 1f;
		// The left trigger switches to SPECTATOR and swings the camera more than 1 unit to the
		// runner's left.
		Host.Touch(scene.Runner.gameObject, Scene.Body("CamTriggerLeft"));
		Assert.Equal(VehicleCameraFollow.FollowMode.SPECTATOR, scene.Camera.followMode);
		Host.Run(1f);
		Assert.True(scene.Camera.transform.position.x < scene.Runner.transform.position.x - 1f, "the side preset swings the camera out to the left");
		// The back trigger restores CHASE, and within 2 s the camera is back within 0.5 of the
		// runner in x.
		Host.Touch(scene.Runner.gameObject, Scene.Body("CamTriggerBack"));
		Assert.Equal(VehicleCameraFollow.FollowMode.CHASE, scene.Camera.followMode);
		Host.Run(2f);
		Assert.InRange(scene.Camera.transform.position.x - scene.Runner.transform.position.x, -0.5f, 0.5f);

		// A pinch of 500 sets zoom to 10 and the distance settles between 29 and 30.1; PinchEnd
		// resets zoom to 0.
		EasyTouch.Pinch(false, 500f);
		Assert.Equal(10f, scene.Camera.zoom);
		Host.Run(0.5f);
		Assert.InRange(scene.Camera.distance, 29f, 30.1f);
		EasyTouch.PinchEnd();
		Assert.Equal(0f, scene.Camera.zoom);
		Scene.NoErrors();
	}

	/// <summary>
	/// Builds a child holding one triangle mesh at a local position, with a single material.
	/// </summary>
	static MeshFilter Part(Transform parent, Vector3 at, Material mat)
	{
		var go = Scene.Make("Part", parent: parent);
		go.transform.localPosition = at;
		var filter = Scene.Add<MeshFilter>(go, f => f.sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, Vector3.up }, triangles = new[] { 0, 1, 2 } });
		Scene.Add<MeshRenderer>(go, r => r.sharedMaterials = new[] { mat });
		go.On();
		return filter;
	}

	[Fact]
	public void CombineChildrenMergesMeshesPerMaterial()
	{
		var stone = new Material { name = "Stone" };
		var grass = new Material { name = "Grass" };
		var one = Scene.Make("OneMaterial");
		// One parent holds two Stone parts; the other holds one Stone part and one Grass part at
		// the same spot.
		var parts = new[] { Part(one.transform, Vector3.zero, stone), Part(one.transform, new Vector3(0, 0, 5), stone) };
		Scene.Add<CombineChildren>(one);
		one.On();
		var two = Scene.Make("TwoMaterials");
		parts = parts.Append(Part(two.transform, Vector3.zero, stone)).Append(Part(two.transform, Vector3.zero, grass)).ToArray();
		Scene.Add<CombineChildren>(two);
		two.On();
		// One frame is enough for both combiners to run.
		Host.Step();

		// Every source renderer is disabled after combining.
		Assert.All(parts, p => Assert.False(p.renderer.enabled));
		// With one material, the merged mesh goes on the parent itself and renders in Stone.
		Assert.NotNull(one.GetComponent<MeshFilter>().sharedMesh);
		Assert.True(one.renderer.enabled);
		Assert.Equal("Stone", one.renderer.material.name);
		// With two materials, each gets a child named "Combined mesh", one Grass and one Stone.
		var combined = two.GetComponentsInChildren<MeshFilter>().Where(f => f.name == "Combined mesh");
		Assert.Equal(new[] { "Grass", "Stone" }, combined.Select(f => f.renderer.material.name).OrderBy(n => n));
	}
}
