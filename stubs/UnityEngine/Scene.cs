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
		public int cullingMask = -1;

		public float aspect { get { return Screen.width / (float)Screen.height; } }

		/// <summary>The enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
		}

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
	}

	public class Collider : Component
	{
		public bool enabled = true;
		internal virtual bool Intersect(Ray ray, out float distance) { distance = 0; return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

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
			// Hits come back sorted nearest first in this stub, whereas Unity's RaycastAll gives
			// its results in no guaranteed order.
			return hits.OrderBy(h => h.distance).ToArray();
		}
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			RaycastHit[] hits = RaycastAll(ray, distance, layerMask);
			hit = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader here, unlike Unity, which returns null for a shader it
		/// cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture : Object { }

	public class Material : Object
	{
		public Color color = Color.white;
		public Material() { }
		public Material(Material source) { color = source.color; name = source.name; }
		/// <summary>
		/// The shader argument is ignored, so this leaves the same default material as the
		/// parameterless constructor, whereas Unity builds the material on that shader.
		/// </summary>
		public Material(Shader shader) { }
	}

	public class Renderer : Component
	{
		Material shared = new Material();
		Material instance;
		public Material sharedMaterial { get { return shared; } set { shared = value; instance = null; } }
		/// <summary>As Unity's: the first read makes a copy owned by this renderer.</summary>
		public Material material
		{
			get { if (instance == null) instance = shared == null ? new Material() : new Material(shared); return instance; }
			set { shared = value; instance = value; }
		}
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class GUITexture : Behaviour
	{
		public Texture texture;
	}

	public enum ScaleMode { StretchToFill }

	/// <summary>Immediate-mode GUI: nothing is drawn, and no button is ever pressed.</summary>
	public static class GUI
	{
		public static void Box(Rect position, string text) { }
		public static bool Button(Rect position, string text) { return false; }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
	}

	public sealed class AudioClip : Object
	{
		public float length { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = lengthSamples / (float)frequency };
		}
	}

	/// <summary>No sound is made; playing lasts the clip's length (or until stopped, when looping).</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		bool playing;
		float startedAt;
		public bool isPlaying
		{
			get { return playing && clip != null && (loop || Time.time - startedAt < clip.length); }
		}
		public void Play() { playing = true; startedAt = Time.time; }
		public void PlayDelayed(float delay) { playing = true; startedAt = Time.time + delay; }
		public void Stop() { playing = false; }
	}

	public sealed class AnimationClip : Object
	{
		public float length = 1f;
	}

	public sealed class AnimationState
	{
		internal float startedAt;
		internal bool playing;
		public AnimationClip clip { get; internal set; }
		public string name { get; internal set; }
		public float length { get { return clip.length; } }
		public float speed = 1f;
		public float time { get { return playing ? (Time.time - startedAt) * speed : 0f; } }
		internal bool IsPlaying { get { return playing && (speed == 0 || time < length); } }
	}

	/// <summary>Legacy animation: clips play by name for their length; nothing moves.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public AnimationClip[] clips = new AnimationClip[0];
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		Dictionary<string, AnimationState> States
		{
			get
			{
				foreach (AnimationClip c in clips.Concat(clip != null ? new[] { clip } : new AnimationClip[0]))
					if (c != null && !states.ContainsKey(c.name)) states[c.name] = new AnimationState { clip = c, name = c.name };
				return states;
			}
		}

		public AnimationState this[string name] { get { AnimationState s; return States.TryGetValue(name, out s) ? s : null; } }
		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s == null ? null : s.clip; }
		public int GetClipCount() { return States.Count; }
		public bool isPlaying { get { return States.Values.Any(s => s.IsPlaying); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.IsPlaying; }
		public bool Play(string animation)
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
		/// <summary>
		/// No blending happens in this stub: the named state starts at once and every other state
		/// stops, whereas Unity fades between them over a short time.
		/// </summary>
		public void CrossFade(string animation) { Play(animation); }
		public IEnumerator GetEnumerator() { return States.Values.ToList().GetEnumerator(); }
	}

	/// <summary>No particles are drawn (and nothing asks whether they are).</summary>
	public class ParticleSystem : Component
	{
		public void Play() { }
	}
}
