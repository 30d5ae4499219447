/*
 * Drives gameplay components against a simulated host, one scenario per test. Each test builds
 * objects with the Scene helpers, moves time with Host.Step, Host.Run and Host.RunUntil, fires
 * contacts with Host.Touch and input with Scene.Press and Host.SetAxis, then checks positions,
 * flags, speeds, counts of cloned prefabs and requested levels. xUnit makes a new instance for
 * every test, so the constructor calls Host.Reset before each one. Hero, Prefab, Attack and Shark
 * are shared builders; several tests keep going after their first checks, so later assertions
 * depend on state left by earlier steps in the same test.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class Part001JobTests
{
	public Part001JobTests() { Host.Reset(); }

	/// <summary>
	/// Builds a TikiGodControllerTest2 through Part001Tests.Hero, with a main camera at (0, 5,
	/// -10). The optional ground becomes the CharacterController's groundCollider. fadeDeath is a
	/// MeshRenderer on a child that starts disabled, which the kill plane test expects to be
	/// enabled and then disabled again.
	/// </summary>
	static TikiGodControllerTest2 Hero(Collider ground = null)
	{
		Scene.MainCamera(new Vector3(0, 5, -10));
		var controller = Part001Tests.Hero<TikiGodControllerTest2>(out _);
		controller.GetComponent<CharacterController>().groundCollider = ground;
		controller.fadeDeath = Scene.Add<MeshRenderer>(Scene.Make("Fade", parent: controller.transform).On(), r => r.enabled = false);
		return controller;
	}

	/// <summary>
	/// Makes an object, lets build add components and registers it with Host.Prefab; tests count
	/// its copies by the name plus "(Clone)", for example "Explosion(Clone)".
	/// </summary>
	static GameObject Prefab(string name, System.Action<GameObject> build = null)
	{
		var go = Scene.Make(name);
		build?.Invoke(go);
		return Host.Prefab(go);
	}

	[Fact]
	public void HeroRidesPlatformsAndPausesToLevelOne()
	{
		var platform = Scene.Body("Platform");
		var hero = Hero(platform.collider);
		Host.Run(0.1f);
		// Between two 0.1 s runs the platform moves 2 along x; a hero grounded on it must follow
		// to x between 1.9 and 2.1.
		platform.transform.position += new Vector3(2, 0, 0);
		Host.Run(0.1f);
		Assert.InRange(hero.transform.position.x, 1.9f, 2.1f);

		// The back icon needs a texture so that ClickGui can find the button by it; clicking it
		// must request exactly one level, Level1.
		hero.iconBack = new Texture2D();
		Scene.Press("Exit");
		Assert.False(Screen.lockCursor);
		Host.ClickGui(hero.iconBack);
		Host.Step();
		Assert.Equal(new[] { "Level1" }, Host.LevelRequests);
	}

	[Fact]
	public void TikiSwitcherSwapsWholeHeroesAtTheOldPlaceAndTheCameraFollows()
	{
		var camera = Scene.MainCamera(new Vector3(0, 5, -10)).transform;
		var left = Part001Tests.Hero<TikiGodControllerTest2Broken>(out _, "Left").gameObject;
		var active = Part001Tests.Hero<TikiGodControllerTest2Broken>(out var crossfade, "Active").gameObject;
		var right = Part001Tests.Hero<TikiGodControllerTest2Broken>(out _, "Right").gameObject;
		// Only the active hero stays on; the side heroes wait inactive until the switcher swaps
		// them in.
		left.SetActive(false); right.SetActive(false);
		active.transform.position = new Vector3(3, 0, 4);
		var switcher = Scene.Add<TikiSwitcher>(Scene.Make("Switcher"), s => { s.charActive = active; s.charLeft = left; s.charRight = right; });
		Scene.Add<CameraFollow>(switcher.gameObject.On());
		Host.SetAxis("Vertical", 1);
		Host.Run(0.5f);
		Assert.True(crossfade.heroAnimations[1].IsPlaying("run"), "the crossfade runs with this controller too");
		// The camera's starting displacement from the active hero: (0, 5, -10) minus (3, 0, 4)
		// gives (-3, 5, -14), which the follow camera must keep for whichever hero is active.
		var offset = new Vector3(-3, 5, -14);

		Scene.Press("SwitchL");
		Assert.Same(left, switcher.charActive);
		Assert.False(active.activeSelf);
		Assert.True(left.activeSelf);
		Assert.True(Vector3.Distance(active.transform.position, left.transform.position) < 0.2f, "swapped in at the old place");
		Host.Run(0.5f);
		Assert.True(Vector3.Distance(camera.position, left.transform.position + offset) < 0.01f);

		Scene.Press("SwitchR");
		Host.Run(0.5f);
		Assert.Same(right, switcher.charActive);
		// Vertical stays at 1, so both heroes run forward after their swaps; left must pass z = 5
		// from its start at z = 4, and right must be further on still.
		Assert.True(left.transform.position.z > 5f && right.transform.position.z > left.transform.position.z);
		Assert.True(Vector3.Distance(camera.position, right.transform.position + offset) < 0.01f);
		Scene.NoErrors();

		var hero = right.GetComponent<TikiGodControllerTest2Broken>();
		Host.SetAxis("Vertical", 0);
		Host.Run(0.2f);
		// The hero is lifted 5 up so it falls, and Jump is pressed while it is in the air;
		// RunUntil gives it 5 s to finish the jump, and walking must move it more than 1 along z
		// in the next 0.5 s.
		right.transform.position += Vector3.up * 5;
		Host.Run(0.1f);
		Scene.Press("Jump");
		Assert.True(Host.RunUntil(() => !hero.IsJumping(), 5f), "walks off a ledge, air-jumps and lands");
		float z = right.transform.position.z;
		Host.SetAxis("Vertical", 1);
		Host.Run(0.5f);
		Assert.True(right.transform.position.z > z + 1f, "walks again after that landing");
	}

	[Fact]
	public void BlocksAreGrabbedCarriedKickedAndDestroyedOutsideTheirZone()
	{
		var hero = Scene.Body("Hero", "Player");
		var spot = Scene.Body("GrabSpot", parent: hero.transform);
		// The grab spot sits 2 up and 1 forward of the hero, so once the hero is at (5, 0, 0) a
		// held block must sit at (5, 2, 1).
		spot.transform.localPosition = new Vector3(0, 2, 1);
		var action = Scene.Live<TikiAction>("Action", set: a => a.grabSpot = spot.transform, parent: hero.transform);
		var explosion = Prefab("Explosion");
		var cube = Scene.Live<CubeBrain>("Cube", "Cube", c => c.blockExplosion = explosion);
		Scene.Add<Rigidbody>(cube.gameObject);
		var zone = Scene.Live<CubeZone>("Zone");

		Host.Touch(action.gameObject, cube.gameObject);
		Assert.True(action.GrabOn());
		hero.transform.position = new Vector3(5, 0, 0);
		Host.Step();
		Assert.Equal(new Vector3(5, 2, 1), cube.transform.position);
		// The false argument ends the contact. Leaving the zone while the block is held must not
		// destroy it; the block re-enters before release so that the later exit is the one that
		// counts.
		Host.Touch(zone.gameObject, cube.gameObject, false);
		Host.Step();
		Assert.True(cube, "a held block is spared until it is let go");
		Host.Touch(zone.gameObject, cube.gameObject);
		action.GrabOff();
		// After release the block must drop to y = 0, and a kick must give it a z velocity of 10.
		Assert.Equal(0f, cube.transform.position.y, 3);
		action.Kick();
		Assert.Equal(10f, cube.rigidbody.velocity.z, 3);

		Host.Touch(zone.gameObject, cube.gameObject, false);
		Host.Step();
		// Leaving the zone after release destroys the block and leaves one explosion clone.
		Assert.False(cube);
		Assert.Equal(1, Scene.Count("Explosion(Clone)"));

		var carried = Scene.Live<CubeBrain>("Carried", "Cube");
		Scene.Add<Rigidbody>(carried.gameObject);
		Host.Touch(action.gameObject, carried.gameObject);
		action.GrabOn();
		// The carried block's contact ends before release, so the next kick must reach only the
		// newly touched block and leave the carried one at rest.
		Host.Touch(action.gameObject, carried.gameObject, false);
		action.GrabOff();
		var next = Scene.Live<CubeBrain>("Next", "Cube");
		Scene.Add<Rigidbody>(next.gameObject);
		Host.Touch(action.gameObject, next.gameObject);
		action.Kick();
		Assert.Equal(10f, next.rigidbody.velocity.z, 3);
		Assert.Equal(Vector3.zero, carried.rigidbody.velocity);
	}

	/// <summary>
	/// The AttackController sits on a child "Hit" with its own BoxCollider and Rigidbody under a
	/// body named "Attack"; set configures the controller before the child is turned on.
	/// </summary>
	static GameObject Attack(System.Action<AttackController> set)
	{
		var parent = Scene.Body("Attack");
		var child = Scene.Make("Hit", parent: parent.transform);
		Scene.Add<BoxCollider>(child); Scene.Add<Rigidbody>(child);
		Scene.Add(child, set);
		return child.On();
	}

	[Fact]
	public void AttacksFlyAsTheirKindSaysAndHitEnemies()
	{
		var hero = Hero();
		var straight = Attack(a => a.attackSpeed = 5);
		var lob = Attack(a => { a.lob = true; a.attackSpeed = 5; });
		var dash = Attack(a => { a.speed = true; a.length = 0.5f; });
		Host.Step();
		// With attackSpeed 5 a straight attack flies at (0, 0, 5), while a lob also gets a
		// downward -2.5, half of that speed.
		Assert.Equal(new Vector3(0, 0, 5), straight.rigidbody.velocity);
		Assert.Equal(new Vector3(0, -2.5f, 5), lob.rigidbody.velocity);
		// A speed attack doubles the hero's speed[1] from 5 to 10; after 0.6 s, past its length of
		// 0.5, it must be back to 5.
		Assert.Equal(10f, hero.speed[1]);
		Host.Run(0.6f);
		Assert.Equal(5f, hero.speed[1]);
		Attack(a => a.speed = true);
		// A second speed attack with no length set must raise the speed to 10 again within 0.1 s.
		Host.Run(0.1f);
		Assert.Equal(10f, hero.speed[1]);

		var stunFx = Scene.Body("Stun");
		var imp = Scene.Live<ImpAI>("Imp", "Enemy", i => i.hitEmitter = stunFx);
		Scene.Add<CharacterController>(imp.gameObject);
		var hitFx = Prefab("HitFX");
		var attack = Attack(a => a.hitParticle = hitFx);
		Host.Step();
		Host.Touch(attack, imp.gameObject);
		// Hitting the imp turns on its stun effect and leaves one HitFX clone; one step later the
		// attack has lost its collider.
		Assert.True(stunFx.activeSelf);
		Assert.Equal(1, Scene.Count("HitFX(Clone)"));
		Host.Step();
		Assert.Null(attack.collider);
	}

	[Fact]
	public void BounceZonesAndProjectilesKnockTheHeroBack()
	{
		var hero = Hero();
		var imp = Scene.Live<ImpAI>("Imp", "Enemy", i => i.dashing = true);
		Scene.Add<CharacterController>(imp.gameObject);
		var zone = Scene.Live<DamageBounceZone>("Zone", parent: imp.transform);
		Host.Step();
		Host.Touch(zone.gameObject, hero.gameObject);
		// The bounce zone under a dashing imp sets the hero's bounceDirection to -0.8 and clears
		// the imp's dashing flag.
		Assert.Equal(-0.8f, hero.bounceDirection, 3);
		Assert.False(imp.dashing);

		var shot = Scene.Live<DamageProjectile>("Shot");
		shot.SendMessage("Throw", new Vector3(0, 0, 10));
		Host.Run(0.1f);
		// Thrown with (0, 0, 10), the shot must be between z = 3.5 and 4.5 after 0.1 s, then
		// destroyed one step after it hits the hero.
		Assert.InRange(shot.transform.position.z, 3.5f, 4.5f);
		Host.Touch(shot.gameObject, hero.gameObject);
		Host.Step();
		Assert.False(shot);
		var late = Scene.Live<DamageProjectile>("Late");
		// A projectile that is never thrown must be gone after 3.1 s.
		Host.Run(3.1f);
		Assert.False(late);
	}

	[Fact]
	public void KillPlaneRespawnsHeroAndImp()
	{
		var hero = Hero();
		Host.Step();
		hero.transform.position = new Vector3(0, -20, 0);
		var dead = Scene.Live<DeadZone>("DeadZone");
		Host.Touch(dead.gameObject, hero.gameObject);
		// Touching the kill plane slows time to 0.25; after 1.6 s the scale is 1 again and the
		// hero is back at y = 0 with the fade shown, which must be hidden once another 4.1 s have
		// passed.
		Assert.Equal(0.25f, Time.timeScale);
		Host.Run(1.6f);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0f, hero.transform.position.y, 3);
		Assert.True(hero.fadeDeath.enabled);
		Host.Run(4.1f);
		Assert.False(hero.fadeDeath.enabled);

		var imp = Scene.Live<ImpAI>("Imp", "Enemy");
		Scene.Add<CharacterController>(imp.gameObject);
		Host.Step();
		imp.transform.position = new Vector3(9, 0, 9);
		Host.Touch(dead.gameObject, imp.gameObject);
		Host.Run(2.1f);
		// The imp is moved to (9, 0, 9) after a step and must be back at the origin 2.1 s after
		// touching the plane.
		Assert.Equal(Vector3.zero, imp.transform.position);
	}

	[Fact]
	public void JelliesRiseExpireLiftTheHeroAndBlink()
	{
		var hero = Hero();
		var jelly = Prefab("Jelly", go => { Scene.Add<DamageBounceZone>(go); Scene.Add<JellyMovement>(go); });
		Scene.Live<JellyGenerator_Script>("Generator", set: g => g.spawn = jelly.GetComponent<DamageBounceZone>());
		// The second argument to Host.Run is the frame step, 0.05 s here; a jelly clone must exist
		// after 12.1 s.
		Host.Run(12.1f, 0.05f);
		var spawned = GameObject.Find("Jelly(Clone)");
		Assert.NotNull(spawned);
		Host.Run(2f, 0.05f);
		// Two seconds later the clone must have risen to y between 2.7 and 3.3, and it must be
		// destroyed within another 40 s.
		Assert.InRange(spawned.transform.position.y, 2.7f, 3.3f);
		Host.Run(40f, 0.05f);
		Assert.False(spawned);

		var updraft = Scene.Live<JellyBounceScript>("Updraft", set: j => j.target = hero);
		Host.Touch(updraft.gameObject, hero.gameObject);
		// The updraft lifts the hero with an upwardForce of 2 while the contact lasts and sets it
		// to 0 when the contact ends.
		Assert.Equal(2f, hero.upwardForce);
		Host.Touch(updraft.gameObject, hero.gameObject, false);
		Assert.Equal(0f, hero.upwardForce);

		var jellyfish = Scene.Make("Jellyfish");
		Scene.Add<BoxCollider>(jellyfish); Scene.Add<ParticleEmitter>(jellyfish, p => p.particleCount = 9);
		Scene.Add<JellyfishManager>(jellyfish);
		jellyfish.On();
		Host.Run(6.1f, 0.05f);
		Assert.False(jellyfish.particleEmitter.enabled);
		Assert.False(jellyfish.collider.enabled);
		// After 6.1 s the jellyfish must have its emitter and collider disabled and no particles
		// left.
		Assert.Equal(0, jellyfish.particleEmitter.particleCount);
	}

	[Fact]
	public void CheckpointsMoveTheSpawnAndPlayTheirEffects()
	{
		var hero = Hero();
		Host.Step();
		hero.transform.position = new Vector3(7, 0, 7);
		var flag = Scene.Body("Flag"); Scene.Add<Animation>(flag);
		var checkpoint = Scene.Live<PlayerCheckpoint>("Checkpoint", set: c => c.checkpointTriggered = flag);
		Host.Touch(checkpoint.gameObject, hero.gameObject);
		// The checkpoint stores the hero's position at the moment of contact, (7, 0, 7), as the
		// spawn point.
		Assert.Equal(new Vector3(7, 0, 7), hero.spawnPositon);
		Assert.True(flag.animation.isPlaying);

		var a = Scene.Body("A"); Scene.Add<Animation>(a);
		var b = Scene.Body("B"); Scene.Add<Animation>(b);
		var left = Scene.Add<ParticleSystem>(Scene.Body("L")); var right = Scene.Add<ParticleSystem>(Scene.Body("R"));
		var shark = Scene.Live<Shark_Checkpoint>("SharkCheck", set: s =>
		{
			s.checkpointTriggered_First = a; s.checkpointTriggered_Second = b; s.leftParticles = left; s.rightParticles = right;
		});
		Host.Touch(shark.gameObject, hero.gameObject);
		// The shark checkpoint must start both animations and both particle systems on one
		// contact.
		Assert.True(a.animation.isPlaying && b.animation.isPlaying && left.isPlaying && right.isPlaying);
	}

	[Fact]
	public void ImpWakesChasesDashesIsStunnedAndWalksHome()
	{
		var player = Scene.Body("Player", "Player");
		// The player starts 30 along z from the imp, which starts at the origin.
		player.transform.position = new Vector3(0, 0, 30);
		var charge = Scene.Body("Charge"); var dashing = Scene.Body("Dashing"); var stun = Scene.Body("Stun");
		var imp = Scene.Live<ImpAI>("Imp", "Enemy", i =>
		{
			i.dash = true; i.anim = Scene.Add<Animation>(i.gameObject); i.run = new AnimationClip { name = "run" }; i.idle = new AnimationClip { name = "idle" };
			i.dashChargeEmitter = charge; i.dashingEmitter = dashing; i.hitEmitter = stun;
		});
		Scene.Add<CharacterController>(imp.gameObject);
		var trigger = Scene.Live<Trigger>("Area", set: t => t.objects = new[] { imp.gameObject });
		Host.Step();
		// The area trigger lists the imp; the player entering it must start the imp's run
		// animation.
		Host.Touch(trigger.gameObject, player);
		Assert.True(imp.anim.IsPlaying("run"));
		Host.Run(1f);
		// One second of chasing must move the imp to z between 0.5 and 1.5.
		Assert.InRange(imp.transform.position.z, 0.5f, 1.5f);
		Host.Run(2.2f);
		// After 2.2 s more the charge effect is on, and 0.5 s after that the imp is dashing at
		// speed 10.
		Assert.True(charge.activeSelf);
		Host.Run(0.5f);
		Assert.True(imp.dashing && dashing.activeSelf);
		Assert.Equal(10f, imp.speed);

		imp.SendMessage("AttackHit");
		Assert.True(stun.activeSelf);
		float z = imp.transform.position.z;
		Host.Run(1f);
		// Once hit, the stunned imp must not move along z for a full second.
		Assert.Equal(z, imp.transform.position.z, 3);

		Host.Touch(trigger.gameObject, player, false);
		// When the player leaves the area, the imp has up to 30 s to walk back within 1 of the
		// origin and go idle.
		Assert.True(Host.RunUntil(() => imp.anim.IsPlaying("idle"), 30f));
		Assert.InRange(Vector3.Distance(imp.transform.position, Vector3.zero), 0f, 1f);
	}

	[Fact]
	public void SharkBossRunsItsMovesTakesHitsDiesAndResets()
	{
		var player = Scene.Body("Player", "Player");
		player.transform.position = new Vector3(0, 0, 20);
		var projectile = Prefab("Bolt", go => Scene.Add<DamageProjectile>(go));
		var rock = Prefab("Warning", go => Scene.Add<RockFall>(Scene.Make("Rock", parent: go.transform).On()));
		var blast = Prefab("Blast");
		var invincible = Scene.Body("Invincible"); var win = Scene.Body("Win");
		var gems = Prefab("WinGems");
		var clip = new AnimationClip { name = "clip" };
		var boss = Scene.Live<SharkBossAI>("Boss", "Enemy", b =>
		{
			b.anim = Scene.Add<Animation>(b.gameObject);
			b.idle = b.idleAOE = b.idleDash = b.idleBolt = b.castAOE = b.castBolt = b.run = b.defeated = clip;
			b.mainMat = new Material(); b.projectile = projectile; b.areaWarning = rock; b.areaAOE = blast; b.areaMid = player.transform;
			b.areaPointsNum = 2; b.areaShotDelay = 0.2f; b.invincibleEmit = invincible; b.winEmit = win; b.winGems = gems; b.bossHealth = 2;
			// The moves run in order with lengths 0.5, 1 and 5 s; areaPointsNum 2 means two
			// warnings and two blasts per area attack.
			b.aiMoves = new[] { "Bolt", "AOEArea", "Chase" }; b.aiMoveLengths = new[] { 0.5f, 1f, 5f };
		});
		Scene.Add<CharacterController>(boss.gameObject);
		Host.Step();
		boss.SendMessage("TrigOn", player);
		Host.Step();
		var bolt = GameObject.Find("Bolt(Clone)");
		Assert.NotNull(bolt);
		// The player is at +z, so the bolt's forward must point almost along +z.
		Assert.True(Vector3.Dot(bolt.transform.forward, Vector3.forward) > 0.9f, "the bolt is thrown at the player");
		Host.Run(0.6f);
		Assert.Equal(1, Scene.Count("Warning(Clone)"));
		Host.Run(0.8f);
		// The AOE phase starts after the 0.5 s bolt; 0.8 s later both blasts exist and the
		// warnings are gone.
		Assert.Equal(2, Scene.Count("Blast(Clone)"));
		Assert.Equal(0, Scene.Count("Warning(Clone)"));

		boss.SendMessage("AttackHit");
		boss.SendMessage("AttackHit");
		// Two hits in one frame cost only one point of health, 2 to 1, because the first hit turns
		// on invincibility and a red tint.
		Assert.Equal(1, boss.bossHealth);
		Assert.True(invincible.activeSelf);
		Assert.Equal(Color.red, boss.mainMat.color);
		boss.SendMessage("TrigOff", player);
		Host.Run(2.1f);
		// When the player leaves, a wounded boss recovers to full health within 2.1 s.
		Assert.Equal(2, boss.bossHealth);
		Host.Run(10.1f);
		boss.SendMessage("AttackHit");
		Host.Run(10.1f);
		boss.SendMessage("AttackHit");
		// Hits 10.1 s apart each count; the last one brings the win effect and one WinGems clone.
		Assert.True(win.activeSelf);
		Assert.Equal(1, Scene.Count("WinGems(Clone)"));
	}

	static SharkController Shark()
	{
		var go = Scene.Make("Shark", "Player");
		Scene.Add<BoxCollider>(go); Scene.Add<Rigidbody>(go);
		var anim = Scene.Body("Anim"); Scene.Add<Animation>(anim);
		var tiki = Scene.Body("Tiki"); Scene.Add<Animation>(tiki);
		var cam = Scene.Body("Cam");
		var fade = Scene.Add<MeshRenderer>(Scene.Body("Fade"));
		GameObject Fx(string n) => Scene.Body(n);
		AnimationClip Clip(string n) => new AnimationClip { name = n };
		var shark = Scene.Add<SharkController>(go, s =>
		{
			// Jump speed 10, turn speed 90 and torque speed 60 are the values the runner checks
			// below rely on.
			s.animObj = anim; s.tikiObj = tiki; s.mainCam = cam; s.fadeDeath = fade; s.jumpSpeed = 10; s.turnSpeed = 90; s.torqueSpeed = 60;
			s.swimNorm = Clip("swim"); s.swimFast = Clip("fast"); s.jump1 = Clip("jump1"); s.jump2 = Clip("jump2");
			s.surfCenter = Clip("c"); s.surfLeft = Clip("l"); s.surfRight = Clip("r");
			s.emitterAir1 = Fx("a1"); s.emitterAir2 = Fx("a2"); s.emitterAir3 = Fx("a3");
			s.emitterWater1 = Fx("w1"); s.emitterWater2 = Fx("w2"); s.emitterWater3 = Fx("w3");
		});
		go.On();
		return shark;
	}

	[Fact]
	public void SharkRunnerSpeedsBoostsBrakesJumpsAndDies()
	{
		var shark = Shark();
		Host.Step();
		Host.SetAxis("Vertical", 1);
		Host.Run(1f);
		// One second of forward input must bring swimSpeed to 40; Fire1 boosts it to 60, and after
		// 2.1 s it falls back to 40.
		Assert.Equal(40f, shark.swimSpeed, 2);
		Host.SetAxis("Vertical", 0);
		Scene.Press("Fire1");
		Host.Step();
		Assert.Equal(60f, shark.swimSpeed, 2);
		Host.Run(2.1f);
		Assert.Equal(40f, shark.swimSpeed, 2);
		Scene.Press("Fire1");
		Host.Step();
		// A second Fire1 right after that boost must leave the speed at 40.
		Assert.Equal(40f, shark.swimSpeed, 2);

		Scene.Press("Fire2");
		// Fire2 brakes straight to 25, and the shark stays at y = 0.
		Assert.Equal(25f, shark.swimSpeed, 2);
		Host.Run(0.2f);
		Assert.Equal(0f, shark.transform.position.y, 3);

		Scene.Press("Jump");
		Host.Run(0.2f);
		Assert.True(shark.transform.position.y > 0.5f);
		// A jump must take the shark above 0.5 within 0.2 s and land it back at y = 0 within 5 s.
		Assert.True(Host.RunUntil(() => !shark.isJumping, 5f));
		Assert.Equal(0f, shark.transform.position.y, 3);

		var slow = Scene.Body("Slow", "slowField");
		Host.Touch(slow, shark.gameObject);
		Host.Step();
		// Touching an object tagged slowField must set slowFactor to 0.2 after one step.
		Assert.Equal(0.2f, shark.slowFactor, 3);

		var check = Scene.Body("Check", "sharkCheckPoint");
		check.transform.position = new Vector3(-50, 0, 5);
		Host.Touch(check, shark.gameObject);
		var turn = Scene.Live<TurnTrig>("Turn", set: t => t.turnAmount = 45);
		Host.Touch(turn.gameObject, shark.gameObject);
		Host.Run(1f);
		// The turn trigger turns the shark to a yaw of 45 within 1 s.
		Assert.Equal(45f, shark.transform.eulerAngles.y, 1);
		var wall = Scene.Body("Rock", "sharkObstruct");
		Host.Touch(wall, shark.gameObject);
		Assert.Equal(0.1f, Time.timeScale, 3);
		Host.Run(2.5f);
		Assert.Equal(1f, Time.timeScale);
		// Hitting an obstruction slows time to 0.1; after 2.5 s time is back to 1 and the shark is
		// back near the touched checkpoint at x = -50, within -60 to -45.
		Assert.InRange(shark.transform.position.x, -60f, -45f);

		float yaw = shark.transform.eulerAngles.y;
		Host.SetAxis("Horizontal", 1);
		Host.Run(0.5f);
		// Half a second of horizontal input must add between 1 and 90 degrees of yaw.
		Assert.InRange(shark.transform.eulerAngles.y, yaw + 1f, yaw + 90f);
	}

	[Fact]
	public void JellyElevatorsRiseWhenShotOrTouchedAndBubble()
	{
		GameObject Part(string n) => Scene.Body(n);
		var elevator = Part("Elevator"); Scene.Add<Animation>(elevator);
		var bubbles = Part("Bubbles"); Scene.Add<ParticleEmitter>(bubbles, p => p.enabled = false);
		var gems = Part("Gems");
		var toggle = Scene.Live<Jelly_Elevator_Toggle>("Switch", set: t =>
		{
			t.Jelly_Elevator = elevator; t.Jelly_Particle = bubbles; t.gems_triggered = gems;
			t.emitterSwitch_untriggered = Part("su"); t.emitterSwitch_triggered = Part("st"); t.emitterSmoker_untriggered = Part("mu"); t.emitterSmoker_triggered = Part("mt");
		});
		Host.Step();
		Assert.False(gems.activeSelf);
		Host.Touch(toggle.gameObject, Scene.Body("Shot", "PlayerProjectile"));
		// A shot tagged PlayerProjectile turns on the gems and bubbles and disables the switch's
		// collider.
		Assert.True(gems.activeSelf && bubbles.particleEmitter.enabled && !toggle.collider.enabled);
		Host.Run(1.6f);
		// 1.6 s later the elevator must be rising, the toggle active and its collider on again.
		Assert.True(elevator.animation.IsPlaying("Anim_jellyrise02") && toggle.jellyvator_Active && toggle.collider.enabled);

		var lift = Part("Lift"); Scene.Add<Animation>(lift);
		var trigger = Scene.Live<Jelly_Elevator_Trigger>("Pad", set: t => { t.Jelly_Elevator = lift; t.Jelly_Particle = bubbles; t.playerActivated = true; });
		Host.Touch(trigger.gameObject, Scene.Body("Hero", "Player"));
		Host.Run(1.6f);
		Assert.True(lift.animation.IsPlaying("Anim_jellyrise02"));

		var vator = Scene.Make("Vator"); Scene.Add<BoxCollider>(vator); Scene.Add<ParticleEmitter>(vator, p => p.emit = false); Scene.Add<JellyVator_Trigger_Script>(vator); vator.On();
		var platform = Scene.Body("Platform", "JellyPlatform");
		Host.Touch(vator, platform);
		// The vator emits only while an object tagged JellyPlatform is in contact.
		Assert.True(vator.particleEmitter.emit);
		Host.Touch(vator, platform, false);
		Assert.False(vator.particleEmitter.emit);
	}

	[Fact]
	public void GemsArePickedUpAndTheClamShakesDancesAndSpawnsGems()
	{
		var hero = Scene.Body("Hero", "Player");
		var sfx = Prefab("GemSFX");
		var gem = Scene.Live<Gems>("Gem", set: g => g.grabSFX = sfx);
		Host.Touch(gem.gameObject, hero);
		Host.Step();
		// A picked-up gem is destroyed after a step and leaves one sound clone.
		Assert.False(gem);
		Assert.Equal(1, Scene.Count("GemSFX(Clone)"));

		var loot = Prefab("Loot");
		var clam = Scene.Live<GiantClam>("Clam", set: c => { Scene.Add<Animation>(c.gameObject); c.gem = new[] { loot, loot }; });
		Host.Touch(clam.gameObject, hero);
		Assert.True(clam.animation.IsPlaying("ClamShake"));
		clam.ClamDance();
		Assert.True(clam.animation.IsPlaying("ClamDance"));
		clam.SpawnGem();
		// The clam holds loot twice, yet one SpawnGem call must leave one Loot clone.
		Assert.Equal(1, Scene.Count("Loot(Clone)"));
	}

	[Fact]
	public void EffectsEmitStopTintAndCleanUp()
	{
		var fx = Scene.Make("FX");
		var emitter = Scene.Add<ParticleEmitter>(Scene.Make("E", parent: fx.transform).On(), e => e.emit = false);
		var pr = Scene.Add<ParticleRenderer>(emitter.gameObject);
		var controller = Scene.Add<FXController>(fx, c => c.red = Color.red);
		fx.On();
		Host.Step();
		controller.StartCoroutine(controller.StartEmit());
		Assert.True(emitter.emit);
		Host.Run(2.1f);
		// Emitting starts at once and must stop within 2.1 s; ColorChange(1) must set the
		// renderer's _TintColor to red.
		Assert.False(emitter.emit);
		controller.ColorChange(1);
		Assert.Equal(Color.red, pr.material.GetColor("_TintColor"));

		var toggle = Scene.Live<FX_Toggle>("Toggle", set: t => { t.particles = new[] { emitter }; t.singleShot = true; });
		toggle.StartCoroutine(toggle.ToggleOn());
		Assert.True(emitter.emit && toggle.emitting);
		Host.Run(0.6f);
		// A single-shot toggle must stop emitting within 0.6 s.
		Assert.False(emitter.emit);
		var once = Scene.Live<FX_Toggle>("Once", set: t => t.destroyOnFinish = true);
		var particles = Scene.Live<Particles>("Puff");
		var system = Scene.Make("Sparks"); Scene.Add<ParticleSystem>(system); Scene.Add<FXKiller>(system); system.On();
		var parent = Scene.Body("Torch");
		var fire = Scene.Live<FireParticles>("Fire", set: f => f.parentObj = parent);
		Host.Run(0.6f);
		Assert.False(once);
		Assert.False(system);
		// After 0.6 s the destroy-on-finish toggle and the FXKiller system are gone, while the
		// Particles object survives until 2.1 s in all.
		Assert.True(particles);
		Host.Run(1.5f);
		Assert.False(particles);
		Object.Destroy(fire.gameObject);
		Host.Step(); Host.Step();
		// Two steps after the fire object is destroyed, its parentObj must be destroyed too.
		Assert.False(parent);
	}

	[Fact]
	public void WarpLoadsItsLevelAndWaterTurnsFogOnAndOff()
	{
		var hero = Scene.Body("Hero", "Player");
		var warp = Scene.Live<Abyssal_Level_Warp>("Warp");
		Host.Touch(warp.gameObject, hero);
		// Touching the warp requests exactly one level, Abyssal_Rough_2.
		Assert.Equal(new[] { "Abyssal_Rough_2" }, Host.LevelRequests);

		var water = Scene.Live<Underwater>("Water");
		Host.Touch(water.gameObject, hero);
		Assert.True(RenderSettings.fog);
		// Entering the water turns fog on with a density of 0.04, and leaving turns it off.
		Assert.Equal(0.04f, RenderSettings.fogDensity);
		Host.Touch(water.gameObject, hero, false);
		Assert.False(RenderSettings.fog);
	}

	[Fact]
	public void FrameCounterWritesTheFrameRate()
	{
		var counter = Scene.Make("FPS");
		var text = Scene.Add<GUIText>(counter);
		Scene.Add<FramesPerSecond>(counter);
		counter.On();
		Host.Run(0.6f, 1f / 50f);
		// Frames of 1/50 s give a rate of 50 written with two decimals; without a GUIText the
		// counter must disable itself after one step.
		Assert.Equal("50.00", text.text);
		var bare = Scene.Live<FramesPerSecond>("Bare");
		Host.Step();
		Assert.False(bare.enabled);
	}

	[Fact]
	public void AmbienceAnimatesRotatesShrinksAndRelays()
	{
		var fish = Scene.Make("Angler");
		// With anglerDelay 1, the fish and its animation must be on within the 2.5 s run below.
		var angler = Scene.Live<AnglerDelay>("AnglerRoot", set: a => { Scene.Add<Animation>(a.gameObject); a.anglerDelay = 1; a.anglerFish = fish; });
		var shark = Scene.Body("BigShark"); Scene.Add<Animation>(shark);
		var sardines = Scene.Body("Sardines");
		var sequence = Scene.Live<SharkScript>("Sequence", set: s => { Scene.Add<Animation>(s.gameObject); s.shark = shark; s.sardine1 = sardines; });
		var small = Scene.Body("Small"); Scene.Add<Animation>(small);
		var lunge = Scene.Live<SmallShark>("Lunge", set: s => s.shark = small);
		var flyer = Scene.Make("Flyer"); Scene.Add<Animation>(flyer); Scene.Add<animation>(flyer); flyer.On();
		var spin = Scene.Live<RandomRotate>("Spin");
		var wobble = Scene.Live<RandomRotation3>("Wobble");
		var shrink = Scene.Live<bd>("Shrink");
		shrink.transform.localScale = new Vector3(30, 30, 1);
		var points = new[] { Scene.Body("P0").transform, Scene.Body("P1").transform };
		points[1].position = new Vector3(1, 2, 3);
		var line = Scene.Make("Line"); Scene.Add<LineRenderer>(line); Scene.Add<SineLine>(line, s => s.positions = points); line.On();
		var relay = Scene.Live<SoundPlayer>("Relay", parent: angler.transform);
		Host.Step();

		Assert.Equal(0.5f, flyer.animation["Anim_fly_001"].speed);
		// The spin's yaw must be a multiple of 90 after one step.
		Assert.Equal(0f, spin.transform.eulerAngles.y % 90f, 2);
		wobble.Stretch();
		Host.Run(1f);
		Assert.NotEqual(0f, wobble.transform.eulerAngles.z);
		// The line's second position must match the second point, (1, 2, 3).
		Assert.Equal(new Vector3(1, 2, 3), line.GetComponent<LineRenderer>().positions[1]);
		Host.Touch(lunge.gameObject, Scene.Body("Hero", "Player"));
		Assert.True(small.animation.IsPlaying("SharkLunge"));
		relay.SoundOn("Sardine");
		Host.Run(2.5f);
		Assert.True(fish.activeSelf && angler.animation.isPlaying);
		Assert.True(shrink.transform.localScale.x <= 0 && !shrink.shrinking);
		Host.Run(6f);
		// After 6 s more the sequence plays SharkSardine with the sardines shown, and calling
		// Sardine shows the shark.
		Assert.True(sequence.animation.IsPlaying("SharkSardine") && sardines.activeSelf);
		sequence.Sardine();
		Assert.True(shark.activeSelf);
	}
}
