// Stand-in for Unity's engine (UnityEngine), not Unity itself: only the members the scripts call, the
// frame loop that Unity runs (Engine), and what a host needs to build scenes and run frames. It draws
// nothing, and its physics only moves rigidbodies by their velocity, finds grounds below a ray and
// passes on the contacts that the host reports.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		public static T FindObjectOfType<T>() where T : Object
		{
			return Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
		}

		/// <summary>
		/// Copies a GameObject with its children and components; a field that points inside the original
		/// points inside the copy. The copy joins the scene and wakes before this returns.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<object, object>();
			GameObject copy = Engine.Copy((GameObject)original, map);
			foreach (Component c in map.Values.OfType<Component>())
				for (Type t = c.GetType(); t != null; t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.GetValue(c) is Object o && map.TryGetValue(o, out object inCopy))
							f.SetValue(c, inCopy);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Engine.Wake(copy.Tree());
			return copy;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		public string tag = "Untagged";
		public int layer;
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		/// <summary>
		/// Only the flag changes here; Unity sends Awake and OnEnable at once when an object is
		/// activated and OnDisable when it is deactivated, while this stub sends the first two at
		/// the next Engine.Frame and never sends OnDisable.
		/// </summary>
		public void SetActive(bool value) { active = value; }

		public T AddComponent<T>() where T : Component, new()
		{
			// Unity runs a new behaviour's Awake inside AddComponent on an active object; here it
			// waits for the next Engine.Frame or Instantiate.
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
		/// <summary>
		/// Inactive children are included here, unlike Unity's parameterless
		/// GetComponentsInChildren, which skips them.
		/// </summary>
		public T[] GetComponentsInChildren<T>() { return Tree().SelectMany(g => g.components).OfType<T>().ToArray(); }
		internal IEnumerable<GameObject> Tree() { return new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree())); }

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		internal Component Clone() { return (Component)MemberwiseClone(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awake, started;

		public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Call { owner = this, method = methodName, at = Engine.time + time }); }

		public void StartCoroutine(IEnumerator routine)
		{
			var r = new Engine.Routine { it = routine };
			Engine.routines.Add(r);
			Engine.Step(r);
		}
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		Transform parentTransform;
		/// <summary>
		/// A world position that children don't follow: unlike Unity, moving a parent here leaves
		/// its children where they were.
		/// </summary>
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }
		public Transform FindChild(string name) { return children.FirstOrDefault(c => c.gameObject.name == name); }
		public Transform GetChild(int index) { return children[index]; }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return a + -b; }
		public static Vector3 operator -(Vector3 a) { return a * -1; }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }

		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp(t, 0, 1); }
		public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
	}

	public struct Vector4
	{
		public float x, y, z, w;
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }
		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		/// <summary>Rotates v: v + 2w(u × v) + 2u × (u × v), u being the vector part.</summary>
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Vector3.Cross(u, v) * 2;
			return v + t * q.w + Vector3.Cross(u, t);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color blue { get { return new Color(0, 0, 1, 1); } }
	}

	public static class ColorUtility
	{
		/// <summary>Reads "#RRGGBBAA"; anything else fails and leaves the default colour.</summary>
		public static bool TryParseHtmlString(string htmlString, out Color color)
		{
			color = new Color();
			uint v;
			if (htmlString.Length != 9 || htmlString[0] != '#' || !uint.TryParse(htmlString.Substring(1), NumberStyles.AllowHexSpecifier, null, out v))
				return false;
			color = new Color((v >> 24) / 255f, (v >> 16 & 255) / 255f, (v >> 8 & 255) / 255f, (v & 255) / 255f);
			return true;
		}
	}

	public static class Mathf
	{
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp(t, 0, 1); }
		public static float Clamp(float value, float min, float max) { return Math.Min(Math.Max(value, min), max); }
		public static float Abs(float f) { return Math.Abs(f); }
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) { return random.Next(min, max); }
	}

	public static class Time
	{
		/// <summary>The frame's length times timeScale.</summary>
		public static float deltaTime;
		public static float timeScale = 1;
	}

	public static class Input
	{
		/// <summary>The phone's tilt; the host sets it.</summary>
		public static Vector3 acceleration;
	}

	/// <summary>The log goes nowhere: the host prints what the scripts show.</summary>
	public static class Debug
	{
		public static void Log(object message) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	/// <summary>Kept in memory for the run.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		public static int GetInt(string key) { int v; return ints.TryGetValue(key, out v) ? v : 0; }
		public static void SetInt(string key, int value) { ints[key] = value; }
		public static bool HasKey(string key) { return ints.ContainsKey(key); }
		public static void DeleteAll() { ints.Clear(); }
	}

	public static class QualitySettings
	{
		static int level;
		public static void SetQualityLevel(int index) { level = index; }
		public static int GetQualityLevel() { return level; }
	}

	public class Camera : Behaviour
	{
		public bool hdr;
		public static Camera main { get { return GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>(); } }
	}

	public class Light : Behaviour
	{
		public Color color;
	}

	public static class RenderSettings
	{
		public static Color fogColor;
		public static float fogDensity;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool isPlaying;
		public void Play() { isPlaying = true; }
	}

	public class AudioClip : Object { }

	public class Sprite : Object { }

	public class ParticleSystem : Component
	{
		public bool isPlaying;
		public Color startColor;
		/// <summary>
		/// Only this system plays; Unity's Play() also plays child systems by default.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float angularDrag;
	}

	public static class LayerMask
	{
		// Unity's built-in layers, then the project's "Ground" at 8.
		static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Ground" };
		public static int NameToLayer(string layerName) { return Array.IndexOf(layers, layerName); }
		public static int GetMask(params string[] layerNames) { return layerNames.Aggregate(0, (mask, n) => mask | 1 << NameToLayer(n)); }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit { }

	public static class Physics
	{
		/// <summary>Every active object on a masked layer is a ground: a level plane at its height.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Func<GameObject, bool> inReach = g =>
			{
				float d = (g.transform.position.y - ray.origin.y) / ray.direction.y;
				return d >= 0 && d <= maxDistance;
			};
			return Engine.objects.Any(g => g.activeInHierarchy && (layerMask & 1 << g.layer) != 0 && inReach(g));
		}
	}

	public class Collision
	{
		public GameObject gameObject;
	}

	public class HideInInspector : Attribute { }

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation
	{
		internal int buildIndex;
		public bool isDone;
		public float progress;
	}

	/// <summary>
	/// The host's side of the stand-in: the scene's objects and the frame loop that Unity runs.
	/// </summary>
	public static class Engine
	{
		public static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Routine> routines = new List<Routine>();
		internal static readonly List<Call> invokes = new List<Call>();
		internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		internal static float time;
		static int frame;

		internal class Routine { public IEnumerator it; public float at; public int frame; }
		internal class Call { public MonoBehaviour owner; public string method; public float at; }

		/// <summary>Takes an object and its children out of the scene: a prefab, woken only as a copy.</summary>
		public static GameObject Prefab(GameObject go)
		{
			foreach (GameObject g in go.Tree())
				objects.Remove(g);
			return go;
		}

		/// <summary>Ends the scene: its behaviours get OnDestroy; its objects, coroutines and invokes go.</summary>
		public static void Clear()
		{
			foreach (MonoBehaviour b in objects.SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.awake).ToArray())
				Send(b, "OnDestroy");
			objects.Clear();
			routines.Clear();
			invokes.Clear();
			loads.Clear();
		}

		/// <summary>A new run: no scene, no saved prefs, no loads, normal time, the phone held flat.</summary>
		public static void Reset()
		{
			Clear();
			PlayerPrefs.DeleteAll();
			SceneManagement.SceneManager.loaded.Clear();
			Time.timeScale = 1;
			Input.acceleration = Vector3.zero;
		}

		/// <summary>The host reports a contact: the behaviours of both objects get OnCollisionEnter.</summary>
		public static void Collide(GameObject a, GameObject b)
		{
			Contact(a, b);
			Contact(b, a);
		}

		static void Contact(GameObject self, GameObject other)
		{
			foreach (MonoBehaviour m in self.components.OfType<MonoBehaviour>().ToArray())
				Send(m, "OnCollisionEnter", new Collision { gameObject = other });
		}

		/// <summary>
		/// Runs one frame of the given length: new objects wake, rigidbodies move, new behaviours start,
		/// all update, then loads advance and due invokes and coroutines run.
		/// </summary>
		public static void Frame(float seconds)
		{
			frame++;
			Time.deltaTime = seconds * Time.timeScale;
			time += Time.deltaTime;
			Wake(objects);
			foreach (Rigidbody rb in objects.SelectMany(g => g.components).OfType<Rigidbody>())
				rb.transform.position += rb.velocity * Time.deltaTime;
			foreach (MonoBehaviour b in Running().Where(b => !b.started))
			{
				b.started = true;
				Send(b, "Start");
			}
			foreach (MonoBehaviour b in Running().Where(b => b.started))
				Send(b, "Update");
			foreach (AsyncOperation op in loads.ToArray())
			{
				// A load here finishes on the fourth frame after the request, whatever the scene,
				// and replaces no objects; in Unity, progress follows the real loading.
				op.progress = Math.Min(1, op.progress + 0.25f);
				op.isDone = op.progress >= 1;
				if (op.isDone)
				{
					loads.Remove(op);
					SceneManagement.SceneManager.loaded.Add(op.buildIndex);
				}
			}
			foreach (Call c in invokes.Where(c => c.at <= time).ToArray())
			{
				invokes.Remove(c);
				Send(c.owner, c.method);
			}
			// Coroutines go on stepping after their owner is deactivated; Unity stops them then.
			foreach (Routine r in routines.Where(r => r.frame < frame && r.at <= time).ToArray())
				if (routines.Contains(r))
					Step(r);
		}

		static MonoBehaviour[] Running()
		{
			return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.awake && b.enabled).ToArray();
		}

		/// <summary>Awake, then OnEnable, once for each behaviour of an active object.</summary>
		internal static void Wake(IEnumerable<GameObject> gos)
		{
			foreach (MonoBehaviour b in gos.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => !b.awake).ToArray())
			{
				b.awake = true;
				Send(b, "Awake");
				if (b.enabled)
					Send(b, "OnEnable");
			}
		}

		/// <summary>Runs a coroutine to its next yield: null waits a frame, WaitForSeconds scaled time.</summary>
		internal static void Step(Routine r)
		{
			r.frame = frame;
			if (!r.it.MoveNext())
				routines.Remove(r);
			else
				r.at = time + ((r.it.Current as WaitForSeconds)?.seconds ?? 0);
		}

		internal static GameObject Copy(GameObject original, Dictionary<object, object> map)
		{
			// The copy keeps the original's name; Unity appends (Clone).
			var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, active = original.active };
			copy.components.Clear();
			map[original] = copy;
			foreach (Component c in original.components)
				copy.components.Add((Component)(map[c] = c.Clone()));
			copy.transform = (Transform)map[original.transform];
			copy.transform.children = original.transform.children.Select(c => Copy(c.gameObject, map).transform).ToList();
			return copy;
		}

		static void Send(MonoBehaviour b, string message, params object[] args)
		{
			MethodInfo m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			// An exception leaves the whole frame here; Unity logs an exception from a message and
			// goes on with the other behaviours.
			m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
	}
}
