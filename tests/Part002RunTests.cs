using System.Linq;
using UnityEngine;
using Xunit;

public class Part002RunTests
{
	public Part002RunTests() { Host.Reset(); }

	static void Swipe(EasyTouch.SwipeType type)
	{
		EasyTouch.Swipe(type);
		Host.Run(0.1f);
	}

	[Fact]
	public void TrackIsGeneratedAheadOfTheStartPieceCloningWhenNoneIsFree()
	{
		var scene = HorseRunScene.Build(trackPieces: 1);
		Host.Run(0.5f);
		Scene.NoErrors();
		Assert.Same(scene.Track.startPieces[9].GetComponent<TrackSection>(), scene.Track.startPath);
		Assert.False(scene.Track.startPieces[0].activeSelf);
		Assert.True(scene.Track.DeployedTrackPieces.Count >= 4, "the start piece and the sections placed after it");
		Assert.True(scene.Track.trackPieces.Count(p => p.name.EndsWith("(Clone)")) >= 2, "pieces are cloned when the pool has none free");
		var section = scene.Track.startPath;
		for (int i = 1; i <= 3; i++)
		{
			section = section.nextTrack[0];
			Assert.Equal(new Vector3(0, 0, i * HorseRunScene.PieceLength), section.transform.position);
		}
	}

	[Fact]
	public void SectionsBehindTheRunnerAreRecycledAndPlacedAgain()
	{
		var scene = HorseRunScene.Build(trackPieces: 4);
		Host.Run(0.5f);
		scene.StartRun();
		Host.Run(45f, 0.05f);
		Assert.True(scene.Runner.transform.position.z > 850f);
		Assert.False(scene.Track.startPath.gameObject.activeSelf, "the start piece was recycled");
		Assert.True(scene.Track.trackPieces.Length < 9, "the run went past more sections than were ever made");
		Assert.InRange(scene.Track.DeployedTrackPieces.Count, 3, 8);
		Scene.NoErrors();
	}

	[Fact]
	public void RunnerChangesLanesUnlessWalledJumpsAndSlides()
	{
		var scene = HorseRunScene.Build();
		Host.Run(0.5f);
		scene.StartRun();
		Host.Run(0.5f);
		Swipe(EasyTouch.SwipeType.Left);
		Host.Run(1f);
		Assert.Equal(0, scene.Follower.laneNum);
		Assert.Equal(-3f, scene.Runner.transform.position.x, 1);
		Swipe(EasyTouch.SwipeType.Right);
		Host.Run(0.3f);
		Swipe(EasyTouch.SwipeType.Right);
		Host.Run(1f);
		Assert.Equal(2, scene.Follower.laneNum);
		Assert.Equal(3f, scene.Runner.transform.position.x, 1);
		scene.Follower.centerWall = true;
		Swipe(EasyTouch.SwipeType.Left);
		Assert.Equal(2, scene.Follower.laneNum);

		Swipe(EasyTouch.SwipeType.Up);
		Assert.True(scene.Runner.jumping);
		Host.Run(2f);
		Assert.False(scene.Runner.jumping);
		Swipe(EasyTouch.SwipeType.Down);
		Assert.True(scene.Runner.sliding);
		Scene.NoErrors();
	}

	[Fact]
	public void DistanceRaisesSpeedDifficultyAndSwitchesHazards()
	{
		var scene = HorseRunScene.Build();
		scene.Game.speedUpDist = 50;
		scene.Game.hazardStartDistance = 30;
		scene.Game.difficultyMediumDistance = 80;
		Host.Run(0.5f);
		Assert.True(scene.Game.hazardsOff);
		scene.StartRun();
		Host.Run(2f);
		Assert.Equal(40f, scene.Distance.count, 0);
		Assert.False(scene.Game.hazardsOff, "hazards start at hazardStartDistance");
		Host.Run(1f);
		Assert.Equal(40f, scene.Runner.currentSpeed);
		Assert.True(scene.Game.hazardsOff, "each speed-up gives a hazard-free stretch");
		Host.Run(2f);
		Assert.False(scene.Game.hazardsOff);
		Assert.Equal(Difficulty.Medium, scene.Hazards.currentDifficulty);
		Scene.NoErrors();
	}

	[Fact]
	public void HazardsArePlacedLockLanesAndKillUnlessShielded()
	{
		var scene = HorseRunScene.Build(hazardProbability: 1f);
		scene.Game.hazardStartDistance = 0;
		scene.Game.hazardsOff = false;
		Host.Run(0.5f);
		scene.StartRun();
		Host.Run(2.5f);
		var hazard = scene.Hazards.pool[0];
		Assert.True(hazard.IsPlaced && hazard.gameObject.activeSelf);
		var spawner = hazard.transform.parent.GetComponent<HazardSpawner>();
		Assert.Same(hazard, spawner.myHazard);
		Assert.True(Host.RunUntil(() => scene.Follower.centerWall, 10f), "the hazard walls off its lane as the runner nears");

		scene.Runner.invincible2 = true;
		Host.Touch(scene.Runner.gameObject, hazard.GetComponentInChildren<HitTrigger>().gameObject);
		Assert.True(scene.Distance.running, "a shielded hit is survived");
		scene.Runner.invincible2 = false;
		scene.Runner.invincible = false;
		Host.Touch(scene.Runner.gameObject, hazard.GetComponentInChildren<HitTrigger>().gameObject);
		Assert.False(scene.Distance.running);
		Assert.True(scene.Follower.paused);
		Host.Run(2f);
		Assert.True(scene.Ui.EndScreenTween.entered);
		Scene.NoErrors();
	}
}
