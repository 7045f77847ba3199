/*
 * Drives the dog through scripted key and mouse input in a loaded Level1a scene, then checks its
 * state, position, sounds, animation, head target and camera against expected values or ranges.
 * Each test passes Level a callback that adds objects once the scene is built and before any frame
 * runs. Host.Step advances a given number of frames and Host.Run a given number of seconds. Every
 * test ends by requiring Host.Faults to be empty. The theory builds jump targets from a short text
 * spec, so each row is a single jump-target case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The dog's jobs (J15-J20) and the rule of its jump target choice, in Level1a with additions.</summary>
public class DogTests : EngineTest
{
	/// <summary>Loads Level1a with extra objects built beside it; returns the dog.</summary>
	static GameObject Level(Action<GameObject> extra = null) {
		// The callback runs inside the load, right after Scenes.Level1a, and receives the Player
		// object, so it can attach components before the first frame. The Find on the next line
		// then returns that same object to the caller.
		Host.Load("Level1a", () => { Scenes.Level1a(); extra?.Invoke(GameObject.Find("Player")); });
		return GameObject.Find("Player");
	}

	/// <summary>
	/// Trigger boxes act as zones (snow, wind, jump points, hydrant); solid ones act as walls,
	/// platforms and crates. The tag is set only when one is given.
	/// </summary>
	static GameObject Box(string name, Vector3 pos, Vector3 size, bool trigger, string tag = null, Transform parent = null) {
		var go = Scenes.Obj(name, pos, parent);
		var box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		if (tag != null) go.tag = tag;
		return go;
	}

	static AudioClip[] Clips(string name, int count, float length) {
		// Each clip is named from name plus its index, so Clips("Step", 11, 1f) yields Step0
		// through Step10, all one second long.
		return Enumerable.Range(0, count).Select(i => Host.Clip(name + i, length)).ToArray();
	}

	static AudioSource Source(string name, Transform parent) { return Scenes.Obj(name, Vector3.zero, parent).AddComponent<AudioSource>(); }


	/// <summary>
	/// The fade component sits on the prefab itself, so every spawned print carries it.
	/// </summary>
	static GameObject Print(string name, float fade) {
		var print = Host.Prefab(name);
		print.AddComponent<FootPrintFade>().fadeTime = fade;
		return print;
	}

	[Fact]
	public void J15_Movement_FallsWalksTrotsRunsWithStepsPrintsAndWind() {
		// Assigned inside the Level callback and read after Level returns.
		StepSound steps = null;
		var dog = Level(d => {
			// Starting 60 units up lets the test see the dog in mid-fall after six frames and then
			// resting at height 0.
			d.transform.position = new Vector3(0f, 60f, 0f);
			steps = d.AddComponent<StepSound>();
			steps.step = Source("Step", d.transform);
			steps.breath = Source("Breath", d.transform);
			steps.clips = Clips("Step", 11, 1f);
			steps.breaths = Clips("Breath", 1, 100f);
			steps.stepMasterVolume = steps.breathMasterVolume = 0.5f;
			steps.fadeSpeed = 0.05f;
			var feet = d.AddComponent<LeaveFootprint>();
			feet.footPrintWalk = Print("WalkPrint", 1f).transform;
			feet.footPrintRun = Print("RunPrint", 1f).transform;
			// Both snow strips cross the +z path at z 100 and z 1000. The dog passes the first
			// while walking and the second while running, and the print asserts check which kind
			// of print was spawned.
			Box("SnowA", new Vector3(0f, 0f, 100f), new Vector3(200f, 20f, 20f), true, "snow");
			Box("SnowB", new Vector3(0f, 0f, 1000f), new Vector3(200f, 20f, 20f), true, "snow");
			// The wind zone spans z 1300 to 1700 and is turned 170 degrees about y, so it faces
			// almost straight against the run.
			var wind = Box("Wind", new Vector3(0f, 50f, 1500f), new Vector3(400f, 200f, 400f), true);
			wind.transform.rotation = Quaternion.Euler(0f, 170f, 0f);
			wind.AddComponent<WindyZone>().subSystem = Scenes.Obj("Snow", Vector3.zero, wind.transform).transform;
		});
		var tpc = dog.GetComponent<ThirdPersonController>();
		// Unity names instantiated copies with a "(Clone)" suffix, so this checks whether a print
		// of that kind exists.
		Func<string, bool> print = name => GameObject.Find(name + "(Clone)") != null;
		Host.Step(6);
		Assert.InRange(dog.transform.position.y, 1f, 55f);
		Host.Run(0.5f);
		Assert.Equal(0f, dog.transform.position.y, 2);
		Assert.False(steps.step.isPlaying);

		Host.Hold(KeyCode.W);
		Host.Run(1f);
		Assert.Equal(ThirdPersonController.CharacterState.Walking, tpc.State);
		Assert.InRange(dog.transform.position.z, 180f, 210f);
		Assert.True(steps.step.isPlaying && steps.breath.volume > 0f && print("WalkPrint") && !print("RunPrint"));
		Host.Run(1.5f);
		Assert.Equal(ThirdPersonController.CharacterState.Trotting, tpc.State);
		Assert.InRange(dog.transform.position.z, 570f, 610f);
		Host.Hold(KeyCode.LeftShift);
		Host.Run(1f);
		Assert.Equal(ThirdPersonController.CharacterState.Running, tpc.State);
		Assert.InRange(dog.transform.position.z, 1150f, 1210f);
		Assert.True(print("RunPrint") && !print("WalkPrint"));

		// Waits for the wind to start holding the dog back. Over the next half second the dog may
		// move only between -10 and 25 units, far less than a running stride.
		Until(() => tpc.speedInhibit > 0f);
		Host.Step(3);
		float z = dog.transform.position.z;
		Host.Run(0.5f);
		Assert.Equal(ThirdPersonController.CharacterState.WalkWind, tpc.State);
		Assert.InRange(dog.transform.position.z - z, -10f, 25f);
		Host.Release(KeyCode.W);
		Host.Run(1f);
		// Once W is released, the breathing must fade to silence within a second.
		Assert.Equal(0f, steps.breath.volume);
		Assert.Empty(Host.Faults);
	}

	[Fact]
	public void J16_Camera_RailShotOnceThenFollowsOrbitsKeepsClearAndFlies() {
		ThirdPersonCameraController cam = null;
		var dog = Level(d => {
			cam = GameObject.Find("ThirdPersonCamera").GetComponent<ThirdPersonCameraController>();
			var manager = GameObject.Find("GameManager").GetComponent<Level1GameManager>();
			manager.hasEstablishingShot = true;
			manager.establishingShotTime = 2f;
			// Each node is pushed onto the front of the list, so the rail runs x -400, 0, 400 and
			// then into the old first node. That is why the camera is expected near x -350 to -200
			// and then -200 to 0.
			foreach (var x in new[] { 400f, 0f, -400f }) {
				var node = Scenes.Obj("Rail", new Vector3(x, 300f, 0f)).AddComponent<CameraRailNode>();
				node.transform.rotation = Quaternion.Euler(20f, 0f, 0f);
				node.next = manager.firstCameraRailNode;
				manager.firstCameraRailNode = node;
			}
			// A solid wall behind the dog at z -100. The follow assert expects the camera between
			// z -90 and -60, on the dog's side of it.
			Box("Wall", new Vector3(0f, 150f, -100f), new Vector3(120f, 300f, 10f), false);
			Scenes.Obj("Waypoint", new Vector3(600f, 100f, -200f)).AddComponent<ScentWaypoint>();
			cam.waypointGameobject = Host.Prefab("CameraPoint");
			cam.waypointGameobject.AddComponent<ScentWaypoint>();
		});
		Func<Vector3> view = () => cam.transform.position - dog.transform.position;
		// Holding W during the rail shot must not move the dog; its z is checked to stay at 0.
		Host.Hold(KeyCode.W);
		Host.Run(0.5f);
		Assert.Equal(300f, cam.transform.position.y, 1);
		Assert.InRange(cam.transform.position.x, -350f, -200f);
		Assert.Null(cam.target);
		Host.Run(0.3f);
		Assert.InRange(cam.transform.position.x, -200f, 0f);
		Assert.Equal(0f, dog.transform.position.z, 0);
		Host.Release(KeyCode.W);
		// Period ends the shot. The camera takes the dog as its target, and the DataStore flag
		// records that the shot has played.
		Host.Press(KeyCode.Period);
		Assert.Same(dog, cam.target);
		Assert.True((bool)DataStore.Instance["Level1a_PlayedEstablishingShot"]);
		Host.Run(0.5f);
		Assert.InRange(cam.transform.position.z, -90f, -60f);

		var before = view();
		Host.SetAxis("Mouse X", 1f);
		Host.Step();
		// One frame of Mouse X at 1 must swing the camera 8 degrees around the dog.
		Assert.Equal(8f, Vector3.Angle(before, view()), 1);
		Host.Step(10);
		Host.SetAxis("Mouse X", 0f);
		Host.SetAxis("Mouse Y", 3f);
		Host.Run(0.3f);
		// Asin of the normalized offset's y gives the camera's elevation. Holding Mouse Y up for
		// 0.3 s must stop it at 50 degrees.
		Assert.Equal(50f, Mathf.Asin(view().normalized.y) * Mathf.Rad2Deg, 0);
		Host.SetAxis("Mouse Y", -3f);
		Host.Step(4);
		Host.SetAxis("Mouse Y", 0f);
		Host.Run(1f);
		Assert.Equal(10f, cam.transform.position.y, 0);

		var goal = new Vector3(600f, 100f, 600f);
		// FlyTo clears the follow target; after 2 of its 3 seconds the camera is already within 1
		// unit of the goal.
		cam.StartCoroutine(cam.FlyTo(new Vector3(0f, 500f, 0f), Quaternion.Euler(90f, 0f, 0f), 3f));
		Host.Run(2f);
		Assert.True(Vector3.Distance(cam.transform.position, new Vector3(0f, 500f, 0f)) < 1f);
		Assert.Null(cam.target);
		cam.StartCoroutine(cam.FlyToViaPath(goal, Quaternion.identity, 1f));
		float minZ = 0f;
		// Runs 70 frames, more than the one-second flight. minZ starts at 0 and tracks the lowest
		// z, which must dip to between -150 and -10 on the way.
		for (int i = 0; i < 70; i++) { Host.Step(); minZ = Mathf.Min(minZ, cam.transform.position.z); }
		Assert.Equal(goal, cam.transform.position);
		Assert.InRange(minZ, -150f, -10f);

		// Reloads without extras while the DataStore flag is still set. Within half a second the
		// camera must already follow the dog at low height.
		Host.Load("Level1a");
		dog = GameObject.Find("Player");
		Host.Run(0.5f);
		Assert.Same(dog, cam.target);
		Assert.True(cam.transform.position.y < 100f);
		Assert.Empty(Host.Faults);
	}

	/// <summary>
	/// Makes a trigger box on the Ignore Raycast layer, which default raycasts skip, and attaches
	/// the given JumpPoint type.
	/// </summary>
	static JumpPoint JumpPoint<T>(string name, Vector3 pos, Vector3 size, Transform parent = null) where T : JumpPoint {
		var go = Box(name, pos, size, true, null, parent);
		go.layer = LayerMask.NameToLayer("Ignore Raycast");
		return go.AddComponent<T>();
	}

	static void Near(Vector3 expected, Vector3 actual, float tolerance) {
		Assert.True(Vector3.Distance(expected, actual) < tolerance, expected + " expected, was " + actual);
	}


	/// <summary>Holds the key until the dog starts a jump, then lets it land.</summary>
	static void WalkIntoJump(KeyCode key, ThirdPersonController dog) {
		Host.Hold(key);
		// Until waits for the jump to begin; the key is then released so the jump finishes without
		// further input.
		Until(() => dog.IsJumping);
		Host.Release(key);
	}

	[Fact]
	public void J17_Jumping_ToTargetsUselessAndForced() {
		var dog = Level(d => {
			// The platform's top is at y 30. The jump is expected to land at (0, 30, 80), the
			// platform position plus the TOP point's offset (0, 15, -20).
			var platform = Box("Platform", new Vector3(0f, 15f, 100f), new Vector3(100f, 30f, 100f), false);
			var a = JumpPoint<JumpPoint>("JumpPointA", new Vector3(0f, 5f, 0f), new Vector3(60f, 20f, 60f), GameObject.Find("Ground").transform);
			var top = JumpPoint<JumpPoint>("JumpPointTOP", new Vector3(0f, 15f, -20f), new Vector3(40f, 20f, 40f), platform.transform);
			a.jumpToTargets = new[] { top.gameObject };
			top.jumpToTargets = new[] { a.gameObject };
			// Walking right with D reaches this zone at x 150, which jumps the dog to ForcedSide,
			// starting in JumpRun. Walking back with S then reaches the PlatformJumpZone at z
			// -200, which jumps it to z -400.
			JumpPoint<ForcedJumpZone>("ForcedJumpZone", new Vector3(150f, 0f, 0f), new Vector3(40f, 40f, 100f)).jumpToTargets =
				new[] { Scenes.Obj("ForcedSide", new Vector3(160f, 0f, -120f)) };
			JumpPoint<PlatformJumpZone>("PlatformJumpZone", new Vector3(160f, 0f, -200f), new Vector3(100f, 40f, 40f)).jumpToTargets =
				new[] { Scenes.Obj("PlatformJumpTarget", new Vector3(160f, 0f, -400f)) };
		}).GetComponent<ThirdPersonController>();
		var seen = new List<ThirdPersonController.CharacterState>();
		float top = 0f;
		Action<float> run = seconds => {
			// Runs 60 frames per second. It records each state only when it differs from the
			// previous entry, so seen lists the transitions, and top keeps the greatest height.
			for (int i = 0; i < seconds * 60; i++) {
				Host.Step();
				if (seen.Count == 0 || seen[seen.Count - 1] != dog.State) seen.Add(dog.State);
				top = Mathf.Max(top, dog.transform.position.y);
			}
		};
		Host.Step(3);
		Host.Press(KeyCode.Space);
		run(2.5f);
		// SkipWhile drops the states before the first JumpAnticipation; the next three must be
		// anticipation, jump and landing, in that order.
		Assert.Equal(new[] { ThirdPersonController.CharacterState.JumpAnticipation, ThirdPersonController.CharacterState.Jumping, ThirdPersonController.CharacterState.Landing },
			seen.SkipWhile(s => s != ThirdPersonController.CharacterState.JumpAnticipation).Take(3));
		Near(new Vector3(0f, 30f, 80f), dog.transform.position, 1f);

		seen.Clear();
		// A second Space press on the platform must give a UselessJump peaking between 80 and 91
		// and land back on the same spot.
		Host.Press(KeyCode.Space);
		run(1.5f);
		Assert.Contains(ThirdPersonController.CharacterState.UselessJump, seen);
		Assert.InRange(top, 80f, 91f);
		Near(new Vector3(0f, 30f, 80f), dog.transform.position, 1f);

		WalkIntoJump(KeyCode.S, dog);
		run(2.5f);
		Near(Vector3.zero, dog.transform.position, 3f);
		Host.Hold(KeyCode.W); Host.Step(5); Host.Release(KeyCode.W);
		Host.Press(KeyCode.Space);
		Assert.True(Until(() => dog.State == ThirdPersonController.CharacterState.Landing));
		// Forcing a jump backwards from the landing state must rise above the platform height of
		// 30 and come down near the origin.
		dog.setMoveDirection(Vector3.back);
		dog.ForceJump();
		top = 0f;
		run(2.5f);
		Assert.InRange(top, 31f, 91f);
		Near(Vector3.zero, dog.transform.position, 5f);
		seen.Clear();
		WalkIntoJump(KeyCode.D, dog);
		run(1f);
		Assert.Equal(ThirdPersonController.CharacterState.JumpRun, seen[0]);
		Near(new Vector3(160f, 0f, -120f), dog.transform.position, 5f);
		WalkIntoJump(KeyCode.S, dog);
		run(1f);
		Near(new Vector3(160f, 0f, -400f), dog.transform.position, 10f);
		Assert.Empty(Host.Faults);
	}

	/// <summary>
	/// Each target is "name angle distance [wall]", placed at angle degrees from +z toward +x. For
	/// example, Side 30 50 goes to (25, 0, 43.3). The rows expect the smallest angle to beat nearer
	/// targets, a lone 60-degree target to give no jump, and a target 120 away or behind a wall to
	/// be skipped.
	/// </summary>
	[Theory]
	[InlineData("JumpPoint", "Near 30 50, Far 10 90, Mid 20 70", "Far")]
	[InlineData("JumpPoint", "Wide 60 50", "")]
	[InlineData("JumpPoint", "Out 0 120, Side 30 50", "Side")]
	[InlineData("JumpPoint", "Hidden 0 80 wall, Side 30 50", "Side")]
	[InlineData("JumpPoint", "ForcedBack 120 60", "ForcedBack")]
	[InlineData("JumpPointTOP", "JumpPointA 0 60, Ledge 40 60", "Ledge")]
	public void ThirdPersonController_CanJump_SmallestAngleInRangeAndSight(string point, string targets, string expected) {
		var spots = new Dictionary<string, Vector3>();
		var dog = Level(d => {
			var holder = Scenes.Obj("Targets", Vector3.zero);
			JumpPoint<JumpPoint>(point, Vector3.zero, new Vector3(60f, 20f, 60f)).jumpToTargets = targets.Split(", ").Select(t => {
				var w = t.Split(' ');
				float angle = int.Parse(w[1]) * Mathf.Deg2Rad;
				var pos = new Vector3(Mathf.Sin(angle), 0f, Mathf.Cos(angle)) * int.Parse(w[2]);
				// A wall token adds a thin solid post three quarters of the way to the target,
				// between the jump point and the target.
				if (w.Length > 3) Box("Wall", pos * 0.75f + Vector3.up * 15f, new Vector3(4f, 40f, 4f), false);
				spots[w[0]] = pos;
				return Scenes.Obj(w[0], pos, holder.transform);
			}).ToArray();
		});
		Host.Step(3);
		Host.Press(KeyCode.Space);
		Host.Run(3f);
		var at = dog.transform.position;
		// Compares only x and z, so a landing height does not change the match; a target counts
		// when the dog is within 10 units of it.
		Assert.Equal(expected, spots.Where(s => Vector3.Distance(new Vector3(at.x, 0f, at.z), s.Value) < 10f).Select(s => s.Key).FirstOrDefault() ?? "");
		// The dog must stay at the origin exactly when no target is expected.
		Assert.Equal(expected == "", Vector3.Distance(at, Vector3.zero) < 1f);
	}

	[Fact]
	public void J18_DogAnimation_BlendsEachStatesClip() {
		var dog = Level();
		var anim = dog.animation;
		var seen = new List<string>();
		Action<float> run = seconds => {
			for (int i = 0; i < seconds * 60; i++) {
				Host.Step();
				// Each frame picks the clip with the highest blend weight and logs it only when it
				// changes, building the sequence checked below.
				var top = anim.Cast<AnimationState>().OrderByDescending(a => a.weight).First().name;
				if (seen.LastOrDefault() != top) seen.Add(top);
			}
		};
		Host.Hold(KeyCode.A);
		run(2.5f);
		// A left click while trotting must blend the additive bark over the trot, both above half
		// weight.
		Click(0);
		run(0.2f);
		Assert.True(anim["Trot"].weight > 0.5f && anim["BarkAdditional"].weight > 0.5f);
		Host.Release(KeyCode.A);
		run(0.5f);
		Click(1);
		// The 22 seconds after the right click must cover the whole idle chain listed in the
		// assert.
		run(22f);
		Assert.Equal("IdleIdle Walk Trot IdleIdle SniffFromIdle SniffIdle IdleIdle BarkIdle IdleIdle IdleSit IdleIdle Roll IdleIdle", string.Join(" ", seen));
		Assert.Contains(dog.GetComponent<Actions>().aclip.clip.name, new[] { "DogSound4", "DogSound5" });
		Assert.Empty(Host.Faults);
	}

	[Fact]
	public void J19_Looking_AheadAtInterestingObjectsAndOffWhileGrabbing() {
		GameObject hydrant = null;
		var dog = Level(d => {
			new GameObject("IceManager").AddComponent<IceManager>();
			// The hydrant is a large trigger tagged InterestingObject. The crate is a solid box on
			// the Boxes layer, placed just beyond it.
			hydrant = Box("Hydrant", new Vector3(-200f, 30f, 200f), new Vector3(100f, 60f, 200f), true, "InterestingObject");
			hydrant.AddComponent<InterestingObject>();
			var box = Box("Crate", new Vector3(-200f, 25f, 260f), new Vector3(50f, 50f, 50f), false, "MoveableObject");
			box.layer = LayerMask.NameToLayer("Boxes");
			box.AddComponent<MoveableObject>();
		});
		var head = dog.GetComponent<HeadLookController>();
		Func<Vector3> ahead = () => dog.transform.position + dog.transform.forward * 200f;
		Host.Step(3);
		// At rest, the head aims at the point 200 units along the camera ray through viewport
		// (0.5, 0.7).
		Near(Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.7f, 200f)), head.target, 0.1f);
		Host.Hold(KeyCode.A);
		Host.Run(1f);
		// After a second walking left, the head target is 200 units ahead of the dog, near (-400,
		// 0, 0).
		Near(new Vector3(-400f, 0f, 0f), head.target, 1f);
		Near(ahead(), head.target, 0.1f);
		Host.Release(KeyCode.A);
		Host.Hold(KeyCode.W);
		Host.Run(1.5f);
		Host.Release(KeyCode.W);
		Host.Step();
		// Walking forward brings the dog into the hydrant zone, so the head target becomes the
		// hydrant's position.
		Assert.Equal(hydrant.transform.position, head.target);
		Host.HoldMouse(0);
		Host.Run(0.5f);
		// Holding the left button by the crate puts the dog in the Aligned state and turns the
		// head back to look straight ahead.
		Assert.Equal(ThirdPersonController.CharacterState.Aligned, dog.GetComponent<ThirdPersonController>().State);
		Near(ahead(), head.target, 0.1f);
		Host.ReleaseMouse(0);
		Host.Run(0.5f);
		Assert.Equal(hydrant.transform.position, head.target);
		var look = dog.GetComponentInChildren<LookAtManager>();
		// A maxAngle of 0 takes the hydrant out of range, so the head looks ahead; setting it to
		// 85 brings the hydrant back.
		look.maxAngle = 0f;
		Host.Step();
		Near(ahead(), head.target, 0.1f);
		look.maxAngle = 85f;
		Host.Step();
		Assert.Equal(hydrant.transform.position, head.target);
		Assert.Empty(Host.Faults);
	}

	[Fact]
	public void J20_Voice_BarksInRangeGrowlsAndSniffs() {
		DogCatcher catcher = null;
		var dog = Level(d => {
			var go = Box("DogCatcher", new Vector3(0f, 0f, -300f), new Vector3(40f, 180f, 40f), false);
			Scenes.Obj("Dogcatcher_HeadCtrl", new Vector3(0f, 160f, 0f), go.transform);
			// The catcher stands 300 units behind the dog, turned 180 degrees so it faces away
			// from it.
			go.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
			go.AddComponent<NavMeshAgent>();
			catcher = go.AddComponent<DogCatcher>();
			catcher.step = Source("CatcherSteps", go.transform);
			catcher.steps = Clips("CatcherStep", 11, 0.3f);
			catcher.verbal = Source("CatcherVoice", go.transform);
			catcher.verbals = Clips("CatcherVoice", 15, 1f);
			catcher.destination = new[] { go };
			catcher.chaseSpeed = 10;
		});
		var voice = dog.GetComponent<Actions>().aclip;
		Func<string[], bool> playing = names => voice.isPlaying && names.Contains(voice.clip.name);
		Host.Run(1f);
		Click(0);
		// A bark from the start position plays one of the first three clips and leaves the catcher
		// Walking.
		Assert.True(playing(new[] { "DogSound0", "DogSound1", "DogSound2" }));
		Assert.Equal(DogCatcher.DogCatcherState.Walking, catcher.State);
		Host.Hold(KeyCode.S);
		Host.Run(0.5f);
		Host.Release(KeyCode.S);
		Host.Run(0.5f);
		Click(0);
		// After the dog moves half a second toward the catcher, a bark sends it to the last known
		// position.
		Assert.Equal(DogCatcher.DogCatcherState.GoesToLastKnownPosition, catcher.State);
		Host.Run(1f);
		Host.HoldMouse(0);
		Host.Run(0.5f);
		// Holding the left button must play clip 7 or 8.
		Assert.True(playing(new[] { "DogSound7", "DogSound8" }));
		Host.ReleaseMouse(0);
		Host.Run(1f);
		Click(1);
		// A right click must play clip 10.
		Assert.True(playing(new[] { "DogSound10" }));
		Assert.Empty(Host.Faults);
	}
}
