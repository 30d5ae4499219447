/*
 * Runs Part002's splash to its end and expects a HorseRun load and a default country.
 */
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
}
