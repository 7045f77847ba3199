// Stand-in for Unity's engine: Input, Screen, Event and KeyCode, and the host side (Host) that the
// Unity editor and player would be: scenes, frames, input, assets and what OnGUI drew.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// The host's side of the engine: register and load scenes, step frames, give input, make assets
	/// and read what was drawn or logged. Not part of Unity's API.
	/// </summary>
	public static class Host
	{
		public const float FrameTime = 1f / 60f;
		/// <summary>Every log line since the last Reset.</summary>
		public static readonly List<string> Logged = new List<string>();
		/// <summary>Exceptions thrown by scripts, which the loop logs and survives as Unity does.</summary>
		public static readonly List<Exception> Faults = new List<Exception>();
		/// <summary>Called with each log line as it comes (the example prints them).</summary>
		public static Action<string> OnLog;

		internal static void Log(string line) { Logged.Add(line); OnLog?.Invoke(line); }
		internal static void Fault(Exception ex) { Faults.Add(ex); Log("Error: " + ex); }

		/// <summary>A fresh world: every object gone, time, input, screen and settings as at start.</summary>
		public static void Reset() {
			Engine.Reset();
			Time.time = Time.deltaTime = Time.timeSinceLevelLoad = Time.realtimeSinceStartup = 0f;
			Time.timeScale = 1f;
			Time.fixedDeltaTime = 0.02f;
			Input.Reset();
			Screen.width = 1280; Screen.height = 720; Screen.fullScreen = false; Screen.lockCursor = false;
			RenderSettings.ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
			Physics.Reset();
			GUI.BeginFrame();
			Application.loadedLevelName = string.Empty;
			Application.loadedLevel = 0;
			Logged.Clear(); Faults.Clear();
		}

		/// <summary>Registers the builder of a scene: it creates the scene's objects, standing in for the scene file.</summary>
		public static void Register(string scene, Action build) {
			if (!Engine.sceneOrder.Contains(scene)) Engine.sceneOrder.Add(scene);
			Engine.scenes[scene] = build;
		}
		/// <summary>Loads a scene at once: its objects are built, then Awake runs on their scripts.</summary>
		public static void Load(string scene) { Engine.LoadNow(scene); }
		public static void Load(string scene, Action build) { Register(scene, build); Load(scene); }

		/// <summary>Runs one frame of the player loop.</summary>
		public static void Step() { Engine.Step(FrameTime); }
		public static void Step(int frames) { for (int i = 0; i < frames; i++) Step(); }
		/// <summary>Runs frames for that many seconds of real time.</summary>
		public static void Run(float seconds) { Step(Mathf.CeilToInt(seconds / FrameTime - 1e-3f)); }

		/// <summary>An object kept out of the scene, as a prefab asset is: no messages, not found; Instantiate copies it.</summary>
		public static GameObject Prefab(string name) { return new GameObject(name) { prefab = true }; }

		public static void Hold(KeyCode key) { Input.held.Add(key); }
		public static void Release(KeyCode key) { Input.held.Remove(key); }
		/// <summary>Holds the key for one frame, then releases it and runs one more.</summary>
		public static void Press(KeyCode key) { Hold(key); Step(); Release(key); Step(); }
		public static void HoldMouse(int button) { Hold(KeyCode.Mouse0 + button); }
		public static void ReleaseMouse(int button) { Release(KeyCode.Mouse0 + button); }
		public static void SetAxis(string axis, float value) { Input.axes[axis] = value; }
		public static Vector3 MousePosition { get { return Input.mousePosition; } set { Input.mousePosition = value; } }

		/// <summary>Sends the object a mouse message (OnMouseEnter, OnMouseExit, OnMouseDown, OnMouseDrag, OnMouseUp).</summary>
		public static void Mouse(GameObject target, string message) { Engine.Send(target, message, null, false); }
		/// <summary>The messages of a click: enter, down, up, exit.</summary>
		public static void Click(GameObject target) {
			foreach (var m in new[] { "OnMouseEnter", "OnMouseDown", "OnMouseUp", "OnMouseUpAsButton", "OnMouseExit" }) Mouse(target, m);
		}

		public static AudioClip Clip(string name, float length) { return new AudioClip { name = name, clipLength = length }; }
		public static AnimationClip AnimClip(string name, float length) { return new AnimationClip { name = name, clipLength = length }; }
		public static Texture2D Texture(string name, int width, int height) { return new Texture2D(width, height) { name = name }; }
		public static MovieTexture Movie(string name, float duration, AudioClip audio) { return new MovieTexture { name = name, duration = duration, audioClip = audio }; }
		public static TextAsset Text(string name, string text) { return new TextAsset { name = name, content = text }; }

		/// <summary>What OnGUI drew in the last frame.</summary>
		public static IReadOnlyList<GUI.Drawn> Drawn { get { return GUI.drawn; } }
		/// <summary>The sounds started with PlayOneShot since the last Reset, in order.</summary>
		public static IReadOnlyList<AudioClip> OneShots { get { return AudioSource.oneShots; } }
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> last = new HashSet<KeyCode>(), now = new HashSet<KeyCode>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Vector3 mousePosition { get; internal set; }

		internal static void NewFrame() { last = now; now = new HashSet<KeyCode>(held); }
		internal static void Reset() { held.Clear(); last.Clear(); now.Clear(); axes.Clear(); mousePosition = Vector3.zero; }
		internal static KeyCode FirstDown() { return now.Where(k => !last.Contains(k)).DefaultIfEmpty(KeyCode.None).First(); }

		public static bool GetKey(KeyCode key) { return now.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return now.Contains(key) && !last.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !now.Contains(key) && last.Contains(key); }
		public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
		public static bool anyKeyDown { get { return now.Any(k => !last.Contains(k)); } }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		public static bool GetButtonDown(string name) { return GetKeyDown(ButtonKey(name)); }

		static KeyCode ButtonKey(string name) {
			switch (name) {
				case "Jump": return KeyCode.Space;
				default: throw new ArgumentException("Input Button " + name + " is not setup.");
			}
		}

		/// <summary>The scripts name only letter keys ("a", "d").</summary>
		static KeyCode KeyFromName(string name) {
			if (name.Length != 1) throw new ArgumentException("Input Key named: " + name + " is unknown");
			return (KeyCode)char.ToLowerInvariant(name[0]);
		}

		public static float GetAxis(string name) { return GetAxisRaw(name); }
		public static float GetAxisRaw(string name) {
			switch (name) {
				case "Horizontal": return Mathf.Clamp(Pair(KeyCode.RightArrow, KeyCode.LeftArrow) + Pair(KeyCode.D, KeyCode.A), -1f, 1f);
				case "Vertical": return Mathf.Clamp(Pair(KeyCode.UpArrow, KeyCode.DownArrow) + Pair(KeyCode.W, KeyCode.S), -1f, 1f);
				default:
					float value;
					if (axes.TryGetValue(name, out value)) return value;
					if (name == "Mouse X" || name == "Mouse Y" || name == "Mouse ScrollWheel") return 0f;
					throw new ArgumentException("Input Axis " + name + " is not setup.");
			}
		}
		static float Pair(KeyCode plus, KeyCode minus) { return (GetKey(plus) ? 1f : 0f) - (GetKey(minus) ? 1f : 0f); }
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 720;
		public static bool fullScreen { get; set; }
		public static bool lockCursor { get; set; }
		public static void SetResolution(int width, int height, bool fullscreen) {
			Screen.width = width; Screen.height = height; fullScreen = fullscreen;
		}
	}

	public enum EventType { MouseDown = 0, MouseUp = 1, KeyDown = 4, KeyUp = 5, Repaint = 7, Layout = 8 }

	public sealed class Event
	{
		public EventType type;
		public KeyCode keyCode;
		public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
		public static Event current { get; internal set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Comma = 44, Minus = 45, Period = 46,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		Mouse0 = 323, Mouse1, Mouse2
	}
}
