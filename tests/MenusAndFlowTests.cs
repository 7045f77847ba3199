/*
 * Checks the menu and flow scenes: splash, fades, main menu, menu music, the 3D keyboard menu,
 * language switching and XML lookups, subtitles, narration, credits, cutscenes and fullscreen
 * toggling. Each test builds its objects in a scene builder given to Host.Load or Host.Register,
 * then steps frames, sends mouse messages or key presses, and asserts on the loaded scene name,
 * the drawn GUI items, audio state and the DataStore. Loc, Subs, Manager and Music assemble the
 * shared pieces, and Rec stands in for scene objects that receive fade and language messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenusAndFlowTests : EngineTest
{
	/// <summary>
	/// GetString returns this text for any path it cannot resolve, and GetNode then returns null.
	/// </summary>
	const string Missing = "**!!missing translation!!**";

	/// <summary>Records the fade and language messages it gets; registers with the LocalizationManager when asked.</summary>
	class Rec : MonoBehaviour
	{
		public List<string> got = new List<string>();
		public bool register;
		void Start() { if (register) LocalizationManager.Instance.Register(gameObject); }
		void OnLanguageChanged() { got.Add(LocalizationManager.GetString("MenuItems/Play")); }
		void OnFadingIn() { got.Add("OnFadingIn"); }
		void OnFadedIn() { got.Add("OnFadedIn"); }
		void OnFadingOut() { got.Add("OnFadingOut"); }
		void OnFadedOut() { got.Add("OnFadedOut"); }
	}

	/// <summary>
	/// Reads the language XML from Data/Languages beside the test binaries into a text asset with
	/// that name.
	/// </summary>
	static TextAsset Lang(string name) {
		return Host.Text(name, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data/Languages/" + name + ".xml")));
	}

	/// <summary>The DataStore and the LocalizationManager (English, Danish unless other files are given).</summary>
	static LocalizationManager Loc(params TextAsset[] files) {
		Obj("DataStore", Vector3.zero, typeof(DataStore));
		var l = Obj("Localization", Vector3.zero, typeof(LocalizationManager)).GetComponent<LocalizationManager>();
		l.languageFiles = files.Length > 0 ? files : new[] { Lang("English"), Lang("Danish") };
		return l;
	}

	/// <summary>
	/// A skin with a "SubtitleLine" style at size 16 and an 800x100 backdrop.
	/// </summary>
	static SubtitleManager Subs() {
		var s = Obj("Subtitles", Vector3.zero, typeof(SubtitleManager)).GetComponent<SubtitleManager>();
		s.guiSkin = new GUISkin { customStyles = new[] { new GUIStyle { name = "SubtitleLine", fontSize = 16 } } };
		s.backdrop = Host.Texture("backdrop", 800, 100);
		return s;
	}

	/// <summary>
	/// The first drawn GUI item whose text matches exactly, or null.
	/// </summary>
	static GUI.Drawn Label(string text) { return Host.Drawn.FirstOrDefault(d => d.text == text); }

	/// <summary>
	/// An object tagged Manager with FadeScene added before the given scripts, and its fade speed
	/// set.
	/// </summary>
	static GameObject Manager(string name, float fadeSpeed, params Type[] scripts) {
		var go = Obj(name, Vector3.zero, new[] { typeof(FadeScene) }.Concat(scripts).ToArray());
		go.tag = "Manager";
		go.GetComponent<FadeScene>().fadeSpeed = fadeSpeed;
		return go;
	}

	[Fact]
	public void J01_Splash_FadesInWaitsFadesOutAndLoadsNextScene() {
		Host.Register("Menu", () => { });
		Host.Register("Splash", () => {
			// At fade speed 1 with a one-second wait, the scene is still Splash at 2.8 s and Menu
			// by 3.2 s. In the second run, Space at 0.5 s cuts this short, so Menu is loaded by
			// 1.2 s.
			var s = Manager("Splash", 1f, typeof(SplashManager)).GetComponent<SplashManager>();
			s.nextScene = "Menu";
			s.waitTime = 1f;
		});
		Host.Load("Splash");
		Host.Run(2.8f);
		Assert.Equal("Splash", Application.loadedLevelName);
		Host.Run(0.4f);
		Assert.Equal("Menu", Application.loadedLevelName);

		Host.Load("Splash");
		Host.Run(0.5f);
		Host.Press(KeyCode.Space);
		Host.Run(0.7f);
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Empty(Host.Faults);
	}

	[Fact]
	public void J02_Fades_StepAlphaNotifyPlayerAndManagersAndLoadWhenBlack() {
		Rec player = null, manager = null;
		FadeScene fade = null;
		var black = Host.Texture("black", 4, 4);
		Host.Load("Fade", () => {
			fade = Obj("Fader", Vector3.zero, typeof(FadeScene)).GetComponent<FadeScene>();
			fade.fadeSpeed = 0.5f;
			fade.blackTexture = black;
			player = Obj("Player", Vector3.zero, typeof(Rec)).GetComponent<Rec>();
			manager = Obj("Music", Vector3.zero, typeof(Rec)).GetComponent<Rec>();
			manager.tag = "Manager";
		});
		// At fade speed 0.5 the black is half transparent after one second and gone by 2.1 s.
		// FadeOut then reaches full black and shows a "0%" label.
		Host.Run(1f);
		Assert.Equal(0.5f, Host.Drawn.Single(d => d.texture == black).color.a, 2);
		Host.Run(1.1f);
		Assert.Empty(Host.Drawn);
		fade.FadeOut("Next");
		Host.Run(2.1f);
		Assert.True(Host.Drawn.First(d => d.texture == black).color.a >= 1f);
		Assert.NotNull(Label("0%"));
		// Only the order of first arrival is checked. The player and the Manager-tagged object
		// must get the same list, and OnFadedOut must arrive just once.
		Assert.Equal(new[] { "OnFadingIn", "OnFadedIn", "OnFadingOut", "OnFadedOut" }, player.got.Distinct());
		Assert.Equal(player.got, manager.got);
		Assert.Single(player.got, "OnFadedOut");
		// "Next" is registered only after the fade-out has reached black, and the two steps that
		// follow load it. Its SimpleFader fades in at the same rate.
		Host.Register("Next", () => {
			var s = Obj("Fader", Vector3.zero, typeof(SimpleFader)).GetComponent<SimpleFader>();
			s.fadeSpeed = 0.5f;
			s.blackTexture = black;
		});
		Host.Step(2);
		Assert.Equal("Next", Application.loadedLevelName);
		Host.Run(1f);
		Assert.Equal(0.5f, Host.Drawn.Single(d => d.texture == black).color.a, 1);
		Assert.Empty(Host.Faults);
	}

	/// <summary>
	/// Three music pieces of 1, 1 and 3.5 seconds under a master volume of 0.8.
	/// </summary>
	static MenuMusic Music() {
		var m = Obj("Camera", Vector3.zero, typeof(MenuMusic)).GetComponent<MenuMusic>();
		m.musicMasterVolume = 0.8f;
		m.musicPieces = new[] { 1f, 1f, 3.5f }.Select((length, i) => {
			var s = Obj("Piece" + i, Vector3.zero, typeof(AudioSource)).GetComponent<AudioSource>();
			s.clip = Host.Clip("Piece" + i, length);
			s.clip.frequency = 441000; // the loop points fall at a tenth of their 44.1 kHz time
			return s;
		}).ToArray();
		return m;
	}

	[Fact]
	public void J03_MainMenu_HoverClickControlsFullscreenPlayAndCredits() {
		AudioClip hover = Host.Clip("hover", 0.1f), click = Host.Clip("click", 0.1f);
		AudioSource sound = null, music = null;
		MeshRenderer card = null;
		var en = new Material((Shader)null);
		Host.Register("Level1a", () => { });
		Host.Register("Credits", () => { });
		Host.Register("MainMenu", () => {
			Loc();
			var mm = Manager("MainMenu", 2f, typeof(ToggleFullscreen), typeof(MainMenuManager)).GetComponent<MainMenuManager>();
			mm.FirstLevelScene = "Level1a";
			mm.CreditsScene = "Credits";
			music = Music().musicPieces[0];
			sound = Obj("MouseSound", Vector3.zero, typeof(AudioSource)).GetComponent<AudioSource>();
			mm.menuItemsGO = Obj("MenuItems", Vector3.zero);
			mm.controlsCardGO = Obj("ControlsCard", Vector3.zero, typeof(MeshRenderer));
			card = mm.controlsCardGO.GetComponent<MeshRenderer>();
			mm.controlsCardMatEn = en;
			mm.controlsCardMatDa = new Material((Shader)null);
			foreach (var n in new[] { "Play", "Controls", "Credits", "Fullscreen", "ControlsCardBack" }) {
				var item = Obj(n, Vector3.zero, typeof(TextMesh), typeof(MainMenuItem));
				item.transform.parent = (n == "ControlsCardBack" ? mm.controlsCardGO : mm.menuItemsGO).transform;
				var mi = item.GetComponent<MainMenuItem>();
				mi.mouseSounds = new[] { hover, click };
				mi.mouseSound = sound;
				mi.mouseMasterVolume = 1f;
			}
		});
		Host.Load("MainMenu");
		Host.Step();
		var play = GameObject.Find("Play");
		Assert.Equal("Play", play.GetComponent<TextMesh>().text);
		// Hovering scales the item to 1.1 and plays the hover clip on the shared source.
		Host.Mouse(play, "OnMouseEnter");
		Assert.True(play.transform.localScale == Vector3.one * 1.1f);
		Assert.True(sound.isPlaying && sound.clip == hover);
		Host.Mouse(play, "OnMouseExit");
		Host.Run(0.2f);

		// Controls plays the click, shows the card with the English material and hides the menu
		// items, and Escape hides the card again.
		Host.Mouse(GameObject.Find("Controls"), "OnMouseDown");
		Assert.True(sound.isPlaying && sound.clip == click);
		Assert.True(card.gameObject.active && card.sharedMaterial == en);
		Assert.Null(GameObject.Find("Play"));
		Host.Press(KeyCode.Escape);
		Assert.False(card.gameObject.active);

		Host.Mouse(GameObject.Find("Fullscreen"), "OnMouseDown");
		Assert.True(Screen.fullScreen);
		Assert.Equal("Exit fullscreen", GameObject.Find("Fullscreen").GetComponent<TextMesh>().text);

		// A stored level state is removed when Play is clicked. The first level loads within 0.6 s
		// while the music fades below 0.8.
		DataStore.Instance["Level1a_progress"] = LevelGameManager.LevelProgressionState.FOOD_A_EATEN;
		Host.Mouse(play, "OnMouseDown");
		Host.Step();
		Assert.False(DataStore.Instance.Contains("Level1a_progress"));
		Host.Run(0.6f);
		Assert.Equal("Level1a", Application.loadedLevelName);
		Assert.True(music.volume < 0.8f);

		Host.Load("MainMenu");
		Host.Step();
		Host.Mouse(GameObject.Find("Credits"), "OnMouseDown");
		Host.Run(0.6f);
		Assert.Equal("Credits", Application.loadedLevelName);
		Assert.Empty(Host.Faults);
	}

	[Fact]
	public void J04_MenuMusic_PlaysPiece0ThenLoopsPiecesBySamplePosition() {
		MenuMusic m = null;
		Host.Load("MainMenu", () => m = Music());
		var starts = new List<int>();
		var was = new bool[3];
		var time = new float[3];
		// 570 frames make 9.5 seconds at 60 per second. A start is counted when a piece begins
		// playing or its time jumps back on a loop, and no two pieces may play together.
		for (int f = 0; f < 60 * 9.5f; f++) {
			Host.Step();
			Assert.True(m.musicPieces.Count(s => s.isPlaying) <= 1);
			for (int i = 0; i < 3; i++) {
				var s = m.musicPieces[i];
				if (s.isPlaying && (!was[i] || s.time < time[i])) starts.Add(i);
				was[i] = s.isPlaying;
				time[i] = s.time;
			}
		}
		// piece 0 once, then piece 1 twice and piece 2 in turn
		Assert.Equal(new[] { 0, 1, 1, 2, 1, 1, 2 }, starts);
		// FadeMusic lowers every piece from 0.8 into 0.7 to 0.77 within 0.3 s.
		m.FadeMusic();
		Host.Run(0.3f);
		Assert.All(m.musicPieces, s => Assert.InRange(s.volume, 0.7f, 0.77f));
	}

	/// <summary>
	/// A camera holding moveCamera and the keyboard selector, four entries at y 0, -1, -2 and -3
	/// with their mouse indexes, four camera points 10 apart on x, and a moscow point 50 above.
	/// </summary>
	static keyboardMenuSelection Menu3D() {
		var cam = Obj("Camera", new Vector3(0f, 0f, -10f), typeof(moveCamera), typeof(keyboardMenuSelection));
		cam.tag = "MainCamera";
		cam.GetComponent<moveCamera>().changeSpeed = 1f;
		var k = cam.GetComponent<keyboardMenuSelection>();
		var t = new[] { "Start", "Options", "Credits", "Exit" }.Select((n, i) => {
			var go = Obj(n, new Vector3(0f, -i, 5f), typeof(TextMesh), typeof(MeshRenderer), typeof(mouseMenuSelection));
			go.GetComponent<mouseMenuSelection>().myIndexNumber = i;
			return go.GetComponent<TextMesh>();
		}).ToArray();
		var p = new[] { 0f, 10f, 20f, 30f }.Select(x => Obj("Point", new Vector3(x, 0f, -10f)).transform).ToArray();
		k.start = t[0]; k.options = t[1]; k.credits = t[2]; k.exit = t[3];
		k.cameraStart = p[0]; k.cameraOptions = p[1]; k.cameraCredits = p[2]; k.cameraExit = p[3];
		k.moscow = Obj("moscow", new Vector3(0f, 50f, -10f)).transform;
		return k;
	}

	/// <summary>The highlighted entry: red at size 140, the others white at 120 once left.</summary>
	static int Lit(keyboardMenuSelection k) {
		var lit = Array.FindIndex(k.textContainer, t => t.fontSize == 140);
		Assert.True(k.textContainer[lit].renderer.material.color == Color.red);
		return lit;
	}

	[Fact]
	public void J05_Menu3D_HoverAndKeysMoveHighlightAndCameraReturnGoesToMoscow() {
		keyboardMenuSelection k = null;
		Host.Load("Menu3D", () => k = Menu3D());
		Host.Step();
		var cam = k.transform;
		Assert.Equal(0, Lit(k));
		// Hovering Exit lights entry 3 and returns Start to 120 and white. The camera is between
		// the two points after 0.1 s and at the Exit point by 1.1 s.
		Host.Mouse(GameObject.Find("Exit"), "OnMouseEnter");
		Host.Step();
		Assert.Equal(3, Lit(k));
		Assert.True(k.start.fontSize == 120 && k.start.renderer.material.color == Color.white);
		Host.Run(0.1f);
		Assert.True(Vector3.Distance(cam.position, k.cameraExit.position) > 1f && Vector3.Distance(cam.position, k.cameraStart.position) > 1f);
		Host.Run(1f);
		Assert.True(cam.position == k.cameraExit.position);
		// Down from the last entry wraps to Start, and Return there sends the camera to moscow, so
		// it rises.
		Host.Press(KeyCode.DownArrow);
		Assert.Equal(0, Lit(k));
		Host.Press(KeyCode.Return);
		Assert.Equal("moscow", cam.GetComponent<moveCamera>().desiredPoint.name);
		Host.Run(1f);
		Assert.True(cam.position.y > 0.1f);
		Assert.Empty(Host.Faults);
	}

	[Fact]
	public void KeyboardMenu_WMovesAsUpAndSAsDown() {
		keyboardMenuSelection k = null;
		Host.Load("Menu3D", () => k = Menu3D());
		Host.Step();
		var seen = new List<int>();
		// From Start, W wraps up to 3, Up goes to 2, S goes down to 3, and Down wraps to 0.
		foreach (var key in new[] { KeyCode.W, KeyCode.UpArrow, KeyCode.S, KeyCode.DownArrow }) {
			Host.Press(key);
			seen.Add(Lit(k));
		}
		Assert.Equal(new[] { 3, 2, 3, 0 }, seen);
	}

	[Fact]
	public void J06_Language_ClickSwitchesNotifiesStoresAndNextSceneRestores() {
		Rec rec = null;
		// The same builder serves both scenes, so the second scene gets a fresh manager that must
		// take the language from the DataStore.
		Action build = () => {
			Loc();
			rec = Obj("Sign", Vector3.zero, typeof(Rec)).GetComponent<Rec>();
			rec.register = true;
			Obj("Danish", Vector3.zero, typeof(LanguageSelect));
		};
		Host.Load("MainMenu", build);
		Host.Step();
		Assert.Equal("Play", rec.got.Last());
		// Clicking Danish switches the language, notifies registered objects with the Danish text,
		// and stores the choice under "language".
		Host.Click(GameObject.Find("Danish"));
		Assert.Equal(LocalizationManager.LanguageName.DANISH, LocalizationManager.Instance.Language);
		Assert.Equal("Spil", rec.got.Last());
		Assert.Equal(LocalizationManager.LanguageName.DANISH, DataStore.Instance["language"]);
		Host.Load("Level1a", build);
		Host.Step(2);
		Assert.Equal(LocalizationManager.LanguageName.DANISH, LocalizationManager.Instance.Language);
		Assert.Equal("Spil", rec.got.Last());
		Assert.Empty(Host.Faults);
	}

	[Theory]
	[InlineData("English", "MenuItems/Play", "Play")]
	[InlineData("English", "Dialogue/Test/Segment/B", "It has two lines.")]
	[InlineData("English", "MenuItems/Nope", Missing)]
	[InlineData("English", "Nope/Play", Missing)]
	[InlineData("<Other><MenuItems><Play>x</Play></MenuItems></Other>", "MenuItems/Play", Missing)]
	public void XmlDoc_GetStringAndGetNode_PathsAndMisses(string file, string path, string expected) {
		// Both language slots get the same asset. Paths are slash-separated element names below
		// the root. A file whose root is Other misses even though it holds MenuItems/Play.
		var asset = file.StartsWith("<") ? Host.Text("Other", file) : Lang(file);
		Host.Load("Level1a", () => Loc(asset, asset));
		Assert.Equal(expected, LocalizationManager.GetString(path));
		var node = LocalizationManager.GetNode(path);
		Assert.Equal(expected == Missing ? null : expected, node?.Text);
	}

	[Fact]
	public void J07_Subtitles_ShowSegmentsBetweenTheirTimesThenStop() {
		SubtitleManager sm = null;
		Host.Load("Level1a", () => {
			Loc();
			sm = Subs();
			Obj("Test", Vector3.zero, typeof(__SubtitleTest));
		});
		Host.Step();
		// T starts the test subtitles: two lines with the first drawn above the second, and no
		// "Blarg!". They clear by 3.5 s, the second segment shows at 4.5 s and clears by 6.5 s,
		// and when subtitles are disabled nothing is drawn.
		Host.Press(KeyCode.T);
		Host.Run(1f);
		GUI.Drawn a = Label("This is a test of the subtitles."), b = Label("It has two lines.");
		Assert.True(a.rect.y < b.rect.y);
		Assert.Null(Label("Blarg!"));
		Host.Run(2.5f);
		Assert.Empty(Host.Drawn);
		Host.Run(1f);
		Assert.NotNull(Label("And a second segment."));
		Host.Run(2f);
		Assert.Empty(Host.Drawn);
		sm.subtitlesEnabled = false;
		Host.Press(KeyCode.T);
		Host.Run(1f);
		Assert.Empty(Host.Drawn);
		Assert.Empty(Host.Faults);
	}

	/// <summary>
	/// A trigger box carrying a clip of the given length and a start delay.
	/// </summary>
	static NarrationEvent Narration(string name, float x, float length, float delay) {
		var go = Obj(name, new Vector3(x, 0f, 0f), typeof(BoxCollider), typeof(NarrationEvent));
		go.collider.isTrigger = true;
		go.audio.clip = Host.Clip(name, length);
		var e = go.GetComponent<NarrationEvent>();
		e.delayTime = delay;
		return e;
	}

	[Fact]
	public void J08_Narration_QueuedEventsPlayInTurnOnceWithSubtitles() {
		NarrationEvent blarg = null, test = null, third = null, twin = null;
		GameObject dog = null;
		Host.Load("Level1a", () => {
			Loc();
			Subs();
			Obj("Narration", Vector3.zero, typeof(NarrationManager));
			blarg = Narration("Blarg", 0f, 2f, 0f);
			test = Narration("Test", 10f, 1f, 0.5f);
			third = Narration("Third", 20f, 1f, 0f);
			twin = Narration("Blarg", 30f, 2f, 0f);
			dog = Obj("Player", new Vector3(-10f, 0f, 0f), typeof(BoxCollider));
			dog.tag = "Player";
		});
		Action<NarrationEvent, int> enter = (e, frames) => { dog.transform.position = e.transform.position; Host.Step(frames); };
		Host.Step();
		enter(blarg, 3);
		Assert.True(blarg.audio.isPlaying);
		Assert.NotNull(Label("Blarg!"));
		// The second event named Blarg has its collider disabled as soon as the first plays.
		Assert.False(twin.collider.enabled);
		enter(test, 3);
		// Blarg's two seconds take about 123 frames, so Test is next but still waits out its 0.5 s
		// delay, and Third queues behind it.
		enter(third, 120);
		Assert.False(test.audio.isPlaying);
		Host.Run(0.5f);
		Assert.True(test.audio.isPlaying && !third.audio.isPlaying);
		Assert.NotNull(Label("This is a test of the subtitles."));
		// Re-entering Blarg does not replay it: after Test's one second, Third plays, and Blarg
		// stays silent.
		enter(blarg, 90);
		Assert.True(third.audio.isPlaying && !blarg.audio.isPlaying);
		Host.Run(1.5f);
		Assert.False(blarg.audio.isPlaying);
		Assert.Empty(Host.Faults);
	}

	[Fact]
	public void J09_Credits_RolesAndNamesInTurnSpaceEndsFadesMusicAndLoads() {
		AudioSource music = null;
		Host.Register("MainMenu", () => { });
		Host.Load("Credits", () => {
			music = Obj("Credits", Vector3.zero, typeof(AudioSource), typeof(FadeScene), typeof(CreditsManager)).audio;
			music.GetComponent<FadeScene>().fadeSpeed = 1f;
			music.clip = Host.Clip("credits", 100f);
			music.Play();
		});
		// Steps up to 3000 frames until the text is drawn, then returns the drawn item or null.
		Func<string, GUI.Drawn> shown = text => {
			for (int i = 0; i < 3000 && Label(text) == null; i++) Host.Step();
			return Label(text);
		};
		shown("ARLEN VOSK");
		Assert.True(Label("GAME DIRECTOR").color.a < 0.1f); // the role changes: it fades in
		Assert.True(shown("LEANDER QUIST").color.a < 0.1f);
		Assert.Equal(1f, Label("CG ARTIST").color.a); // the same role before and after: solid
		// Space fades the music below 0.95 and loads MainMenu between 0.5 and 1.1 seconds.
		Host.Press(KeyCode.Space);
		Host.Run(0.5f);
		Assert.Equal("Credits", Application.loadedLevelName);
		Assert.True(music.volume < 0.95f);
		Host.Run(0.6f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Empty(Host.Faults);
	}

	[Fact]
	public void J10_Cutscene_MovieThenLocalizedAfterPlayThenNextScene() {
		GameObject movie = null, after = null;
		Host.Register("Level1a", () => { });
		Host.Load("Intro", () => {
			Loc();
			Subs();
			var c = Manager("Cutscene", 2f, typeof(CutsceneManager)).GetComponent<CutsceneManager>();
			c.nextScene = "Level1a";
			c.showAfterPlayTime = 1f;
			after = c.showAfterPlay = Obj("AfterPlay", Vector3.zero, typeof(GUIText));
			after.guiText.text = "IntroAfterPlay";
			after.SetActive(false);
			movie = Obj("Movie", Vector3.zero, typeof(GUITexture), typeof(AudioSource), typeof(Movie));
			movie.audio.clip = Host.Clip("Intro", 3f);
			movie.guiTexture.texture = Host.Movie("Intro", 2.5f, movie.audio.clip);
			movie.GetComponent<Movie>().delayTime = 0.5f;
		});
		// With a 0.5 s delay, the movie texture is hidden at 0.3 s while its audio and subtitle
		// already run. At 0.8 s the texture shows and plays.
		Host.Run(0.3f);
		Assert.False(movie.guiTexture.enabled);
		Assert.True(movie.audio.isPlaying);
		Assert.NotNull(Label("The winter was hard that year."));
		Host.Run(0.5f);
		Assert.True(movie.guiTexture.enabled && ((MovieTexture)movie.guiTexture.texture).isPlaying);
		Host.Run(3f);
		// When the movie ends its object is deactivated, and the after-play text is shown with its
		// key replaced by the localized line. Level1a loads about a second and a half later.
		Assert.False(movie.active);
		Assert.True(after.active);
		Assert.Equal("Some days later...", after.guiText.text);
		Host.Run(0.5f);
		Assert.DoesNotContain(Host.Drawn, d => d.texture == null && d.text == null); // the black has faded from the after-play
		Assert.Equal("Intro", Application.loadedLevelName);
		Host.Run(1f);
		Assert.Equal("Level1a", Application.loadedLevelName);

		// A card with no movie and no after-play fades out by itself after half a second: the
		// scene is still Card at 1.3 s and Level1a by 1.7 s.
		Host.Load("Card", () => {
			var c = Manager("Cutscene", 2f, typeof(CutsceneManager)).GetComponent<CutsceneManager>();
			c.hasMovie = c.hasAfterPlay = false;
			c.autoFadeOut = true;
			c.autoFadeOutDelay = 0.5f;
			c.nextScene = "Level1a";
		});
		Host.Run(1.3f);
		Assert.Equal("Card", Application.loadedLevelName);
		Host.Run(0.4f);
		Assert.Equal("Level1a", Application.loadedLevelName);
		Assert.Empty(Host.Faults);
	}

	[Fact]
	public void J14_Fullscreen_FAndF11ToggleAt1280x720AndSetTheCameraRect() {
		Camera cam = null;
		Host.Load("Level1a", () => {
			cam = Obj("ThirdPersonCamera", Vector3.zero, typeof(Camera)).GetComponent<Camera>();
			cam.tag = "MainCamera";
			Obj("Toggler", Vector3.zero, typeof(ToggleFullscreen));
		});
		Screen.SetResolution(1024, 768, false);
		var odd = new Rect(0.2f, 0.2f, 0.5f, 0.5f);
		cam.rect = odd;
		// F from a 1024x768 window switches to fullscreen at 1280x720. F11 switches back, and both
		// presses reset the camera rect to the full screen.
		Host.Press(KeyCode.F);
		Assert.True(Screen.fullScreen);
		Assert.Equal(1280, Screen.width);
		Assert.Equal(720, Screen.height);
		Assert.Equal(new Rect(0f, 0f, 1f, 1f), cam.rect);
		cam.rect = odd;
		Host.Press(KeyCode.F11);
		Assert.False(Screen.fullScreen);
		Assert.Equal(new Rect(0f, 0f, 1f, 1f), cam.rect);
	}
}
