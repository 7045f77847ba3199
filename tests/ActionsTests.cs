/*
 * End-to-end tests that load Level1a with extra fixtures, drive the dog with simulated keys,
 * clicks and frame steps, and assert on the game state that results. They cover scent trails,
 * eating, digging, box pushing, the burning stick and barrel, tutorials, the dog catcher, wind and
 * the waypoint pathfinder. The static helpers build each fixture inside Level's load callback, so
 * every object exists before the first frame runs. Host.Step and Host.Run then advance frames or
 * seconds between assertions. Most scenarios end by requiring Host.Faults to be empty, so any
 * fault logged along the way fails the test.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ActionsTests : EngineTest
{
	/// <summary>
	/// Loads Level1a with the level's own builder, an IceManager at the origin and then any objects
	/// added by extra, all in the same load. One Step runs before the object named Player is looked
	/// up and returned; GameObject.Find gives null if there is none.
	/// </summary>
	static GameObject Level(System.Action extra = null) {
		Host.Load("Level1a", () => { Scenes.Level1a(); Obj("IceManager", Vector3.zero, typeof(IceManager)); extra?.Invoke(); });
		Host.Step();
		return GameObject.Find("Player");
	}

	/// <summary>
	/// Every fixture gets a BoxCollider of the given size. trigger chooses between a detection
	/// volume and a solid blocker that the dog or boxes collide with.
	/// </summary>
	static GameObject Put(string name, Vector3 pos, Vector3 size, bool trigger, params System.Type[] types) {
		var go = Obj(name, pos, types);
		var box = go.AddComponent<BoxCollider>();
		box.size = size; box.isTrigger = trigger;
		return go;
	}

	/// <summary>
	/// Builds a Terrain at y=terrainY whose height field is terrainHeight, and a 60-unit DigOut
	/// trigger with a dig sound. objectToDigOut is a Bone prefab made a Food trigger, so whatever
	/// is dug up can then be eaten. DigOut_FoodLandsAtTerrainYPlusSampleHeight depends on these two
	/// terrain values.
	/// </summary>
	static DigOut DigSite(Vector3 pos, float terrainY, float terrainHeight) {
		Obj("Terrain", new Vector3(0f, terrainY, 0f), typeof(Terrain)).GetComponent<Terrain>().height = terrainHeight;
		var site = Put("DigSite", pos, new Vector3(60f, 60f, 60f), true, typeof(AudioSource), typeof(DigOut)).GetComponent<DigOut>();
		// The dig test checks that this child particle system is playing once digging starts.
		Scenes.Obj("DirtParticles", Vector3.zero, site.transform).AddComponent<ParticleSystem>();
		site.digSound = site.GetComponent<AudioSource>();
		site.digSound.clip = Host.Clip("Digging", 3f);
		site.objectToDigOut = Host.Prefab("Bone");
		site.objectToDigOut.AddComponent<BoxCollider>().isTrigger = true;
		site.objectToDigOut.AddComponent<Food>();
		return site;
	}

	/// <summary>
	/// A solid 50-unit cube tagged MoveableObject on the Boxes layer, returned as its
	/// MoveableObject component.
	/// </summary>
	static MoveableObject Crate(Vector3 pos) {
		var box = Put("Crate", pos, new Vector3(50f, 50f, 50f), false, typeof(MoveableObject));
		box.tag = "MoveableObject";
		box.layer = LayerMask.NameToLayer("Boxes");
		return box.GetComponent<MoveableObject>();
	}

	/// <summary>
	/// Builds a dog catcher rotated yaw degrees about Y, with a single patrol point at patrolTo.
	/// The 40x100x40 trigger is raised by 50 so it spans from the feet to a height of 100. All ten
	/// clips, the head control, the spotlight child, two audio sources and fifteen verbal clips are
	/// attached because the catcher tests read animations and spotlight values.
	/// </summary>
	static DogCatcher Catcher(Vector3 pos, float yaw, Vector3 patrolTo) {
		var go = Put("DogCatcher", pos, new Vector3(40f, 100f, 40f), true, typeof(Animation), typeof(NavMeshAgent), typeof(DogCatcher), typeof(DogCatcherAnimations));
		go.GetComponent<BoxCollider>().center = Vector3.up * 50f;
		go.tag = "DogCatcher";
		foreach (var clip in new[] { "Walk", "Run", "Idle", "Confused", "WalkUpStairs", "WalkDownStairs", "Smack", "Angry", "AngryLoop", "Drown" })
			go.GetComponent<Animation>().AddClip(Host.AnimClip(clip, 1f), clip);
		Scenes.Obj("Dogcatcher_HeadCtrl", new Vector3(0f, 80f, 0f), go.transform);
		Scenes.Obj("Spotlight", new Vector3(0f, 120f, 0f), go.transform).AddComponent<Light>();
		var dc = go.GetComponent<DogCatcher>();
		dc.step = go.AddComponent<AudioSource>();
		dc.verbal = go.AddComponent<AudioSource>();
		dc.steps = new[] { Host.Clip("Step", 0.3f) };
		dc.verbals = Enumerable.Range(0, 15).Select(i => Host.Clip("Verbal" + i, 1f)).ToArray();
		dc.destination = new[] { Obj("PatrolPoint", patrolTo) };
		go.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
		return dc;
	}

	/// <summary>
	/// After the key is released, one extra Step runs so the release has taken effect before the
	/// next assertion.
	/// </summary>
	static void Walk(KeyCode key, float seconds) { Host.Hold(key); Host.Run(seconds); Host.Release(key); Host.Step(); }
	/// <summary>
	/// Height is ignored; p counts as at (x, z) when both horizontal axes are within 3.
	/// </summary>
	static bool Flat(Vector3 p, float x, float z) { return Mathf.Abs(p.x - x) < 3f && Mathf.Abs(p.z - z) < 3f; }
	/// <summary>
	/// Compares full 3D distance against 0.5, and the message shows both points.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 0.5f, "expected " + expected + ", got " + actual); }
	/// <summary>
	/// Scans every Transform, so all objects sharing the name are returned, for example each
	/// ScentTrail clone.
	/// </summary>
	static GameObject[] Named(string name) { return Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Select(t => t.gameObject).Where(g => g.name == name).ToArray(); }

	[Fact]
	public void J21_ScentTrail_SniffLaysTrailToNearestTargetAlongWaypoints() {
		// The wall spans x from -150 to 150 at z=150 and blocks the straight route north. The
		// waypoint at x=250 sits just past its end as the detour. BoneScent is inserted at index 0
		// of the manager's targets.
		Level(() => {
			Put("Wall", new Vector3(0f, 40f, 150f), new Vector3(300f, 120f, 20f), false);
			Obj("Waypoint", new Vector3(250f, 10f, 150f), typeof(ScentWaypoint));
			Put("Bone", new Vector3(0f, 0f, -150f), new Vector3(60f, 60f, 60f), true, typeof(Food));
			((ScentTrailManager)Object.FindObjectOfType(typeof(ScentTrailManager))).targets.Insert(0, Obj("BoneScent", new Vector3(0f, 0f, -170f)).transform);
		});
		// A right click sniffs. The nearest target is the bone scent at z=-170, so the trail must
		// run straight south: more than five pieces, all with z below 3 and |x| below 5, ending at
		// (0, -170).
		Click(1);
		var trail = Named("ScentTrail(Clone)").Select(g => g.transform.position).ToList();
		Assert.True(trail.Count > 5 && trail.All(p => p.z < 3f && Mathf.Abs(p.x) < 5f));
		Assert.True(Flat(trail.Last(), 0f, -170f));
		// Walking on S for 0.75 s reaches the bone, and the left click plus five seconds lets it
		// be eaten. The next sniff must therefore point elsewhere.
		Walk(KeyCode.S, 0.75f);
		Click();
		Host.Run(5f);
		Click(1);
		trail = Named("ScentTrail(Clone)").Select(g => g.transform.position).ToList();
		// The new trail has to bend round the wall. At least one point must lie past x=200 near
		// the waypoint, none may fall in the wall band (z 140..160, |x|<150), and it must end at
		// (0, 300).
		Assert.Contains(trail, p => p.x > 200f);
		Assert.DoesNotContain(trail, p => p.z > 140f && p.z < 160f && Mathf.Abs(p.x) < 150f);
		Assert.True(Flat(trail.Last(), 0f, 300f));
	}

	[Fact]
	public void J22_Eating_ClickInFoodEatsForTwoSeconds_RatAndPigeonOnlyWhenEatable() {
		GameObject rat = null, spawner = null;
		EatPigeon pigeon = null;
		var dog = Level(() => {
			((Level1GameManager)Object.FindObjectOfType(typeof(Level1GameManager))).neededFoodItems = 3;
			var dig = Put("DigSite", new Vector3(0f, 0f, 300f), new Vector3(100f, 60f, 100f), true, typeof(InterestingObject));
			dig.tag = "InterestingObject";
			dig.GetComponent<InterestingObject>().objType = InterestingObject.InterestingObjectType.DigSite;
			// Rat and pigeon start at z=-300, out of reach, and are only brought to the dog inside
			// eats.
			rat = Obj("Rat", new Vector3(0f, 0f, -300f), typeof(Animation), typeof(Speedometer), typeof(RatAnim));
			foreach (var clip in new[] { "Death", "RunCycle", "IdleSniffing", "IdleSniffingLow" }) rat.GetComponent<Animation>().AddClip(Host.AnimClip(clip, 1f), clip);
			var food = Put("RatFood", Vector3.zero, new Vector3(20f, 20f, 20f), true, typeof(ParticleSystem), typeof(EatRat));
			food.transform.parent = rat.transform;
			food.transform.localPosition = Vector3.zero;
			food.GetComponent<EatRat>().bloodSplatter = food.GetComponent<ParticleSystem>();
			pigeon = Put("Pigeon", new Vector3(0f, 0f, -300f), new Vector3(20f, 20f, 20f), true, typeof(ParticleSystem), typeof(EatPigeon)).GetComponent<EatPigeon>();
			pigeon.bloodSplatter = pigeon.GetComponent<ParticleSystem>();
			pigeon.spawner = spawner = Obj("PigeonSpawner", Vector3.zero);
			var model = Scenes.Obj("PigeonModel", Vector3.zero, pigeon.transform);
			model.AddComponent<Animation>().AddClip(Host.AnimClip("DieAnim", 1f), "DieAnim");
			model.AddComponent<PigeonAnim>().enabled = false;
		});
		var light = GameObject.Find("EndLight").GetComponent<Light>();
		// Puts the critter 20 units ahead of the dog, clicks and waits 2.5 s. A destroyed object
		// compares equal to null in Unity, and that counts as eaten. Otherwise the critter is sent
		// back to z=-300 so a later click cannot eat it by accident.
		System.Func<GameObject, bool> eats = critter => {
			Host.Step();
			critter.transform.position = new Vector3(0f, 0f, 20f);
			Host.Step(2);
			Click();
			Host.Run(2.5f);
			if (critter == null) return true;
			critter.transform.position = new Vector3(0f, 0f, -300f);
			Host.Step(2);
			return false;
		};
		// The rat can be eaten only after both SetEatable and SetBoxInPlace. Box in place alone
		// fails, eatable with the box removed fails, and both together succeed.
		rat.BroadcastMessage("SetBoxInPlace");
		Assert.False(eats(rat));
		rat.BroadcastMessage("SetBoxNotInPlace");
		rat.BroadcastMessage("SetEatable");
		Assert.False(eats(rat));
		rat.BroadcastMessage("SetBoxInPlace");
		Assert.True(eats(rat));
		// The pigeon refuses until eatable is set, and eating it also destroys its spawner.
		Assert.False(eats(pigeon.gameObject));
		pigeon.eatable = true;
		Assert.True(eats(pigeon.gameObject) && spawner == null);
		Assert.False(light.enabled);
		// Walking north for 1.5 s puts the dog in the dig site at z=300. The click starts Eat with
		// control withheld. The ChickenLeg exists at 1.8 s and is gone by 2.2 s, together with the
		// DigSite. That is the third food item, so the light is lit and control returns.
		Walk(KeyCode.W, 1.5f);
		Click();
		var tpc = dog.GetComponent<ThirdPersonController>();
		Assert.Equal(ThirdPersonController.CharacterState.Eat, tpc.State);
		Assert.False(tpc.IsControllable);
		Host.Run(1.8f);
		Assert.NotNull(GameObject.Find("ChickenLeg"));
		Host.Run(0.4f);
		Assert.Null(GameObject.Find("ChickenLeg"));
		Assert.Null(GameObject.Find("DigSite"));
		Assert.True(light.enabled && tpc.IsControllable);
		Assert.Empty(Host.Faults);
	}

	[Fact]
	public void J23_Digging_ClickInDigSiteDigsThenFoodAppearsAndIsEaten() {
		DigOut site = null;
		Renderer rock = null;
		var dog = Level(() => {
			// The dig site is south at z=-150 on terrain at y=0. The rock under Rocks starts on
			// RimLighting, and its GlowControl holds a Diffuse material that digging is expected
			// to switch to.
			site = DigSite(new Vector3(0f, 0f, -150f), 0f, 0f);
			rock = Obj("Rock", Vector3.zero, typeof(MeshRenderer)).GetComponent<Renderer>();
			rock.transform.parent = Obj("Rocks", Vector3.zero).transform;
			rock.sharedMaterial = new Material(Shader.Find("RimLighting"));
			rock.gameObject.AddComponent<GlowControl>().notGlowingMaterial = new Material(Shader.Find("Diffuse"));
		});
		var tpc = dog.GetComponent<ThirdPersonController>();
		// 0.75 s on S puts the dog inside the 60-unit site, so the click starts Dig with sound and
		// particles, the rock turns Diffuse and no bone exists yet.
		Walk(KeyCode.S, 0.75f);
		Click();
		Assert.Equal(ThirdPersonController.CharacterState.Dig, tpc.State);
		Assert.True(site.digSound.isPlaying && site.GetComponentInChildren<ParticleSystem>().isPlaying);
		Assert.Equal("Diffuse", rock.sharedMaterial.name);
		Assert.Null(GameObject.Find("Bone(Clone)"));
		// After 2 s the Bone clone stands 20 units along the dog's forward and the dog is eating.
		// 2.1 s later the bone has been destroyed.
		Host.Run(2f);
		var bone = GameObject.Find("Bone(Clone)");
		Near(dog.transform.position + dog.transform.forward * 20f, bone.transform.position);
		Assert.Equal(ThirdPersonController.CharacterState.Eat, tpc.State);
		Host.Run(2.1f);
		Assert.True(bone == null);
		Assert.Empty(Host.Faults);
	}

	[Fact]
	public void DigOut_FoodLandsAtTerrainYPlusSampleHeight() {
		DigOut site = null;
		// The site is at y=40 over a terrain at y=-50 whose height is 30.
		Level(() => site = DigSite(new Vector3(300f, 40f, 0f), -50f, 30f));
		// Dig keeps the given x and z but ignores the given y. Expected y = terrainY + height =
		// -50 + 30 = -20.
		site.Dig(new Vector3(310f, 99f, 20f));
		Near(new Vector3(310f, -20f, 20f), GameObject.Find("Bone(Clone)").transform.position);
	}

	[Fact]
	public void J24_Boxes_ClickAlignsDog_SPullsWPushes_BinTipsInDropZone_StackConverts() {
		Transform bin = null, lid = null, crate = null, stack = null;
		var dog = Level(() => {
			// The bin is a kinematic crate at z=90 with a lid child and a scrape sound. The drop
			// zone at z=170 and the converter at z=220 are on layer 2, Ignore Raycast.
			bin = Crate(new Vector3(0f, 26f, 90f)).transform;
			bin.gameObject.AddComponent<Rigidbody>().isKinematic = true;
			lid = Scenes.Obj("TrashBinA_Lid", Vector3.up * 30f, bin).AddComponent<Rigidbody>().transform;
			lid.rigidbody.isKinematic = true;
			bin.gameObject.AddComponent<BoxSound>().maxVolume = 1f;
			bin.GetComponent<BoxSound>().currentSound = bin.audio;
			bin.audio.clip = Host.Clip("BoxScrape", 0.5f);
			Put("DropZone", new Vector3(0f, 26f, 170f), new Vector3(40f, 60f, 20f), true, typeof(AddRigidbody)).layer = 2;
			crate = Crate(new Vector3(50f, 26f, 150f)).transform;
			// The crate at x=50 carries a ConvertableTrigger child. The converter is set to swap
			// the BoxStack target for BigStack, raised by positionOffset.
			Put("ConvertableTrigger", new Vector3(50f, 26f, 150f), new Vector3(50f, 50f, 50f), true).transform.parent = crate;
			var converter = Put("Converter", new Vector3(50f, 26f, 220f), new Vector3(40f, 60f, 20f), true, typeof(BoxStackConverter)).GetComponent<BoxStackConverter>();
			converter.gameObject.layer = 2;
			converter.target = Obj("BoxStack", new Vector3(50f, 26f, 260f));
			converter.becomes = (stack = Obj("BigStack", new Vector3(900f, 0f, 900f)).transform).gameObject;
			converter.positionOffset = Vector3.up * 10f;
		}).GetComponent<ThirdPersonController>();
		// Holding the left mouse for 1 s grabs the bin and puts the dog at (0, 0, 35), 55 units
		// short of the bin's z of 90.
		Host.HoldMouse(0);
		Host.Run(1f);
		Near(new Vector3(0f, 0f, 35f), dog.transform.position);
		Assert.False(bin.audio.isPlaying);
		// Pressing S pulls. The scrape plays while the bin moves, and after 2.5 s the bin rests at
		// z=40 and the dog at z=-15, still 55 apart, with the sound stopped and control withheld.
		Host.Press(KeyCode.S);
		Host.Run(0.5f);
		Assert.True(bin.audio.isPlaying && bin.position.z < 85f);
		Host.Run(2f);
		Near(new Vector3(0f, 26f, 40f), bin.position);
		Near(new Vector3(0f, 0f, -15f), dog.transform.position);
		Assert.False(dog.IsControllable || bin.audio.isPlaying);
		// Each W press pushes 50 units, so the first one returns the bin to z=90 and the dog to
		// z=35.
		Host.Press(KeyCode.W);
		Host.Run(2.5f);
		Near(new Vector3(0f, 26f, 90f), bin.position);
		Near(new Vector3(0f, 0f, 35f), dog.transform.position);
		// The second push takes the bin into the drop zone. It loses its tag, stops being
		// kinematic and moves fast toward negative z, and the lid is detached and made dynamic
		// too.
		Host.Press(KeyCode.W);
		Host.Run(2.5f);
		Assert.True(dog.IsControllable && bin.tag == "Untagged" && !bin.rigidbody.isKinematic && bin.rigidbody.velocity.z < -100f);
		Assert.True(lid.parent == null && !lid.rigidbody.isKinematic);
		// After releasing and grabbing again, one push sends the crate into the converter. The
		// crate and BoxStack are destroyed and BigStack lands at the stack's position plus 10 up:
		// (50, 36, 260).
		Host.ReleaseMouse(0);
		Host.Step();
		Host.HoldMouse(0);
		Host.Run(1f);
		Host.Press(KeyCode.W);
		Host.Run(2.5f);
		Assert.True(crate == null && GameObject.Find("BoxStack") == null && dog.IsControllable);
		Near(new Vector3(50f, 36f, 260f), stack.position);
		Host.ReleaseMouse(0);
		Host.Step();
		Assert.Empty(Host.Faults);
	}

	[Theory]
	[InlineData(false, 300f)]
	[InlineData(true, 250f)]
	public void MoveableObject_PushOnIce_SlidesToIceEndOrStopsAtObstacle(bool obstacle, float endX) {
		MoveableObject box = null;
		Level(() => {
			// The crate starts at x=100 on ice that runs from x=75 to x=325. The InlineData gives
			// the end x for each case: 300 on open ice, 250 with the wall at x=295.
			box = Crate(new Vector3(100f, 26f, 0f));
			Put("Ice", new Vector3(200f, 0.5f, 0f), new Vector3(250f, 1f, 60f), false, typeof(IcePlane)).tag = "Ice";
			if (obstacle) Put("Wall", new Vector3(295f, 26f, 0f), new Vector3(20f, 60f, 60f), false);
		});
		box.SetPushStatus(true);
		Host.Run(9f);
		Near(new Vector3(endX, 26f, 0f), box.transform.position);
	}

	[Fact]
	public void J25_StickAndBarrel_PickUpLightCarryToOilBarrelMeltsSnow() {
		StickLighter stick = null;
		Transform bone = null;
		var dog = Level(() => {
			// The stick is expected to be parented to this child of the player once picked up.
			bone = Scenes.Obj("Laika_Rig_WIPTestRig:Tounge5", new Vector3(0f, 20f, 30f), GameObject.Find("Player").transform).transform;
			var go = Put("aStickLighter", new Vector3(0f, 20f, 30f), new Vector3(40f, 40f, 60f), true, typeof(Rigidbody), typeof(MeshRenderer), typeof(GlowControl), typeof(StickLighter));
			go.GetComponent<Rigidbody>().isKinematic = true;
			go.GetComponent<Renderer>().sharedMaterial = new Material(Shader.Find("RimLighting"));
			stick = go.GetComponent<StickLighter>();
			stick.audio = go.AddComponent<AudioSource>();
			stick.audio.clip = Host.Clip("StickPickUp", 1f);
			stick.flameParticles = Host.Prefab("StickFlame");
			// The burning barrel trigger at z=200 lights the stick. The BarrelTrigger at z=400,
			// under OilBarrel, replaces the barrel with the burning prefab. Snow piles stand at
			// x=60 and x=300, and only the nearer one is expected to melt.
			Put("OilBarrelBurning", new Vector3(0f, 20f, 200f), new Vector3(40f, 40f, 40f), true);
			var barrel = Put("BarrelTrigger", new Vector3(0f, 20f, 400f), new Vector3(40f, 40f, 40f), true, typeof(BurningBarrel));
			barrel.transform.parent = Obj("OilBarrel", new Vector3(0f, 0f, 400f)).transform;
			barrel.GetComponent<BurningBarrel>().burningBarrel = Host.Prefab("OilBarrelBurning");
			foreach (var x in new[] { 60f, 300f })
				Put("Snowpile", new Vector3(x, 10f, 400f), new Vector3(20f, 20f, 20f), false, typeof(MeltingSnow)).GetComponent<MeltingSnow>().meltingConstant = 50f;
		});
		Click();
		Assert.True(stick.pickedUp && stick.audio.isPlaying);
		Assert.Same(bone, stick.transform.parent);
		var start = dog.transform.position;
		// Carrying the unlit stick to z=330 and z=400 must log no fault before the dog is returned
		// to its start.
		foreach (var z in new[] { 330f, 400f }) {
			dog.transform.position = new Vector3(0f, 0f, z);
			Host.Step(2);
		}
		dog.transform.position = start;
		Host.Step(2);
		Assert.Empty(Host.Faults);
		// One second north reaches the burning barrel and lights the stick with a flame clone. 1.2
		// s more reaches z=400, where OilBarrel is replaced in place and the stick is dropped and
		// unparented.
		Walk(KeyCode.W, 1f);
		Assert.True(stick.isBurning);
		Assert.NotNull(stick.transform.Find("StickFlame(Clone)"));
		Walk(KeyCode.W, 1.2f);
		Assert.Null(GameObject.Find("OilBarrel"));
		Near(new Vector3(0f, 0f, 400f), GameObject.Find("OilBarrelBurning(Clone)").transform.position);
		Assert.False(stick.pickedUp);
		Assert.Null(stick.transform.parent);
		// After 3.5 s the pile at x=60 has melted and only the one at x=300 is left.
		Host.Run(3.5f);
		var piles = Named("Snowpile");
		Assert.Single(piles);
		Near(new Vector3(300f, 10f, 400f), piles[0].transform.position);
		Assert.Empty(Host.Faults);
	}

	[Fact]
	public void J26_Tutorials_ImageShownWhileInsideUntilActionDone() {
		TutorialTrigger tutorial = null;
		Level(() => {
			// The trigger spans z 100..400, so a short walk north enters it.
			tutorial = Put("RunTutorial", new Vector3(0f, 0f, 250f), new Vector3(100f, 60f, 300f), true, typeof(TutorialTrigger)).GetComponent<TutorialTrigger>();
			tutorial.imageEng = Host.Texture("RunEnglish", 400, 100);
			tutorial.imageDK = Host.Texture("RunDanish", 400, 100);
		});
		// Checks whether any recorded draw used the texture.
		System.Func<Texture, bool> shown = t => Host.Drawn.Any(d => d.texture == t);
		Assert.False(shown(tutorial.imageEng));
		// Walking in shows the English image and walking out hides it. After switching to Danish,
		// only the Danish image shows.
		Walk(KeyCode.W, 0.75f);
		Assert.True(shown(tutorial.imageEng));
		Walk(KeyCode.S, 0.75f);
		Assert.False(shown(tutorial.imageEng));
		LocalizationManager.Instance.Language = LocalizationManager.LanguageName.DANISH;
		Walk(KeyCode.W, 0.75f);
		Assert.True(shown(tutorial.imageDK) && !shown(tutorial.imageEng));
		// Running with Shift held counts as the action, so the image disappears and the trigger
		// object is destroyed.
		Host.Hold(KeyCode.LeftShift);
		Walk(KeyCode.W, 0.1f);
		Host.Release(KeyCode.LeftShift);
		Host.Step();
		Assert.False(shown(tutorial.imageDK));
		Assert.True(tutorial == null);
	}

	[Fact]
	public void J28_DogCatcher_PatrolsHearsSearchesGivesUpThenSeesChasesAndSmacks() {
		DogCatcher dc = null, other = null;
		var dog = Level(() => {
			// This catcher patrols north toward z=1400. The far one only confirms the default
			// spotlight angle of 80.
			dc = Catcher(new Vector3(150f, 0f, 0f), 0f, new Vector3(0f, 0f, 1400f));
			other = Catcher(new Vector3(5000f, 0f, 5000f), 0f, new Vector3(5000f, 0f, 5000f));
		});
		var spot = GameObject.Find("Spotlight").GetComponent<Light>();
		Assert.Equal(80f, other.GetComponentInChildren<Light>().spotAngle);
		var anim = dc.GetComponent<Animation>();
		// Steps frame by frame until dc is in state or seconds of frame time pass, then reports
		// whether it arrived.
		System.Func<DogCatcher.DogCatcherState, float, bool> until = (state, seconds) => {
			for (float t = 0f; t < seconds && dc.State != state; t += Host.FrameTime) Host.Step();
			return dc.State == state;
		};
		// After 1 s it walks north, playing Walk, with the narrow 80-degree light.
		Host.Run(1f);
		Assert.Equal(DogCatcher.DogCatcherState.Walking, dc.State);
		Assert.True(dc.transform.position.z > 40f && anim.IsPlaying("Walk") && spot.spotAngle == 80f);
		// After the click it heads for the last known position, and the light widens to 130
		// degrees with range 600.
		Click();
		Assert.Equal(DogCatcher.DogCatcherState.GoesToLastKnownPosition, dc.State);
		Assert.True(spot.spotAngle == 130f && spot.range == 600f);
		// Sprinting north for 2.5 s leaves nothing to find. It looks around confused, is still
		// doing so 3.5 s later, and within a second walks again at 80 degrees.
		Host.Hold(KeyCode.LeftShift);
		Walk(KeyCode.W, 2.5f);
		Host.Release(KeyCode.LeftShift);
		Assert.True(until(DogCatcher.DogCatcherState.LookingAround, 6f) && anim.IsPlaying("Confused"));
		Host.Run(3.5f);
		Assert.Equal(DogCatcher.DogCatcherState.LookingAround, dc.State);
		Assert.True(until(DogCatcher.DogCatcherState.Walking, 1f) && spot.spotAngle == 80f);
		// Within 15 s it catches the dog and smacks. The smack reloads Level1a, so that load is
		// logged twice.
		Assert.True(until(DogCatcher.DogCatcherState.Smacking, 15f));
		Host.Step();
		Assert.True(anim.IsPlaying("Smack"));
		Assert.Equal(ThirdPersonController.CharacterState.BeingSmacked, dog.GetComponent<ThirdPersonController>().State);
		Host.Run(2.5f);
		Assert.Equal(2, Host.Logged.Count(l => l == "Loaded scene Level1a"));
		Assert.Empty(Host.Faults);
	}

	[Theory]
	[InlineData(-300f, 90f, false, true)]
	[InlineData(-300f, 140f, false, false)]
	[InlineData(-450f, 90f, false, false)]
	[InlineData(-300f, 90f, true, false)]
	public void DogCatcher_SightCone_SeesDogOnlyInAngleRangeAndClearLine(float x, float yaw, bool wall, bool seen) {
		DogCatcher dc = null;
		Level(() => {
			// The patrol point is the catcher's own position. Yaw 90 faces +x toward the dog near
			// the origin. Turning to 140, starting from x=-450, or standing behind the wall at
			// x=-150 each hide the dog.
			dc = Catcher(new Vector3(x, 0f, 40f), yaw, new Vector3(x, 0f, 40f));
			if (wall) Put("Wall", new Vector3(-150f, 50f, 0f), new Vector3(20f, 200f, 100f), false);
		});
		Host.Step(3);
		// Any state other than Walking after three frames counts as the dog having been seen.
		Assert.Equal(seen, dc.State != DogCatcher.DogCatcherState.Walking);
	}

	[Fact]
	public void J34_Wind_PushesDogUnlessABoxBlocksAndGrowsSnow_TumbleOnAndOff() {
		Transform box = null, snow = null, snowSystem = null;
		var dog = Level(() => {
			// The wind zone spans z -500..100, has zero acceleration and can be blocked. Its snow
			// sub-system starts at x=20.
			var zone = Put("WindZone", new Vector3(0f, 30f, -200f), new Vector3(200f, 60f, 600f), true, typeof(WindyZone)).GetComponent<WindyZone>();
			zone.acceleration = 0f;
			zone.canBeBlocked = true;
			zone.subSystem = snowSystem = Obj("SnowSystem", new Vector3(20f, 0f, -200f)).transform;
			// TumbleOn near the start turns tumbling on, and TumbleOff, spanning z 150..350, turns
			// it off.
			Put("TumbleOn", new Vector3(0f, 5f, 0f), new Vector3(40f, 10f, 40f), true, typeof(ResetTumble)).GetComponent<ResetTumble>().resetToTrue = true;
			Put("TumbleOff", new Vector3(0f, 5f, 250f), new Vector3(100f, 10f, 200f), true, typeof(ResetTumble)).GetComponent<ResetTumble>().resetToFalse = true;
			box = Put("Crate", new Vector3(500f, 26f, 0f), new Vector3(50f, 50f, 50f), false).transform;
			box.tag = "MoveableObject";
			snow = Scenes.Obj("Snow", Vector3.zero, box).AddComponent<boxSnowGrow>().transform;
		}).GetComponent<ThirdPersonController>();
		Host.Run(0.5f);
		// After 0.5 s the dog is in the zone at z 45..65 with speed inhibited by 50 and tumbling
		// on.
		Assert.True(dog.inWindZone && dog.speedInhibit == 50f && dog.tumbleActive && dog.playTumble);
		Assert.InRange(dog.transform.position.z, 45f, 65f);
		// Putting the crate at z=-100 blocks the wind. The dog then holds its z to one decimal,
		// the crate's snow grows, and the snow system moves to z=-100 while keeping x=20.
		box.position = new Vector3(0f, 26f, -100f);
		Host.Step(2);
		float z = dog.transform.position.z;
		Host.Run(0.5f);
		Assert.Equal(z, dog.transform.position.z, 1);
		Assert.True(snow.localScale.y > 1.04f);
		Near(new Vector3(20f, 0f, -100f), snowSystem.position);
		Walk(KeyCode.W, 1.5f);
		// Walking past z=150 leaves the zone and clears the inhibition. Tumble is still on at that
		// point and only clears 2.1 s later.
		Assert.True(dog.transform.position.z > 150f && !dog.inWindZone && dog.speedInhibit == 0f && dog.tumbleActive);
		Host.Run(2.1f);
		Assert.False(dog.tumbleActive || dog.playTumble);
		Assert.Empty(Host.Faults);
	}

	[Fact]
	public void Pathfinder_Pathfind_ShortestPathNoPathNullAndDeadNeighboursPruned() {
		// Six waypoints: 0 links to 1 and 2, both of those link to 3, 3 links to 4, and 5 is
		// isolated.
		var n = new[] { (0f, 0f), (200f, 10f), (150f, -100f), (300f, -150f), (400f, 0f), (500f, 500f) }.Select((p, i) => Obj("Node" + i, new Vector3(p.Item1, 0f, p.Item2), typeof(ScentWaypoint)).GetComponent<NavNode>()).ToArray();
		foreach (var (a, b) in new[] { (0, 1), (0, 2), (1, 3), (2, 3), (3, 4) }) { n[a].neighbors.Add(n[b]); n[b].neighbors.Add(n[a]); }
		// Pathfinder is found by reflection in NavNode's assembly, and Pathfind is invoked as a
		// static method.
		var find = typeof(NavNode).Assembly.GetType("Pathfinder").GetMethod("Pathfind");
		System.Func<int, int, object> path = (a, b) => find.Invoke(null, new object[] { n[a], n[b] });
		// Via 2 is shorter: 0→2 is about 180.3 and 2→3 about 158.1, so node 3 is reached at about
		// 338.4. Via 1 costs about 200.2 + 188.7 = 388.9.
		Assert.Equal(new[] { n[0], n[2], n[3], n[4] }, path(0, 4));
		// No link reaches node 5, so the result is null.
		Assert.Null(path(0, 5));
		// Once node 2 is destroyed the route runs through 1. The search prunes the dead link from
		// node 0, leaving one neighbour, and logs a warning.
		Object.Destroy(n[2].gameObject);
		Host.Step();
		Assert.Equal(new[] { n[0], n[1], n[3], n[4] }, path(0, 4));
		Assert.Single(n[0].neighbors);
		Assert.Contains("Warning: Waypoint had dead neighbors", Host.Logged);
	}
}
