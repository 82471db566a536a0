// Stand-in for the Unity engine (UnityEngine): camera, physics raycasts against box colliders, and the renderer,
// audio, animation and particle components. Nothing is drawn or heard; the state is kept so the game's code runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public int cullingMask = -1;
		public Color backgroundColor = Color.black;
		float aspectField = -1;

		public float aspect { get { return aspectField > 0 ? aspectField : Screen.width / (float)Screen.height; } set { aspectField = value; } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		/// <summary>The enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get { return FindObjectsOfType<Camera>().Where(c => c.enabled && c.gameObject.tag == "MainCamera").OrderBy(c => c.depth).FirstOrDefault(); }
		}
		public static Camera[] allCameras { get { return FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray(); } }

		// the view direction through a screen point, as offsets along the camera's right and up per unit forward
		Vector2 Slope(Vector3 p)
		{
			float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2((p.x / Screen.width * 2f - 1f) * tan * aspect, (p.y / Screen.height * 2f - 1f) * tan);
		}
		Vector2 OrthoOffset(Vector3 p)
		{
			return new Vector2((p.x / Screen.width * 2f - 1f) * orthographicSize * aspect, (p.y / Screen.height * 2f - 1f) * orthographicSize);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			Transform t = transform;
			if (orthographic)
			{
				Vector2 o = OrthoOffset(p);
				return new Ray(t.position + t.right * o.x + t.up * o.y + t.forward * nearClipPlane, t.forward);
			}
			Vector2 s = Slope(p);
			Vector3 d = t.forward + t.right * s.x + t.up * s.y;
			return new Ray(t.position + d * nearClipPlane, d);
		}

		/// <summary>p.z is the distance in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Transform t = transform;
			if (orthographic)
			{
				Vector2 o = OrthoOffset(p);
				return t.position + t.right * o.x + t.up * o.y + t.forward * p.z;
			}
			Vector2 s = Slope(p);
			return t.position + (t.forward + t.right * s.x + t.up * s.y) * p.z;
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			if (orthographic)
				return new Vector3((l.x / (orthographicSize * aspect) + 1f) / 2f * Screen.width, (l.y / orthographicSize + 1f) / 2f * Screen.height, l.z);
			float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float z = Mathf.Abs(l.z) < 1e-6f ? 1e-6f : l.z;
			return new Vector3((l.x / z / (tan * aspect) + 1f) / 2f * Screen.width, (l.y / z / tan + 1f) / 2f * Screen.height, l.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			Vector3 s = WorldToScreenPoint(w);
			return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v) { return ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, v.z)); }
	}

	public struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 extents { get { return size * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		internal virtual bool Intersect(Ray ray, out float distance) { distance = 0; return false; }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }

		// the ray in the box's local space against the axis-aligned box there (slab test), distance in world units
		internal override bool Intersect(Ray ray, out float distance)
		{
			distance = 0;
			Vector3 o = transform.InverseTransformPoint(ray.origin);
			Vector3 far = transform.InverseTransformPoint(ray.origin + ray.direction);
			Vector3 d = far - o;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float lo = center[i] - size[i] / 2, hi = center[i] + size[i] / 2;
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < lo || o[i] > hi) return false;
					continue;
				}
				float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			// as Unity's, a ray that starts inside the box does not hit it
			if (tmin < 0 || tmax < tmin) return false;
			distance = tmin;
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = new List<RaycastHit>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				float d;
				if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Intersect(ray, out d) && d <= distance)
					hits.Add(new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			RaycastHit[] hits = RaycastAll(ray, distance, layerMask);
			hit = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) { return Raycast(ray, out hit, distance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit h; return Raycast(ray, out h, distance, layerMask);
		}
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture : Object
	{
		public int width = 1, height = 1;
	}

	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Shader shader;
		public Material() { }
		public Material(Material source) { color = source.color; mainTexture = source.mainTexture; shader = source.shader; name = source.name; }
		public Material(Shader shader) { this.shader = shader; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material shared = new Material();
		Material instance;
		public Material sharedMaterial { get { return shared; } set { shared = value; instance = null; } }
		/// <summary>As Unity's: the first read makes a copy owned by this renderer.</summary>
		public Material material
		{
			get { if (instance == null) instance = shared == null ? new Material() : new Material(shared); return instance; }
			set { shared = value; instance = value; }
		}
		public Material[] materials { get { return new[] { material }; } set { material = value.Length > 0 ? value[0] : null; } }
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class GUIElement : Behaviour { }

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
	}

	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public class GUIStyle { }
	public class GUIContent
	{
		public string text;
		public GUIContent(string text) { this.text = text; }
	}

	/// <summary>Immediate-mode GUI: nothing is drawn, and no button is ever pressed.</summary>
	public static class GUI
	{
		public static Color color = Color.white;
		public static int depth;
		public static void Box(Rect position, string text) { }
		public static void Box(Rect position, string text, GUIStyle style) { }
		public static void Box(Rect position, Texture image) { }
		public static void Label(Rect position, string text) { }
		public static bool Button(Rect position, string text) { return false; }
		public static bool Button(Rect position, Texture image) { return false; }
		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
	}

	public sealed class AudioClip : Object
	{
		public float length { get; private set; }
		public int samples { get; private set; }
		public int frequency { get; private set; }
		public int channels { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = lengthSamples / (float)frequency };
		}
	}

	/// <summary>No sound is made; playing lasts the clip's length (or until stopped, when looping).</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		bool playing;
		float startedAt;
		public bool isPlaying
		{
			get { return playing && clip != null && (loop || Time.time - startedAt < clip.length) || Time.time < oneShotUntil; }
		}
		public float time { get { return playing && clip != null ? (Time.time - startedAt) % Math.Max(clip.length, 1e-6f) : 0f; } set { startedAt = Time.time - value; } }
		public void Play() { playing = true; startedAt = Time.time; }
		public void Play(ulong delay) { Play(); }
		public void PlayDelayed(float delay) { playing = true; startedAt = Time.time + delay; }
		public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
		public void PlayOneShot(AudioClip c, float volumeScale) { oneShotUntil = Time.time + (c != null ? c.length : 0f); }
		float oneShotUntil = -1f;
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public sealed class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode;
		public AnimationClip() { }
		public AnimationClip(string name, float length) { this.name = name; this.length = length; }
	}

	public sealed class AnimationState
	{
		internal Animation owner;
		internal float startedAt;
		internal bool playing;
		public AnimationClip clip { get; internal set; }
		public string name { get; internal set; }
		public float length { get { return clip.length; } }
		public float speed = 1f;
		public float weight = 1f;
		public int layer;
		public WrapMode wrapMode;
		public bool enabled { get { return playing; } set { playing = value; } }
		public float time
		{
			get { return playing ? (Time.time - startedAt) * speed : 0f; }
			set { startedAt = Time.time - value / (speed == 0 ? 1 : speed); }
		}
		public float normalizedTime { get { return length > 0 ? time / length : 1f; } set { time = value * length; } }
		internal bool IsPlaying
		{
			get
			{
				WrapMode w = wrapMode != WrapMode.Default ? wrapMode : owner.wrapMode;
				return playing && (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever || speed == 0 || time < length);
			}
		}
	}

	/// <summary>Legacy animation: clips play by name for their length; nothing moves.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		public AnimationClip[] clips = new AnimationClip[0];
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		Dictionary<string, AnimationState> States
		{
			get
			{
				foreach (AnimationClip c in clips.Concat(clip != null ? new[] { clip } : new AnimationClip[0]))
					if (c != null && !states.ContainsKey(c.name)) states[c.name] = new AnimationState { owner = this, clip = c, name = c.name };
				return states;
			}
		}

		public AnimationState this[string name] { get { AnimationState s; return States.TryGetValue(name, out s) ? s : null; } }
		public void AddClip(AnimationClip c, string newName)
		{
			clips = clips.Concat(new[] { c }).ToArray();
			States[newName] = new AnimationState { owner = this, clip = c, name = newName };
		}
		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s == null ? null : s.clip; }
		public int GetClipCount() { return States.Count; }
		public bool isPlaying { get { return States.Values.Any(s => s.IsPlaying); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.IsPlaying; }
		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = this[animation];
			if (s == null)
			{
				Debug.Log("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState o in States.Values) o.playing = false;
			s.playing = true;
			s.startedAt = Time.time;
			return true;
		}
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation); }
		public AnimationState PlayQueued(string animation) { Play(animation); return this[animation]; }
		public void Stop() { foreach (AnimationState s in States.Values) s.playing = false; }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) s.playing = false; }
		public void Rewind() { foreach (AnimationState s in States.Values) s.startedAt = Time.time; }
		public void Sample() { }
		public IEnumerator GetEnumerator() { return States.Values.ToList().GetEnumerator(); }
	}

	/// <summary>No particles are drawn; the system keeps its playing state and counts what it emits.</summary>
	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		public float duration = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public float startSize = 1f;
		public float startSpeed = 1f;
		public float startLifetime = 1f;
		public float emissionRate = 10f;
		bool playing;
		float startedAt;
		public int emitted;
		public bool isPlaying { get { return playing && (loop || Time.time - startedAt < duration); } }
		public bool isStopped { get { return !isPlaying; } }
		public int particleCount { get { return isPlaying ? Math.Max(emitted, 1) : 0; } }
		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			playing = true; startedAt = Time.time;
			if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.Play(false);
		}
		public void Stop() { playing = false; }
		public void Clear() { emitted = 0; }
		public void Emit(int count) { emitted += count; if (!playing) { playing = true; startedAt = Time.time; } }
	}
}
