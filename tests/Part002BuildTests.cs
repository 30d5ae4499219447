using UnityEngine;
using Xunit;

public class Part002BuildTests
{
	public Part002BuildTests() { Host.Reset(); }

	[Fact]
	public void SplashReachesTheHorseRunLoad()
	{
		Assert.Equal(0, Part002.Run());
		Assert.Contains("HorseRun", Host.LevelRequests);
		Assert.Equal("Factionless", PlayerPrefs.GetString("Country"));
	}

	static void Runner(float speed)
	{
		var manager = Scene.Make("GameManager");
		Scene.Add<AiGameManager>(manager, m => { m.enabled = false; m.currentSpeed = speed; });
		manager.On();
	}

	[Fact]
	public void DistanceCountsOnlyWhileRunning()
	{
		Runner(10f);
		var distance = Scene.Add<Distance>(Scene.Make("Distance"));
		distance.gameObject.On();
		Host.Run(1f);
		Assert.Equal(0f, distance.count);
		distance.Unpause();
		Host.Run(1f);
		Assert.InRange(distance.count, 9.5f, 10.5f);
		Assert.Equal(distance.count, distance.countSinceDeath);
		distance.running = false;
		float stopped = distance.count;
		Host.Run(1f);
		Assert.Equal(stopped, distance.count);
	}

	[Fact]
	public void ScoreMultiplierAppliesForItsLengthThenEnds()
	{
		var score = Scene.Add<ScoreManager>(Scene.Make("Score"));
		score.gameObject.On();
		score.StartMutiply(3f, 2f);
		score.AddScore(10f);
		Assert.Equal(30f, score.score);
		Host.Run(2.1f);
		Assert.Equal(1f, score.currentMutiplier);
		score.AddScore(10f);
		Assert.Equal(40f, score.score);
	}
}
