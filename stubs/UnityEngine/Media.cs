// Stand-in for Unity's engine: sound and animation driven by time with no output, immediate-mode GUI
// that records what it draws, and the rendering components as plain settings (nothing is rendered).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	// ---- sound ----
	public class AudioClip : Object
	{
		internal float clipLength;
		public float length { get { return clipLength; } }
		public int frequency = 44100;
	}

	public class AudioSource : Behaviour
	{
		internal static readonly List<AudioClip> oneShots = new List<AudioClip>();
		float volumeValue = 1f;
		bool playing, paused;
		public AudioClip clip;
		public float pitch = 1f, minDistance = 1f;
		public bool loop;
		public float time;
		public float volume { get { return volumeValue; } set { volumeValue = Mathf.Clamp01(value); } }
		public int timeSamples {
			get { return clip == null ? 0 : (int)(time * clip.frequency); }
			set { if (clip != null) time = (float)value / clip.frequency; }
		}
		public bool isPlaying { get { return playing && !paused && clip != null; } }
		public void Play() {
			if (!enabled || !gameObject.activeInHierarchy || clip == null) return;
			if (!paused) time = 0f;
			playing = true; paused = false;
		}
		public void Stop() { playing = paused = false; time = 0f; }
		public void Pause() { if (playing) paused = true; }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		/// <summary>
		/// Unlike Unity, which plays the clip once over whatever is already sounding, this stub
		/// only appends the clip to the shared oneShots list, and only while the source is enabled
		/// and active with a non-null clip. The volumeScale argument is ignored, the clip's length
		/// is never tracked, and isPlaying and time are left unchanged.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale) {
			if (enabled && gameObject.activeInHierarchy && clip != null) oneShots.Add(clip);
		}

		internal static void AdvanceAll(float dt) {
			foreach (AudioSource s in Engine.FindAll(typeof(AudioSource)))
				if (s.isPlaying) {
					s.time += dt * Mathf.Abs(s.pitch);
					if (s.time >= s.clip.length) {
						if (s.loop && s.clip.length > 0f) s.time %= s.clip.length;
						else s.Stop();
					}
				}
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}

	public class AudioLowPassFilter : Behaviour
	{
		public float cutoffFrequency = 5000f;
		public float lowpassResonaceQ = 1f;
	}

	// ---- animation ----
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum AnimationBlendMode { Blend = 0, Additive = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationClip : Object
	{
		internal float clipLength;
		public float length { get { return clipLength; } }
		public WrapMode wrapMode;
	}

	public class AnimationState
	{
		internal Animation owner;
		internal float targetWeight, fadeRate;
		internal bool fading;
		public AnimationClip clip;
		public string name;
		public float time, speed = 1f, weight;
		public bool enabled;
		public int layer;
		public WrapMode wrapMode;
		public AnimationBlendMode blendMode;
		public float length { get { return clip.length; } }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
		public float normalizedSpeed { get { return length > 0f ? speed / length : 0f; } set { speed = value * length; } }
		public void AddMixingTransform(Transform mix) { AddMixingTransform(mix, true); }
		/// <summary>
		/// In this stub the body is empty, so both the transform and the recursive flag are ignored
		/// and every state still applies to the whole object. In Unity, adding a mixing transform
		/// limits the state to that transform, and also to its children when recursive is true.
		/// </summary>
		public void AddMixingTransform(Transform mix, bool recursive) { }
		internal WrapMode Wrap { get { return wrapMode != WrapMode.Default ? wrapMode : clip.wrapMode != WrapMode.Default ? clip.wrapMode : owner.wrapMode; } }
	}

	public class Animation : Behaviour, IEnumerable
	{
		internal List<AnimationState> states = new List<AnimationState>();
		public WrapMode wrapMode;
		public AnimationClip clip;

		public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }
		public void AddClip(AnimationClip clip, string newName) {
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { owner = this, clip = clip, name = newName });
			if (this.clip == null) this.clip = clip;
		}
		public bool isPlaying { get { return states.Any(s => s.enabled); } }
		public bool IsPlaying(string name) { var s = this[name]; return s != null && s.enabled; }

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode) {
			var st = this[animation];
			if (st == null) return false;
			foreach (var s in states) if (s != st && (mode == PlayMode.StopAll || s.layer == st.layer)) StopState(s);
			st.enabled = true; st.weight = st.targetWeight = 1f; st.fading = false;
			return true;
		}
		public void CrossFade(string animation) { CrossFade(animation, 0.3f, PlayMode.StopSameLayer); }
		public void CrossFade(string animation, float fadeLength) { CrossFade(animation, fadeLength, PlayMode.StopSameLayer); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) {
			var st = this[animation];
			if (st == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return; }
			foreach (var s in states) if (s != st && s.enabled && (mode == PlayMode.StopAll || s.layer == st.layer)) Fade(s, 0f, fadeLength);
			st.enabled = true;
			Fade(st, 1f, fadeLength);
		}
		public void Stop() { foreach (var s in states) StopState(s); }
		public void Stop(string name) { var s = this[name]; if (s != null) StopState(s); }

		static void Fade(AnimationState s, float target, float length) {
			s.targetWeight = target;
			s.fading = true;
			s.fadeRate = length > 0f ? 1f / length : float.MaxValue;
		}
		static void StopState(AnimationState s) { s.enabled = false; s.time = 0f; s.weight = 0f; s.fading = false; }

		internal override void OnCloned() { foreach (var s in states) s.owner = this; }

		internal static void AdvanceAll(float dt) {
			foreach (Animation a in Engine.FindAll(typeof(Animation))) {
				if (!a.enabled) continue;
				foreach (var s in a.states) {
					if (!s.enabled) continue;
					if (s.fading) {
						s.weight = Mathf.MoveTowards(s.weight, s.targetWeight, s.fadeRate * dt);
						if (s.weight == s.targetWeight) {
							s.fading = false;
							if (s.targetWeight == 0f) { StopState(s); continue; }
						}
					}
					s.time += dt * s.speed;
					// As in Unity, a looping or clamped state's time runs on past its length.
					if (s.length <= 0f) continue;
					switch (s.Wrap) {
						case WrapMode.Loop:
						case WrapMode.PingPong:
						case WrapMode.ClampForever:
							break;
						default:
							if (s.time >= s.length) StopState(s);
							break;
					}
				}
			}
		}
	}

	// ---- immediate-mode GUI ----
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIContent
	{
		public string text;
		public Texture image;
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
	}

	public class GUIStyle
	{
		public string name = string.Empty;
		public int fontSize;
		public TextAnchor alignment;
		public static GUIStyle none { get { return new GUIStyle(); } }
		public static implicit operator GUIStyle(string str) { return GUI.skin.GetStyle(str); }
		/// <summary>Size of the text at the style's font size (13 when unset), roughly half a size per character.</summary>
		public Vector2 CalcSize(GUIContent content) {
			float size = fontSize > 0 ? fontSize : 13;
			return new Vector2(Mathf.Ceil((content.text ?? string.Empty).Length * size * 0.5f), Mathf.Ceil(size * 1.3f));
		}
	}

	public class GUISkin : Object
	{
		public GUIStyle[] customStyles = new GUIStyle[0];
		public GUIStyle label = new GUIStyle { name = "label" };
		public GUIStyle box = new GUIStyle { name = "box" };
		public GUIStyle GetStyle(string styleName) {
			var s = customStyles.FirstOrDefault(c => c != null && string.Equals(c.name, styleName, StringComparison.OrdinalIgnoreCase));
			if (s != null) return s;
			if (string.Equals(styleName, "label", StringComparison.OrdinalIgnoreCase)) return label;
			if (string.Equals(styleName, "box", StringComparison.OrdinalIgnoreCase)) return box;
			return new GUIStyle { name = styleName };
		}
	}

	public static class GUI
	{
		/// <summary>One thing OnGUI drew: a text or a texture, where, in what colour and style.</summary>
		public sealed class Drawn
		{
			public string text;
			public Texture texture;
			public Rect rect;
			public Color color;
			public string style;
		}

		internal static List<Drawn> drawn = new List<Drawn>();
		static readonly GUISkin defaultSkin = new GUISkin();
		static GUISkin currentSkin;
		public static Color color = Color.white;
		public static GUISkin skin { get { return currentSkin ?? defaultSkin; } set { currentSkin = value; } }

		internal static void BeginFrame() {
			drawn = new List<Drawn>();
			var key = Input.FirstDown();
			Event.current = key != KeyCode.None && key < KeyCode.Mouse0 ? new Event { type = EventType.KeyDown, keyCode = key } : new Event { type = EventType.Repaint };
		}
		internal static void BeginScript() { color = Color.white; currentSkin = null; }

		static void Add(Rect r, string text, Texture tex, GUIStyle style) {
			drawn.Add(new Drawn { rect = r, text = text, texture = tex, color = color, style = style == null ? string.Empty : style.name });
		}
		public static void Label(Rect position, string text) { Add(position, text, null, skin.label); }
		public static void Label(Rect position, string text, GUIStyle style) { Add(position, text, null, style); }
		public static void Label(Rect position, GUIContent content) { Add(position, content.text, content.image, skin.label); }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { Add(position, content.text, content.image, style); }
		public static void Label(Rect position, Texture image) { Add(position, null, image, skin.label); }
		public static void Box(Rect position, string text) { Add(position, text, null, skin.box); }
		public static void Box(Rect position, Texture image) { Add(position, null, image, skin.box); }
		public static void Box(Rect position, Texture image, GUIStyle style) { Add(position, null, image, style); }
		public static void DrawTexture(Rect position, Texture image) { Add(position, null, image, null); }
	}

	// ---- rendering components (settings only) ----
	public class Shader : Object
	{
		/// <summary>
		/// In this stub every name yields a new Shader carrying that name, so even an unknown name
		/// is never null and two calls never return the same object. In Unity, Find returns null
		/// when no shader of that name exists.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Shader shader;
		public Material(Shader shader) { this.shader = shader; name = shader == null ? string.Empty : shader.name; }
		public Material(Material source) {
			name = source.name; shader = source.shader;
			floats = new Dictionary<string, float>(source.floats); colors = new Dictionary<string, Color>(source.colors);
		}
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public float GetFloat(string propertyName) { float v; return floats.TryGetValue(propertyName, out v) ? v : 0f; }
		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
		public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : Color.white; }
	}

	public class Renderer : Component
	{
		bool instanced;
		public bool enabled = true;
		public Material sharedMaterial;
		/// <summary>As in Unity, reading it gives this renderer its own copy of the shared material.</summary>
		public Material material {
			get {
				if (!instanced) { sharedMaterial = sharedMaterial == null ? new Material((Shader)null) : new Material(sharedMaterial); instanced = true; }
				return sharedMaterial;
			}
			set { sharedMaterial = value; instanced = true; }
		}
		internal override void OnCloned() { instanced = false; }
	}
	public class MeshRenderer : Renderer { }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}
	/// <summary>Plays for its duration of real time; nothing is decoded.</summary>
	public class MovieTexture : Texture
	{
		internal float duration, startedAt;
		bool playing;
		public AudioClip audioClip;
		public bool loop;
		public void Play() { startedAt = Time.realtimeSinceStartup; playing = true; }
		public void Stop() { playing = false; }
		/// <summary>
		/// In this stub, Pause only clears the playing flag, just as Stop does. A later Play resets
		/// startedAt to the current real time, so the movie's full duration starts over. In Unity,
		/// Play after Pause resumes the movie from where it was paused.
		/// </summary>
		public void Pause() { playing = false; }
		public bool isPlaying { get { return playing && (loop || Time.realtimeSinceStartup - startedAt < duration); } }
	}

	public class TextAsset : Object
	{
		internal string content = string.Empty;
		public string text { get { return content; } }
	}

	public class GUIText : Behaviour
	{
		public string text = string.Empty;
		public int fontSize;
		public Material material = new Material((Shader)null);
	}

	public class GUITexture : Behaviour
	{
		public Rect pixelInset;
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
		public int fontSize;
		public Color color = Color.white;
	}

	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0.02f);
		public int cullingMask = -1;
		public float[] layerCullDistances = new float[32];
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		/// <summary>The enabled camera tagged MainCamera.</summary>
		public static Camera main {
			get { return Engine.FindAll(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
		}
		public float aspect { get { return Screen.width * rect.width / (Screen.height * rect.height); } }

		public Vector3 WorldToViewportPoint(Vector3 position) {
			var v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfH = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * v.z, halfW = halfH * aspect;
			return new Vector3(0.5f + v.x / (2f * halfW), 0.5f + v.y / (2f * halfH), v.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position) {
			float halfH = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * position.z, halfW = halfH * aspect;
			var local = new Vector3((position.x - 0.5f) * 2f * halfW, (position.y - 0.5f) * 2f * halfH, position.z);
			return transform.position + transform.rotation * local;
		}
	}

	public class Light : Behaviour
	{
		public float intensity = 1f, spotAngle = 30f, range = 10f;
		public Color color = Color.white;
	}

	public static class RenderSettings
	{
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
	}

	/// <summary>Counts what it emits; nothing is simulated or drawn.</summary>
	public class ParticleSystem : Component
	{
		bool playing;
		public int particleCount;
		public bool isPlaying { get { return playing; } }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		public void Clear() { particleCount = 0; }
		public void Emit(int count) { particleCount += count; }
	}

	public class ParticleEmitter : Component
	{
		public bool enabled = true;
		public float minSize = 0.1f, maxSize = 0.1f, minEmission = 50f, maxEmission = 50f;
		public int particleCount;
		public void Emit() { particleCount += Mathf.RoundToInt(Random.Range(minEmission, maxEmission)); }
		public void Emit(int count) { particleCount += count; }
	}

	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0], norms = new Vector3[0];
		Vector2[] uvs = new Vector2[0];
		public Mesh() { }
		internal Mesh(Mesh source) { name = source.name; verts = source.vertices; norms = source.normals; uvs = source.uv; bounds = source.bounds; }
		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])norms.Clone(); } set { norms = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = (Vector2[])value.Clone(); } }
		public Bounds bounds;
		public void RecalculateBounds() {
			bounds = verts.Length == 0 ? new Bounds() : new Bounds(verts[0], Vector3.zero);
			foreach (var v in verts) bounds.Encapsulate(v);
		}
	}

	public class MeshFilter : Component
	{
		bool instanced;
		public Mesh sharedMesh;
		/// <summary>As in Unity, reading it gives this filter its own copy of the shared mesh.</summary>
		public Mesh mesh {
			get {
				if (!instanced) { sharedMesh = sharedMesh == null ? new Mesh() : new Mesh(sharedMesh); instanced = true; }
				return sharedMesh;
			}
			set { sharedMesh = value; instanced = true; }
		}
		internal override void OnCloned() { instanced = false; }
	}

	/// <summary>A flat terrain: SampleHeight gives its set height above the terrain's own y.</summary>
	public class Terrain : Component
	{
		/// <summary>Host side: the flat terrain's height above its own y.</summary>
		public float height;
		public static Terrain activeTerrain { get { return (Terrain)Object.FindObjectOfType(typeof(Terrain)); } }
		/// <summary>
		/// The worldPosition argument is ignored, so every point gives the same height field. In
		/// Unity, SampleHeight reads the terrain's heightmap at that position's x and z.
		/// </summary>
		public float SampleHeight(Vector3 worldPosition) { return height; }
	}
}
