/*
 * Scenario tests that load a named scene, build hand-made fixtures inside its load callback and
 * then drive time with Host.Step, Host.Run and Until. Small helpers add colliders, parented
 * children, named animation clips and numbered audio clips, while Count and Flat measure results.
 * BuildChase assembles the chase level shared by the two chase tests. It takes a callback for
 * extra obstacles and returns the pieces in a Chase record. Expected positions are traced from
 * fixture coordinates, so moving a fixture means changing its expected numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Rats, pigeons, the chase level, ambient sound and visual effects (J32, J33, J35-J38) and the rules they rest on.</summary>
public class CreaturesChaseAndEffectsTests : EngineTest
{
	/// <summary>
	/// trigger selects a detection volume over a solid collider.
	/// </summary>
	static BoxCollider Box(GameObject go, Vector3 size, bool trigger) {
		var c = go.AddComponent<BoxCollider>(); c.size = size; c.isTrigger = trigger; return c;
	}
	/// <summary>
	/// The child is created at the parent's position and then parented, so its local position
	/// starts at zero.
	/// </summary>
	static GameObject Child(GameObject parent, string name, params Type[] types) {
		var go = Obj(name, parent.transform.position, types); go.transform.parent = parent.transform; return go;
	}
	/// <summary>
	/// Each clip lasts one second and is registered under its own name, so IsPlaying and the
	/// indexer can find it.
	/// </summary>
	static Animation Anim(GameObject go, params string[] clips) {
		var a = go.AddComponent<Animation>();
		foreach (var c in clips) a.AddClip(Host.AnimClip(c, 1f), c);
		return a;
	}
	/// <summary>
	/// Clips are named name0 to name(n-1) in index order, which lets tests refer to a specific
	/// sound such as sounds[6].
	/// </summary>
	static AudioClip[] Clips(string name, int n, float length) {
		return Enumerable.Range(0, n).Select(i => Host.Clip(name + i, length)).ToArray();
	}
	/// <summary>
	/// Counts active objects with exactly this name, for example clones ending in (Clone).
	/// </summary>
	static int Count(string name) { return UnityEngine.Object.FindObjectsOfType(typeof(GameObject)).Count(g => g.name == name); }
	/// <summary>
	/// a and b are copies, so zeroing their y only affects this horizontal distance.
	/// </summary>
	static float Flat(Vector3 a, Vector3 b) { a.y = b.y = 0f; return Vector3.Distance(a, b); }

	[Fact]
	public void J32_Rats_SpawnGoToPointComeBackAndStopForTheBox() {
		GameObject dog = null, box = null, a = null, b = null, evade = null;
		RatSpawner spawner = null;
		var glow = new Material((Shader)null);
		// The rats are tethered to home at z=20. RatsHome at z=5 sends them toward point at x=100.
		// RatTarget, 40 south of point, calls them back. BoxZone at (60, 0, -40) is where the box
		// blocks that return.
		Vector3 home = new Vector3(0, 0, 20), point = new Vector3(100, 0, 0);
		Host.Load("Level1b", () => {
			// The rat prefab has MaxSpeed 40, tether weight 50 and evasion weight 20. It also has
			// a model with four clips, a renderer whose material the glow check reads, and an Eat
			// child holding EatRat.
			var rat = Host.Prefab("Rat"); rat.tag = "RatLayer";
			rat.AddComponent<AutonomousVehicle>().MaxSpeed = 40f;
			rat.AddComponent<SteerForWander>();
			rat.AddComponent<SteerForTether>().Weight = 50f;
			rat.AddComponent<SteerForEvasion>().Weight = 20f;
			foreach (var t in new[] { typeof(SteerForSphericalObstacleRepulsion), typeof(Speedometer), typeof(RandomizeStartPosition) }) rat.AddComponent(t);
			rat.AddComponent<RatAnim>().timeToChooseNewIdle = 5f;
			Box(rat, Vector3.one, true);
			var model = Child(rat, "Rat");
			Anim(model, "RunCycle", "IdleSniffing", "IdleSniffingLow", "Death");
			Child(model, "Rat_Rig_Root", typeof(MeshRenderer));
			Child(rat, "Eat", typeof(EatRat));
			spawner = Obj("RatSpawner", home, typeof(RatSpawner)).GetComponent<RatSpawner>();
			// Three rats within 4 units of the spawner, with tether distance 16 and range 4.
			spawner.ratObject = rat; spawner.spawnRadius = new Vector3(4, 0, 4); spawner.numberOfRats = 3;
			spawner.target = spawner.transform; spawner.tetherMaxDistance = 16f; spawner.tetherDistanceRange = 4f;
			a = Obj("RatsHome", new Vector3(0, 0, 5), typeof(RatMoveOnDetection)); Box(a, new Vector3(6, 4, 6), true);
			var move = a.GetComponent<RatMoveOnDetection>();
			move.numberOfRats = 3; move.targetPoint = Obj("RatPoint", point).transform; move.ratSpawner = spawner.gameObject; move.glowRat = glow;
			b = Obj("RatTarget", point + new Vector3(0, 0, -40), typeof(RatTargetDetector)); Box(b, new Vector3(6, 4, 6), true);
			b.GetComponent<RatTargetDetector>().originalPosition = a; b.GetComponent<RatTargetDetector>().ratSpawner = spawner.gameObject;
			var zone = Obj("BoxZone", new Vector3(60, 0, -40), typeof(BoxRatDisable)); Box(zone, new Vector3(6, 4, 6), true);
			zone.GetComponent<BoxRatDisable>().ratTarget = b;
			evade = Obj("Evade", point + new Vector3(0, 0, 45), typeof(ReEnableEvade)); Box(evade, new Vector3(4, 4, 4), true);
			dog = Obj("Dog", new Vector3(-50, 0, -40)); dog.tag = "Player"; Box(dog, Vector3.one, false);
			box = Obj("Box", new Vector3(60, 0, -80)); box.tag = "MoveableObject"; Box(box, new Vector3(2, 2, 2), false);
		});
		Host.Step();
		// Each spawned rat is tethered at home with a maximum distance of 12..16, meaning 16 less
		// at most the 4-unit range.
		var rats = spawner.GetRats().Cast<GameObject>().ToList();
		Assert.Equal(3, rats.Count);
		Assert.All(rats, r => {
			var t = r.GetComponent<SteerForTether>();
			Assert.Equal(home, t.TetherPosition);
			Assert.InRange(t.MaximumDistance, 12f, 16f);
		});
		// near requires every rat to be within d of p, ignoring height. playing requires every
		// rat's model to be playing the clip.
		Func<Vector3, float, bool> near = (p, d) => rats.All(r => Flat(r.transform.position, p) <= d);
		Func<string, bool> playing = clip => rats.All(r => r.GetComponentInChildren<Animation>().IsPlaying(clip));
		bool ran = false;
		// ran |= keeps the condition satisfied once RunCycle has been seen in any frame, so the
		// frame where the rats arrive within 31 of point need not still be running. On arrival
		// they carry the glow material and rat 0's evasion weight is 0.
		dog.transform.position = a.transform.position;
		Assert.True(Until(() => (ran |= playing("RunCycle")) && near(point, 31f), 6f));
		Assert.All(rats, r => Assert.Same(glow, r.transform.Find("Rat/Rat_Rig_Root").renderer.sharedMaterial));
		Assert.Equal(0f, rats[0].GetComponent<SteerForEvasion>().Weight);
		// Touching Evade restores rat 0's evasion weight to 20, and 1.5 s later every rat is
		// sniffing idly.
		rats[0].transform.position = evade.transform.position;
		Host.Step(3);
		Assert.Equal(20f, rats[0].GetComponent<SteerForEvasion>().Weight);
		Host.Run(1.5f);
		Assert.True(rats.All(r => r.GetComponentInChildren<Animation>().IsPlaying("IdleSniffing") || r.GetComponentInChildren<Animation>().IsPlaying("IdleSniffingLow")));
		// With the dog at RatTarget, the home detector runs again, tether distance becomes 16, and
		// within 8 s the rats are within 20 of RatsHome.
		dog.transform.position = b.transform.position;
		Host.Step(3);
		Assert.True(a.GetComponent<RatMoveOnDetection>().detectorRunning);
		Assert.All(rats, r => Assert.Equal(16f, r.GetComponent<SteerForTether>().MaximumDistance));
		Assert.True(Until(() => near(a.transform.position, 20f), 8f));
		// With the box at BoxZone and the dog away, the target detector stops. The rats are marked
		// boxInPlace but are not yet eatable.
		box.transform.position = new Vector3(60, 0, -40);
		dog.transform.position = new Vector3(-50, 0, -40);
		Host.Step(3);
		Assert.False(b.GetComponent<RatTargetDetector>().detectorRunning);
		Assert.All(rats, r => Assert.True(r.GetComponentInChildren<EatRat>().boxInPlace));
		Assert.All(rats, r => Assert.False(r.GetComponentInChildren<EatRat>().eatable));
		// Sent out again and then called back with the box in place, the rats stay within 16 of
		// point. Their tether distance is 15, and they become eatable with the Eat child tagged
		// Food.
		dog.transform.position = a.transform.position;
		Assert.True(Until(() => near(point, 31f), 6f));
		dog.transform.position = b.transform.position;
		Host.Run(3f);
		Assert.True(near(point, 16f));
		Assert.All(rats, r => Assert.Equal(15f, r.GetComponent<SteerForTether>().MaximumDistance));
		Assert.All(rats, r => Assert.True(r.GetComponentInChildren<EatRat>().eatable));
		Assert.All(rats, r => Assert.Equal("Food", r.transform.Find("Eat").gameObject.tag));
		// A rat reaching RatTarget stops with MaxSpeed 0. Moving the box away releases it at 200.
		// Obstacle repulsion weight is 1 on every rat.
		rats[0].transform.position = b.transform.position;
		Host.Step(3);
		Assert.Equal(0f, rats[0].GetComponent<AutonomousVehicle>().MaxSpeed);
		box.transform.position = new Vector3(60, 0, -80);
		Host.Step(2);
		Assert.Equal(200f, rats[0].GetComponent<AutonomousVehicle>().MaxSpeed);
		Assert.All(rats, r => Assert.Equal(1f, r.GetComponent<SteerForSphericalObstacleRepulsion>().Weight));
		Assert.Empty(Host.Faults);
	}

	[Fact]
	public void RatSpawner_WithoutWanderTheRatsStillWhileThePrefabKeepsItsWeight_DestroyRatsRemovesThem() {
		GameObject rat = null;
		RatSpawner spawner = null;
		Host.Load("Level1b", () => {
			rat = Host.Prefab("Rat");
			// The prefab's wander weight is 3.
			rat.AddComponent<SteerForWander>().Weight = 3f;
			foreach (var t in new[] { typeof(AutonomousVehicle), typeof(SteerForTether), typeof(RandomizeStartPosition) }) rat.AddComponent(t);
			Anim(Child(rat, "Rat"), "RunCycle");
			spawner = Obj("RatSpawner", Vector3.zero, typeof(RatSpawner)).GetComponent<RatSpawner>();
			spawner.ratObject = rat; spawner.numberOfRats = 3; spawner.target = spawner.transform;
		});
		Host.Step();
		var rats = spawner.GetRats().Cast<GameObject>().ToList();
		// Spawned copies start with wander weight 0 while the prefab keeps 3. UnFreezeRats sets
		// the copies back to 3.
		Assert.All(rats, r => Assert.Equal(0f, r.GetComponent<SteerForWander>().Weight));
		Assert.Equal(3f, rat.GetComponent<SteerForWander>().Weight);
		spawner.UnFreezeRats();
		Assert.All(rats, r => Assert.Equal(3f, r.GetComponent<SteerForWander>().Weight));
		// DestroyRats(2) removes two of the three. After a frame one clone remains in the scene
		// and in GetRats.
		spawner.DestroyRats(2);
		Host.Step();
		Assert.Equal(1, Count("Rat(Clone)"));
		Assert.Single(spawner.GetRats());
	}

	[Fact]
	public void J33_Pigeons_FlyUpWhileTheDogIsInsideAndLandWhenItLeaves() {
		GameObject dog = null;
		TetherDisable nest = null;
		// Seven numbered pigeon sounds. The test expects index 6 after flying up and index 3 or 4
		// after landing.
		var sounds = Clips("pigeon", 7, 0.3f);
		Host.Load("Level1c", () => {
			var pigeon = Host.Prefab("Pigeon");
			pigeon.AddComponent<AutonomousVehicle>().MaxSpeed = 20f;
			foreach (var t in new[] { typeof(SteerForTether), typeof(SteerForEvasion), typeof(SteerForWander) }) pigeon.AddComponent(t);
			pigeon.AddComponent<SteerForPoint>().Weight = 0f;
			pigeon.AddComponent<RandomizeStartPosition>().Radius = new Vector3(3, 0, 3);
			var model = Child(pigeon, "Model");
			Anim(model, "flying", "TakeOff", "IdleA", "IdleC", "WalkA", "WalkB", "DieAnim");
			var anim = model.AddComponent<PigeonAnim>();
			anim.parentObject = pigeon; anim.pigeonSound = model.GetComponent<AudioSource>(); anim.pigeonSounds = sounds;
			anim.takeoffTime = 1f; anim.flyingAnimationSpeed = anim.takeoffAnimationSpeed = 1f; anim.minTime = 0.1f; anim.maxTime = 0.3f; anim.pigeonMasterVolume = 1f;
			// A 20-wide nest trigger at the origin with two pigeons. The dog starts outside at
			// x=50.
			var go = Obj("Pigeons", Vector3.zero, typeof(TetherDisable)); Box(go, new Vector3(20, 10, 20), true);
			nest = go.GetComponent<TetherDisable>();
			nest.pigeonObject = pigeon; nest.numberOfPigeons = 2; nest.flyUpOnEnter = nest.flyBackOnExit = true;
			nest.pigeonFlyHeight = 30f; nest.flyingDiameter = 5f; nest.tetherWeightHigh = 10f; nest.tetherWeightLow = 1f; nest.wanderWeightHigh = 1f;
			dog = Obj("Dog", new Vector3(50, 0, 0)); dog.tag = "Player"; Box(dog, Vector3.one, false);
		});
		// After 1 s both birds stand at y=0, idling.
		Host.Run(1f);
		var birds = UnityEngine.Object.FindObjectsOfType(typeof(PigeonAnim)).Cast<PigeonAnim>().ToList();
		Func<string[], bool> playing = clips => birds.All(p => clips.Any(c => p.animation.IsPlaying(c)));
		Assert.Equal(2, birds.Count);
		Assert.All(birds, p => Assert.Equal(0f, p.parentObject.transform.position.y));
		Assert.True(playing(new[] { "IdleA", "IdleC" }));
		// With the dog inside, both birds rise above 15 within 3 s and play flying. heard marks
		// how many one-shots were played before landing starts.
		dog.transform.position = Vector3.zero;
		Host.Run(3f);
		Assert.All(birds, p => Assert.True(p.parentObject.transform.position.y > 15f));
		Assert.True(playing(new[] { "flying" }));
		Assert.Contains(sounds[6], Host.OneShots);
		int heard = Host.OneShots.Count;
		// Once the dog leaves, both birds must be back at y=0 with MaxSpeed 40 within 6 s, then
		// stay grounded, idling or walking, and play a landing sound.
		dog.transform.position = new Vector3(50, 0, 0);
		Assert.True(Until(() => birds.All(p => p.parentObject.transform.position.y == 0f && p.parentObject.GetComponent<AutonomousVehicle>().MaxSpeed == 40f), 6f));
		Host.Run(3f);
		Assert.All(birds, p => Assert.Equal(0f, p.parentObject.transform.position.y));
		Assert.True(playing(new[] { "IdleA", "IdleC", "WalkA", "WalkB" }));
		Assert.Contains(Host.OneShots.Skip(heard), c => c == sounds[3] || c == sounds[4]);
		// With flyUpOnEnter off, the dog entering no longer lifts them.
		nest.flyUpOnEnter = false;
		dog.transform.position = Vector3.zero;
		Host.Run(1f);
		Assert.All(birds, p => Assert.Equal(0f, p.parentObject.transform.position.y));
		Assert.Empty(Host.Faults);
	}

	/// <summary>
	/// Handles to the chase level's pieces, filled in by BuildChase and read by the chase tests.
	/// </summary>
	sealed class Chase { public GameObject dog, catcher, sphere, gimp; public ChaseController run; public DogChaserAI ai; public Animation anim; public AudioSource voice; }

	/// <summary>The chase level: Laika on a long ground with the dog catcher 50 behind, its smack sphere, the camera rig and its lock.</summary>
	static Chase BuildChase(float smackInterval, float cameraLockZ, Action<Chase> more) {
		var c = new Chase();
		Host.Load("LevelChase", () => {
			// The ground is 200 wide and runs z -500..2500, with its top face at y=0.
			Box(Obj("Ground", new Vector3(0, -0.5f, 1000)), new Vector3(200, 1, 3000), false);
			Obj("Tutorials", Vector3.zero, typeof(TutorialManager));
			// Laika's two AudioSources are split by index: the first for action sounds, the second
			// for the death sound.
			c.dog = Obj("Laika", new Vector3(0, 1, 10), typeof(CharacterController), typeof(SimpleFader), typeof(AudioSource), typeof(AudioSource));
			c.dog.tag = "Player"; c.dog.layer = 2;
			Anim(c.dog, "Run", "RunReallyFast", "JumpAnticipationChase", "JumpAirChase", "JumpLandChase", "Crash");
			var r = c.run = c.dog.AddComponent<ChaseController>();
			var sources = c.dog.GetComponents<AudioSource>();
			r.enabled = true; r.maxSpeed = 125000f; r.dragPercentage = 0.02f; r.strafeSpeed = 25000f; r.gravity = 50f; r.jumpApex = 3f;
			r.airSpeedPercentage = 0.9f; r.regainStrafePercentage = 0.05f; r.maxTiltAngle = 20f; r.tiltSpeed = 1f; r.toNormalTiltSpeed = 0.3f;
			r.respawnTimeAfterDeath = 0.5f; r.actionMasterVolume = 1f; r.actionSound = sources[0]; r.dieSound = sources[1];
			r.actionSounds = Clips("action", 2, 0.5f); sources[1].clip = Host.Clip("die", 2f);
			// The ObstacleSaver is a 2-unit trigger riding on Laika.
			Box(Child(c.dog, "Saver", typeof(ObstacleSaver)), new Vector3(2, 2, 2), true);
			// The catcher's first source is its voice and the second its obstacle hit sound.
			c.catcher = Obj("DogCatcher", new Vector3(0, 1, -40), typeof(CharacterController), typeof(AudioSource), typeof(AudioSource), typeof(DogChaserAudio), typeof(DogChaserAI));
			c.catcher.tag = "DogCatcher";
			var voices = c.catcher.GetComponents<AudioSource>();
			var audio = c.catcher.GetComponent<DogChaserAudio>();
			audio.dcSounds = Clips("dc", 19, 0.4f); audio.dcSound = c.voice = voices[0]; audio.dcMasterVolume = 1f;
			// The smack sphere is a DeathZone. J36 expects it to end up at the dog's z when a
			// smack lands.
			c.sphere = Obj("DogCatcherSmackSphere", Vector3.zero, typeof(DeathZone)); Box(c.sphere, new Vector3(6, 6, 6), true);
			var ai = c.ai = c.catcher.GetComponent<DogChaserAI>();
			ai.player = c.dog; ai.targetSphere = c.sphere; ai.splashWater = Host.Prefab("Splash"); ai.dcHitObstacle = voices[1];
			// initialDistance 50 less penaltyDistanceSubtraction 10 gives the 40 that J35 reads
			// from newDistanceHealth after one bump.
			ai.smackDistance = 20; ai.smackingTimeLength = 1f; ai.goToSpeed = 0.1f; ai.goBackSpeed = 0.05f; ai.smackInterval = smackInterval;
			ai.smackIntervalMultiplierWhenClose = 0.5f; ai.initialDistance = 50; ai.penaltyDistanceSubtraction = 10; ai.gravity = 0.05f; ai.jumpApexHeight = 3f;
			var model = Child(c.catcher, "Model", typeof(DogChaserAnim));
			c.anim = Anim(model, "SprintRun", "SprintSmack", "SprintRaiseArm", "SprintRaiseArmLOOP", "Jump", "Crash");
			model.GetComponent<DogChaserAnim>().dogChaser = c.catcher;
			// The camera rig sits 6 up and follows Laika. The lock trigger at cameraLockZ stops
			// its z from following.
			c.gimp = Obj("CameraGimp", new Vector3(0, 6, 0), typeof(CameraGimp));
			c.gimp.GetComponent<CameraGimp>().laika = c.dog;
			Child(c.gimp, "Camera", typeof(Camera)).tag = "MainCamera";
			var lockZone = Obj("CameraLock", new Vector3(0, 1, cameraLockZ), typeof(CameraTrigger)); Box(lockZone, new Vector3(40, 6, 2), true);
			lockZone.GetComponent<CameraTrigger>().gimp = c.gimp;
			more(c);
		});
		return c;
	}

	[Fact]
	public void J35_ChaseRunner_RunsStrafesJumpsDiesRespawnsAtTheCheckpointAndLocksTheCamera() {
		GameObject checkpoint = null, rope = null;
		Bumpstacle bump = null;
		var c = BuildChase(1000f, 300f, ch => {
			// Checkpoint at z=40, a rope with a bumping knot at z=80, and a ditch on the left
			// spanning x -19..-9 and z 120..260.
			checkpoint = Obj("Checkpoint", new Vector3(0, 1, 40), typeof(Checkpoint)); Box(checkpoint, new Vector3(40, 6, 2), true);
			rope = Obj("Rope", new Vector3(0, 1, 80), typeof(Rigidbody), typeof(ObstacleResetter)); rope.layer = 12; Box(rope, new Vector3(20, 4, 1), true);
			var knot = Child(rope, "Knot", typeof(Bumpstacle)); Box(knot, new Vector3(20, 4, 1), true);
			bump = knot.GetComponent<Bumpstacle>(); bump.inputBumpPenaltyPercentage = 0.5f;
			var ditch = Obj("Ditch", new Vector3(-14, 1, 190), typeof(DeathZone)); Box(ditch, new Vector3(10, 6, 140), true);
		});
		var run = c.run;
		Func<Vector3> at = () => c.dog.transform.position;
		// Within 4 s Laika is sprinting past the checkpoint, whose collider is then disabled.
		Assert.True(Until(() => run.State == ChaseController.CharacterState.Sprinting, 4f));
		Assert.True(at().z > 40f);
		Assert.False(checkpoint.GetComponent<BoxCollider>().enabled);
		// Hitting the knot slows Laika, plays the second action sound, cuts the catcher's distance
		// to 40 and knocks the rope.
		Assert.True(Until(() => bump.beenBumped, 3f));
		Host.Step(2);
		Assert.Equal(ChaseController.CharacterState.SlowedDown, run.State);
		Assert.Same(run.actionSounds[1], run.actionSound.clip);
		Assert.Equal(40, c.ai.newDistanceHealth);
		Assert.NotEqual(Vector3.zero, rope.rigidbody.velocity);
		// The rope is nudged 1 unit so that its later reset to home can be observed.
		var ropeHome = rope.transform.position;
		rope.transform.position += new Vector3(1, 0, 0);
		// Space lifts Laika above y=3 within a second, and she lands back at y=1.
		Host.Press(KeyCode.Space);
		Assert.True(Until(() => at().y > 3f, 1f));
		Assert.Equal(ChaseController.CharacterState.Jumping, run.State);
		Assert.True(Until(() => run.State != ChaseController.CharacterState.Jumping, 2f));
		Assert.Equal(1f, at().y, 2);
		// Holding D strafes toward negative x with a tilt of 15..22 degrees matching the body. The
		// rig follows at half her x and at her z.
		Host.Hold(KeyCode.D);
		Host.Run(0.5f);
		Assert.True(at().x < -3f);
		Assert.InRange(run.currentZ_angle, 15f, 22f);
		Assert.Equal(run.currentZ_angle, c.dog.transform.eulerAngles.z, 1);
		Assert.Equal(at().x / 2f, c.gimp.transform.position.x, 2);
		Assert.Equal(at().z, c.gimp.transform.position.z, 2);
		// Strafing on leads into the ditch. She crashes and the death sound plays. She respawns at
		// the checkpoint with x=0 and z 40..42, and the rope returns to within 0.2 of home,
		// un-bumped and dynamic.
		Assert.True(Until(() => run.State == ChaseController.CharacterState.CrashedInDitch, 4f));
		Host.Release(KeyCode.D);
		Assert.True(run.dieSound.isPlaying);
		Assert.True(Until(() => at().z < 50f, 2f));
		Assert.Equal(0f, at().x, 2);
		Assert.InRange(at().z, 40f, 42f);
		Host.Run(0.4f);
		Assert.True(Vector3.Distance(ropeHome, rope.transform.position) < 0.2f);
		Assert.False(bump.beenBumped);
		Assert.False(rope.rigidbody.isKinematic);
		// Immortality after respawn wears off. By z=320 she is immortal again and the rig has
		// stopped at 295..301 near the lock.
		Assert.True(Until(() => !run.isImmortal, 2f));
		Assert.True(Until(() => at().z > 320f, 10f));
		Assert.True(run.isImmortal);
		Assert.InRange(c.gimp.transform.position.z, 295f, 301f);
		Assert.Empty(Host.Faults);
	}

	[Fact]
	public void J36_Chaser_KeepsDistanceJumpsSmacksSoundsTrashAndCrashes() {
		AudioSource bin = null, emitterBin = null;
		// Smack every 3 s and lock at 165. Jump trigger at z=20, crash trigger at 260, an empty
		// bin at 200 and a tipped full bin at 215, both solid on layer 12.
		var c = BuildChase(3f, 165f, ch => {
			Box(Obj("JumpHere", new Vector3(0, 1, 20), typeof(DogChaserJumpTrigger)), new Vector3(40, 6, 2), true);
			Box(Obj("CrashHere", new Vector3(0, 1, 260), typeof(CrashTrigger)), new Vector3(40, 6, 2), true);
			var can = Obj("Bin", new Vector3(0, 1, 200), typeof(Rigidbody), typeof(AudioSource), typeof(DogCatcherBumpingIntoTrashcanSound));
			var full = Obj("FullBin", new Vector3(0, 1, 215), typeof(Rigidbody), typeof(AudioSource), typeof(TrashEmitter));
			foreach (var go in new[] { can, full }) { go.layer = 12; Box(go, new Vector3(2, 2, 2), false); go.audio.clip = Host.Clip("bin", 1f); }
			full.transform.rotation = Quaternion.Euler(-90, 0, 0);
			can.GetComponent<DogCatcherBumpingIntoTrashcanSound>().trashSound = bin = can.audio;
			full.GetComponent<TrashEmitter>().trashSound = emitterBin = full.audio;
		});
		var ai = c.ai;
		var sounds = c.catcher.GetComponent<DogChaserAudio>().dcSounds;
		Func<float> gap = () => c.dog.transform.position.z - c.catcher.transform.position.z;
		// After 1.5 s the catcher sprints with the dog's lead at 39..41 and SprintRun dominant.
		Host.Run(1.5f);
		Assert.Equal(DogChaserAI.CharacterState.Sprinting, ai.State);
		Assert.InRange(gap(), 39f, 41f);
		Assert.True(c.anim["SprintRun"].weight > 0.9f);
		// Passing the jump trigger, it jumps above y=3 with Jump weighted in.
		Assert.True(Until(() => ai.State == DogChaserAI.CharacterState.SprintingJumping, 2f));
		Assert.True(Until(() => c.catcher.transform.position.y > 3f, 0.5f));
		Assert.True(c.anim["Jump"].weight > 0.1f);
		// While closing in it plays a voice clip from indices 9..15. It then catches Laika, who
		// crashes, with clip 18, the smack animation, one splash and the sphere on her z.
		Assert.True(Until(() => ai.State == DogChaserAI.CharacterState.SprintingCloser, 2f));
		Assert.Contains(c.voice.clip, sounds.Skip(9).Take(7));
		Assert.True(c.voice.isPlaying);
		Assert.True(Until(() => c.run.State == ChaseController.CharacterState.CrashedInDitch, 2f));
		Assert.Same(sounds[18], c.voice.clip);
		Assert.True(c.anim["SprintSmack"].weight > 0.5f);
		Assert.Equal(1, Count("Splash(Clone)"));
		Assert.InRange(c.sphere.transform.position.z, c.dog.transform.position.z - 1f, c.dog.transform.position.z + 1f);
		// Both bins sound within 12 s. The crash trigger then halts the catcher: its z stays
		// fixed, the gap exceeds 60, voice 4 or 5 and Crash play, and Laika sprints on.
		Assert.True(Until(() => bin.isPlaying && emitterBin.isPlaying, 12f));
		Assert.True(Until(() => ai.hasCrashed, 3f));
		float stop = c.catcher.transform.position.z;
		Host.Run(1f);
		Assert.Equal(stop, c.catcher.transform.position.z);
		Assert.True(gap() > 60f);
		Assert.Equal(DogChaserAI.CharacterState.Crashed, ai.State);
		Assert.Contains(c.voice.clip, new[] { sounds[4], sounds[5] });
		Assert.True(c.anim["Crash"].weight > 0.5f);
		Assert.Equal(ChaseController.CharacterState.Sprinting, c.run.State);
		Assert.Empty(Host.Faults);
	}

	[Fact]
	public void J37_AmbientSound_AmbienceMusicLampRainFenceAndThunder() {
		GameObject cam = null, lamp = null, ball = null;
		AmbientSoundManager ambient = null;
		AudioSource one = null, two = null, music = null, drop = null, thunder = null;
		AudioSource[] fences = null;
		var ambiences = Clips("amb", 2, 100f);
		var drops = Clips("drop", 3, 0.5f);
		Light flash = null;
		Host.Load("Level2a", () => {
			cam = Obj("Main Camera", new Vector3(0, 5, -10), typeof(Camera), typeof(AudioListener)); cam.tag = "MainCamera";
			cam.transform.rotation = Quaternion.Euler(10, 30, 0);
			ambient = Obj("Ambience", Vector3.zero, typeof(AudioSource), typeof(AmbientSoundManager)).GetComponent<AmbientSoundManager>();
			// Two 100-second ambiences with a starting low-pass of 8000.
			ambient.ambience = ambient.audio; ambient.ambiences = ambiences; ambient.startLowPass = 8000f;
			var chase = Obj("ChaseLaika", Vector3.zero, typeof(AudioSource), typeof(AudioSource), typeof(ChaseMusic)).GetComponent<ChaseMusic>();
			one = chase.one = chase.GetComponents<AudioSource>()[0]; two = chase.two = chase.GetComponents<AudioSource>()[1];
			// Chase music should start on one, which is 1 s long, and move to two, which is 30 s,
			// both at volume 0.7.
			one.clip = Host.Clip("one", 1f); two.clip = Host.Clip("two", 30f); chase.musicMasterVolume = 0.7f;
			var fader = Obj("Music", Vector3.zero, typeof(AudioSource), typeof(MusicFader)).GetComponent<MusicFader>();
			music = fader.music = fader.audio; music.clip = Host.Clip("music", 100f);
			// The lamp is far away at x=1000 with a looping buzz.
			lamp = Obj("Lamp", new Vector3(1000, 0, 0), typeof(LampPostSound));
			lamp.GetComponent<LampPostSound>().lampPostSound = lamp.audio; lamp.audio.clip = Host.Clip("buzz", 2f); lamp.audio.loop = true;
			var rain = Obj("Rain", Vector3.zero, typeof(RainDropSound)).GetComponent<RainDropSound>();
			// Rain drops are spaced 0.2..0.4 s apart, at half master volume and minimum distance
			// 5.
			drop = rain.drop = rain.audio; rain.drops = drops; rain.masterVolume = 0.5f; rain.minTime = 0.2f; rain.maxTime = 0.4f; rain.minDist = 5;
			var fence = Obj("Fence", new Vector3(0, 0, 50), typeof(AudioSource), typeof(AudioSource), typeof(FenceSound));
			Box(fence, new Vector3(10, 2, 1), false);
			fences = fence.GetComponent<FenceSound>().fences = fence.GetComponents<AudioSource>();
			foreach (var f in fences) f.clip = Host.Clip("rattle", 1f);
			fence.GetComponent<FenceSound>().masterVolume = 0.6f;
			// The ball starts 10 units beyond the fence, and moving it onto the fence is meant to
			// rattle it.
			ball = Obj("Ball", new Vector3(0, 0, 60), typeof(Rigidbody)); Box(ball, Vector3.one, false);
			var sky = Obj("Lightning", Vector3.zero, typeof(Light), typeof(AudioSource), typeof(LightningScript));
			flash = sky.light; flash.enabled = false;
			thunder = sky.GetComponent<LightningScript>().thunder = sky.audio; thunder.clip = Host.Clip("thunder", 3f);
			sky.GetComponent<LightningScript>().minTime = 1f;
		});
		music.Play();
		Host.Step();
		// After one frame the test expects the second ambience to be chosen and playing, with one
		// playing first at 0.7 and every fence source at 0.6.
		Assert.Same(ambiences[1], ambient.ambience.clip);
		Assert.True(ambient.ambience.isPlaying && one.isPlaying && !two.isPlaying);
		Assert.Equal(0.7f, one.volume);
		Assert.All(fences, f => Assert.Equal(0.6f, f.volume));
		// By 0.35 s a drop is playing: the first clip, at minimum distance 5 with pitch 0.91..1.1.
		Host.Run(0.35f);
		Assert.True(drop.isPlaying);
		Assert.Same(drops[0], drop.clip);
		Assert.Equal(5f, drop.minDistance);
		Assert.InRange(drop.pitch, 0.91f, 1.1f);
		// Within a second two takes over from one at the same volume.
		Assert.True(Until(() => two.isPlaying, 1f));
		Assert.False(one.isPlaying);
		Assert.Equal(0.7f, two.volume);
		Assert.False(lamp.audio.isPlaying);
		// Moving the camera to x=900, 100 from the lamp, starts the buzz, and moving it back stops
		// it.
		cam.transform.position = new Vector3(900, 0, 0);
		Host.Step();
		Assert.True(lamp.audio.isPlaying);
		cam.transform.position = new Vector3(0, 5, -10);
		Host.Step();
		Assert.False(lamp.audio.isPlaying);
		// The ball on the fence rattles the first source at a volume near the 0.6 master.
		ball.transform.position = new Vector3(0, 0, 50);
		Host.Step(2);
		Assert.True(fences[0].isPlaying);
		Assert.InRange(fences[0].volume, 0.55f, 0.67f);
		// Sixty frames after FadeMusic the music is at 0.88. The ambience is below 1 and turned
		// like the camera, with its low-pass cutoff at 7000..9100.
		music.GetComponent<MusicFader>().FadeMusic();
		Host.Step(60);
		Assert.Equal(0.88f, music.volume, 3);
		Assert.True(ambient.ambience.volume < 1f);
		Assert.Equal(cam.transform.rotation, ambient.transform.rotation);
		Assert.InRange(ambient.GetComponent<AudioLowPassFilter>().cutoffFrequency, 7000f, 9100f);
		// The first lightning comes after 6 s of game time, with thunder, and the flash is off
		// again 0.15 s later.
		Assert.True(Until(() => flash.enabled, 6f));
		Assert.True(Time.time > 6f);
		Assert.True(thunder.isPlaying);
		Host.Run(0.15f);
		Assert.False(flash.enabled);
		Assert.Empty(Host.Faults);
	}

	[Fact]
	public void J38_VisualEffects_MoveRotateFlickerGlowBreatheAndScatterLeaves() {
		GameObject bob = null, spin = null, frame = null, dog = null, smoke = null, park = null, rock = null, pile = null;
		Light fire = null, torch = null, sputnik = null;
		ParticleEmitter inner = null;
		ParticleSystem breath = null;
		Material dull = new Material(Shader.Find("Diffuse"));
		Host.Load("Park", () => {
			bob = Obj("Buoy", new Vector3(5, 2, 5), typeof(Bob));
			var b = bob.GetComponent<Bob>(); b.min = 0f; b.max = 1f;
			spin = Obj("Spin", Vector3.zero, typeof(CameraRotate360)); spin.GetComponent<CameraRotate360>().rotationSpeed = 1.5f;
			frame = Obj("Frame", Vector3.zero, typeof(FrameRotation)); frame.GetComponent<FrameRotation>().perFrameRotation = new Vector3(0, 45, 0);
			var f = Obj("Fire", Vector3.zero, typeof(Light), typeof(FlickeringFire)).GetComponent<FlickeringFire>();
			fire = f.lightSource = f.light; f.maxFrequencyInSec = 0.3f; f.maxOffTimenSec = 0.2f;
			var t = Obj("Torch", Vector3.zero, typeof(Light), typeof(FlickeringLight)).GetComponent<FlickeringLight>();
			torch = t.lightSource = t.light; t.fadeUpFactor = 0.5f;
			t.innerCore = inner = Obj("Inner", Vector3.zero, typeof(ParticleEmitter)).particleEmitter; inner.maxSize = 2f;
			t.outerCore = Obj("Outer", Vector3.zero, typeof(ParticleEmitter)).particleEmitter;
			t.smoke = Obj("Smoke", Vector3.zero, typeof(ParticleEmitter)).particleEmitter;
			sputnik = Obj("Sputnik", Vector3.zero, typeof(Light), typeof(FlickeringLightForSputnik)).light;
			park = Obj("ParkLight", Vector3.zero, typeof(MeshRenderer), typeof(FlickerinLightPark));
			park.renderer.sharedMaterial = new Material(Shader.Find("Particles/Additive"));
			park.renderer.sharedMaterial.SetColor("_TintColor", new Color(0.2f, 0.2f, 0.2f, 1f));
			rock = Obj("Rock", Vector3.zero, typeof(MeshRenderer), typeof(GlowControl));
			rock.renderer.sharedMaterial = new Material(Shader.Find("RimLighting"));
			rock.GetComponent<GlowControl>().notGlowingMaterial = dull;
			var bt = Obj("Breath", Vector3.zero, typeof(ParticleSystem), typeof(breathTest)).GetComponent<breathTest>();
			breath = bt.breathParticles = bt.particleSystem; bt.breathInterval = 0.5f; bt.numberOfParticles = 10;
			smoke = Obj("Chimney", new Vector3(200, 0, 0), typeof(ParticleSystem), typeof(EnableParticleSystemByTargetDistance));
			var e = smoke.GetComponent<EnableParticleSystemByTargetDistance>(); e.enableDistance = 20f; e.disableDistance = 40f;
			e.target = dog = Obj("Dog", Vector3.zero);
			smoke.particleSystem.Play();
			pile = Obj("Leaves", new Vector3(10, 0, 10), typeof(MeshFilter), typeof(RandomLeafPile));
			pile.GetComponent<MeshFilter>().sharedMesh = Square();
			pile.GetComponent<RandomLeafPile>().leafNode = Host.Prefab("Leaf");
		});
		var ys = new List<float>();
		bool relit = false, outAgain = false;
		// Records the buoy's height each frame and tracks the fire going on (intensity 0.5..1.5)
		// and then off again. It never returns true, so Until always runs the full second. Frame
		// zero is skipped.
		Func<bool> watch = () => {
			if (Time.frameCount == 0) return false;
			ys.Add(bob.transform.position.y);
			if (fire.intensity > 0f) { Assert.InRange(fire.intensity, 0.5f, 1.5f); relit = true; } else if (relit) outAgain = true;
			return false;
		};
		Until(watch, 1f);
		Assert.Equal(90f, spin.transform.eulerAngles.y, 1);
		Assert.Equal(45f, frame.transform.eulerAngles.y, 1);
		Assert.Equal(new Vector2(5, 5), new Vector2(bob.transform.position.x, bob.transform.position.z));
		Assert.True(ys.Max() - ys.Min() > 0.1f && ys.Min() >= 1f && ys.Max() <= 3f);
		Assert.NotEqual(Quaternion.identity, bob.transform.rotation);
		Assert.True(relit && outAgain);
		// After that second the inner core is at 1 and the sputnik at 0.5. The breath holds 10
		// particles, the chimney is stopped with the dog 200 away, and the pile has one leaf per
		// vertex (4) scaled 0.1..0.5.
		Assert.Equal(1f, inner.maxSize, 1);
		Assert.Equal(0.5f, sputnik.intensity);
		Assert.Equal(10, breath.particleCount);
		Assert.False(smoke.particleSystem.isPlaying);
		Assert.Equal(4, pile.transform.childCount);
		Assert.All(pile.transform.Cast<Transform>(), l => Assert.InRange(l.localScale.x, 0.1f, 0.5f));
		Host.Step(5);
		// The park tint's red and the rock's rim power must match ping-pong formulas of the
		// current Time.time.
		Assert.Equal(0.2f + Mathf.PingPong(Time.time * 4f, 0.4f), park.renderer.material.GetColor("_TintColor").r, 4);
		Assert.Equal(1f + Mathf.PingPong(Time.time * 2f, 3f), rock.renderer.material.GetFloat("_RimPower"), 4);
		// The dog is now about 13.5 from the chimney, √(10²+9²), inside the 20 enable distance.
		dog.transform.position = new Vector3(190, 9, 0);
		rock.GetComponent<GlowControl>().Glow(false);
		Host.Run(1.2f);
		Assert.True(smoke.particleSystem.isPlaying);
		Assert.Same(dull, rock.renderer.material);
		// Glow(false) had swapped in the dull material, and Glow(true) restores the pulsing rim on
		// a new material instance.
		rock.GetComponent<GlowControl>().Glow(true);
		Host.Step();
		Assert.Equal(1f + Mathf.PingPong(Time.time * 2f, 3f), rock.renderer.material.GetFloat("_RimPower"), 4);
		Assert.NotSame(dull, rock.renderer.material);
		// By now the breath has 40 particles and the inner core is back at 2 with startSlow
		// cleared.
		Assert.Equal(40, breath.particleCount);
		Assert.Equal(2f, inner.maxSize);
		Assert.False(torch.GetComponent<FlickeringLight>().startSlow);
		// At x=150 the dog is 50 away, past the 40 disable distance, so the smoke stops. The
		// sputnik is out and is back at 0.5 two seconds later.
		dog.transform.position = new Vector3(150, 0, 0);
		Host.Run(1.2f);
		Assert.False(smoke.particleSystem.isPlaying);
		Assert.Equal(0f, sputnik.intensity);
		Host.Run(2f);
		Assert.Equal(0.5f, sputnik.intensity);
		Assert.Empty(Host.Faults);
	}

	/// <summary>A flat 4 by 2 mesh of four corners, with zero uvs.</summary>
	static Mesh Square() {
		// Corners at (0,0,0), (4,0,0), (0,0,2) and (4,0,2).
		var m = new Mesh { vertices = new[] { new Vector3(0, 0, 0), new Vector3(4, 0, 0), new Vector3(0, 0, 2), new Vector3(4, 0, 2) }, uv = new Vector2[4] };
		m.RecalculateBounds();
		return m;
	}

	[Fact]
	public void RainDropSound_EveryDropClipIncludingTheLastIsPicked() {
		RainDropSound rain = null;
		// Clips last only 0.02 s so each pick shows as its own play. Over 3 s all three must
		// appear, compared in name order drop0..drop2.
		var drops = Clips("drop", 3, 0.02f);
		Host.Load("Level2a", () => {
			rain = Obj("Rain", Vector3.zero, typeof(RainDropSound)).GetComponent<RainDropSound>();
			rain.drop = rain.audio; rain.drops = drops;
		});
		var played = new HashSet<AudioClip>();
		Until(() => { if (rain.drop.isPlaying) played.Add(rain.drop.clip); return false; }, 3f);
		Assert.Equal(drops, played.OrderBy(c => c.name));
	}

	[Fact]
	public void LampPostSound_ListenerInRangeOnTheFirstFrame_StartsTheSound() {
		GameObject lamp = null;
		Host.Load("Level1a", () => {
			// The listener is 10 away from the start, so the buzz must begin on the first frame
			// without anything moving.
			Obj("Listener", new Vector3(10, 0, 0), typeof(AudioListener));
			lamp = Obj("Lamp", Vector3.zero, typeof(LampPostSound));
			lamp.GetComponent<LampPostSound>().lampPostSound = lamp.audio; lamp.audio.clip = Host.Clip("buzz", 2f); lamp.audio.loop = true;
		});
		Host.Step();
		Assert.True(lamp.audio.isPlaying);
	}

	[Fact]
	public void TrashEmitter_FirstSpill_DisplacesTheLidAndSpillsUpToTheCap() {
		GameObject can = null;
		Host.Load("LevelChase", () => {
			can = Obj("Bin", Vector3.zero, typeof(Rigidbody), typeof(BoxSound), typeof(TrashEmitter));
			var e = can.GetComponent<TrashEmitter>();
			e.trashSound = can.GetComponent<BoxSound>().currentSound = can.audio; can.audio.clip = Host.Clip("bin", 1f);
			e.myLid = Child(can, "Lid").transform;
			e.trashPrefab1 = e.trashPrefab2 = e.trashPrefab3 = e.trashPrefab4 = e.trashPrefab5 = Host.Prefab("Trash").transform;
			e.eatableTrash = Host.Prefab("Food").transform;
			// Tipped -90 about x, the bin must stay closed for three frames.
			can.transform.rotation = Quaternion.Euler(-90, 0, 0);
		});
		var emitter = can.GetComponent<TrashEmitter>();
		Host.Step(3);
		Assert.False(emitter.HasDisplacedLid);
		Assert.Equal(0, Count("Trash(Clone)"));
		// Set upright, it displaces the lid at once. Its mass becomes 100, it plays its sound and
		// spills five trash and one food, and five further frames leave 15 trash.
		can.transform.rotation = Quaternion.identity;
		Host.Step();
		Assert.True(emitter.HasDisplacedLid);
		Assert.Equal(100f, can.rigidbody.mass);
		Assert.True(can.audio.isPlaying);
		Assert.Equal(5, Count("Trash(Clone)"));
		Assert.Equal(1, Count("Food(Clone)"));
		Host.Step(5);
		Assert.Equal(15, Count("Trash(Clone)"));
	}

	[Fact]
	public void RandomLeafPile_DisplacedOnceFromTheOriginals_OnTheTurnedPile_DensityAsChance() {
		GameObject pile = null, sparse = null;
		Host.Load("Park", () => {
			pile = Obj("Leaves", new Vector3(10, 0, 0), typeof(MeshFilter), typeof(RandomLeafPile));
			pile.transform.rotation = Quaternion.Euler(0, 90, 0);
			pile.GetComponent<MeshFilter>().sharedMesh = Square();
			var p = pile.GetComponent<RandomLeafPile>();
			// The pile is turned 90 degrees about y, every vertex is displaced by exactly (1, 0,
			// 2), and density is 2.
			p.leafNode = Host.Prefab("Leaf"); p.displaceVertices = true; p.minDisplacement = p.maxDisplacement = new Vector3(1, 0, 2);
			p.density = 2f;
			// The sparse pile has 200 vertices at density 0.5.
			sparse = Obj("Sparse", Vector3.zero, typeof(MeshFilter), typeof(RandomLeafPile));
			sparse.GetComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new Vector3[200] };
			sparse.GetComponent<RandomLeafPile>().leafNode = Host.Prefab("Leaf");
			sparse.GetComponent<RandomLeafPile>().density = 0.5f;
		});
		Host.Step();
		var mesh = pile.GetComponent<MeshFilter>().mesh;
		// Expected vertices are the square's shifted by (1, 0, 2). The uvs divide x+1 by 4 and z+2
		// by 2, so corner (4, 0, 2) maps to (1.25, 2).
		var displaced = Square().vertices.Select(v => v + new Vector3(1, 0, 2)).ToArray();
		Assert.Equal(displaced, mesh.vertices);
		Assert.Equal(Square().vertices.Select(v => new Vector2((v.x + 1) / 4f, (v.z + 2) / 2f)), mesh.uv);
		// Density 2 places two leaves on each displaced vertex, transformed to world space through
		// the pile's rotation.
		Assert.All(displaced.SelectMany(v => new[] { v, v }).Zip(pile.transform.Cast<Transform>()), p => Assert.True(Vector3.Distance(pile.transform.TransformPoint(p.First), p.Second.position) < 0.01f));
		// Density 0.5 acts as a per-vertex chance, giving about 100 of 200, accepted in 60..140.
		Assert.InRange(sparse.transform.childCount, 60, 140);
		// Two re-simulations keep the vertices displaced only once and leave 8 leaves rather than
		// accumulating more.
		for (int i = 0; i < 2; i++) {
			pile.GetComponent<RandomLeafPile>().reSimulate = true;
			Host.Step(2);
		}
		Assert.Equal(displaced, mesh.vertices);
		Assert.Equal(8, pile.transform.childCount);
	}

	[Fact]
	public void FenceSound_WithoutSources_WarnsUnderItsOwnName() {
		// A FenceSound with no AudioSources logs a warning under its own name.
		Host.Load("Level1a", () => Obj("Fence", Vector3.zero, typeof(FenceSound)));
		Host.Step();
		Assert.Contains("Warning: No sources attached to FenceSound", Host.Logged);
	}
}
