/*
 * Checks Part001's splash sequence and a hero controller, driving both through Host and Scene and
 * reading the results back. The walking test steers the hero that Hero builds with axes and
 * buttons, one frame or one timed stretch at a time. It then checks the hero's position, air
 * jumps, swap locking and the crossfade clips.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class Part001Tests
{
	/// <summary>
	/// xUnit makes a new instance for every test, so Host.Reset here clears shared state before
	/// each one.
	/// </summary>
	public Part001Tests() { Host.Reset(); }

	[Fact]
	public void SplashSwapsTheLogoFadesItInAndLoadsLevelOne()
	{
		var seen = new System.Collections.Generic.List<string>();
		// Collecting every trace line lets the assertion below compare the whole sequence, order
		// included.
		Host.Trace = seen.Add;
		Assert.Equal(0, Part001.Run());
		Assert.Equal(new[] { "logo screen shows texture GameLogo", "logo screen hidden; logo fades in", "logo fully shown (alpha 1)", "load level 1 \"Level1\"" }, seen);
	}

	static readonly AnimationClip Land = new AnimationClip { name = "land", length = 0.5f };

	/// <summary>A hero with either controller: three bodies with their animations, colour markers and the crossfade.</summary>
	internal static T Hero<T>(out AnimationCrossfade crossfade, string name = "Hero") where T : MonoBehaviour
	{
		var hero = Scene.Make(name, "Player");
		Scene.Add<CharacterController>(hero);
		// Index 0 becomes charLeft, 1 charActive and 2 charRight below; each body also gets the
		// Animation that the crossfade plays.
		var renderers = Enumerable.Range(0, 3).Select(i => Scene.Add<MeshRenderer>(Scene.Make("Body" + i, parent: hero.transform).On())).ToArray();
		// Markers start disabled; the walking test expects marker 0 to light on a swap and go dark
		// again within 0.6 s.
		var indicators = Enumerable.Range(0, 3).Select(i => Scene.Add<ColorIndicator>(Scene.Make("Color" + i, parent: hero.transform).On(),
			c => c.marker = Scene.Add<MeshRenderer>(c.gameObject, r => r.enabled = false))).ToArray();
		crossfade = Scene.Add<AnimationCrossfade>(hero, a =>
		{
			a.charNum = 1;
			a.heroAnimations = renderers.Select(r => Scene.Add<Animation>(r.gameObject)).ToArray();
			a.idle = new AnimationClip { name = "idle" }; a.run = new AnimationClip { name = "run" }; a.land = Land;
		});
		var fx = Host.Prefab(Scene.Make("AirJumpFX"));
		// dynamic lets one helper set these same-named fields on either controller type; a missing
		// field fails only at run time.
		dynamic controller = Scene.Add<T>(hero);
		controller.charNum = 1;
		controller.speed = new[] { 4f, 5f, 6f };
		controller.jumpSpeed = new[] { 8f, 9f, 10f };
		controller.airJumpFX = new[] { fx, fx, fx };
		controller.colorIndicator = indicators;
		controller.charLeft = renderers[0]; controller.charActive = renderers[1]; controller.charRight = renderers[2];
		hero.On();
		return (T)controller;
	}

	[Fact]
	public void HeroWalksJumpsAirJumpsAndSwapsAgainAfterLanding()
	{
		// The camera sits at z -10, so walking away from it means a rising z.
		Scene.MainCamera(new Vector3(0, 5, -10));
		var hero = Hero<TikiGodControllerTest2>(out var crossfade);
		Host.SetAxis("Vertical", 1);
		Host.Run(0.5f);
		Assert.True(hero.transform.position.z > 1f, "walks forward, away from the camera");
		Host.SetAxis("Vertical", 0);

		Host.SetButton("Jump", true);
		Host.Step();
		Host.SetButton("Jump", false);
		Host.Run(0.2f);
		Assert.True(hero.transform.position.y > 0.5f, "jumps");

		// A second jump while airborne must block swapping and spawn exactly one AirJumpFX clone.
		Host.SetButton("Jump", true);
		Host.Step();
		Host.SetButton("Jump", false);
		Assert.False(crossfade.canSwitch);
		Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == "AirJumpFX(Clone)");

		// A swap asked for in the air is ignored, so charNum stays 1.
		Host.SetButton("SwitchL", true); Host.Step(); Host.SetButton("SwitchL", false);
		Assert.Equal(1, hero.charNum);

		Assert.True(Host.RunUntil(() => crossfade.canSwitch, 5f), "landing lets heroes swap again");
		var animation = crossfade.heroAnimations[1];
		// Land lasts 0.5 s, so it is still playing at 0.3 s and idle has taken over by 0.6 s.
		Host.Run(0.3f);
		Assert.True(animation.IsPlaying("land"), "the landing clip plays out");
		Host.Run(0.3f);
		Assert.True(animation.IsPlaying("idle"));
		// Swapping left from 1 gives 0 on both the controller and the crossfade, leaving
		// charActive shown and charLeft hidden.
		Host.SetButton("SwitchL", true); Host.Step(); Host.SetButton("SwitchL", false);
		Assert.Equal(0, hero.charNum);
		Assert.Equal(0, crossfade.charNum);
		Assert.True(hero.charActive.enabled && !hero.charLeft.enabled);
		Assert.True(hero.colorIndicator[0].marker.enabled);
		Host.Run(0.6f);
		Assert.False(hero.colorIndicator[0].marker.enabled);
	}
}
