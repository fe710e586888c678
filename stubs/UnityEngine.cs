// Stand-in for the Unity engine, which cannot run here: only the members that the game's scripts
// call, plus Engine, the host's side (scenes by build index, the frame loop, Quit's flag).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;
		public static implicit operator bool(Object o) => o != null && !o.destroyed;
		public override string ToString() => name;

		/// <summary>
		/// Destroy takes effect at once here, so the object fails its bool test and leaves
		/// GameObject.all before the call returns; Unity delays the destruction until the current
		/// frame's update loop has ended.
		/// </summary>
		public static void Destroy(Object o)
		{
			o.destroyed = true;
			if (o is GameObject g)
			{
				GameObject.all.Remove(g);
				g.components.ForEach(c => c.destroyed = true);
				g.transform.children.ToList().ForEach(t => Destroy(t.gameObject));
			}
		}
	}

	public class GameObject : Object
	{
		public static List<GameObject> all = new List<GameObject>();
		public string tag = "Untagged";
		public int layer;
		public Transform transform;
		internal List<Component> components = new List<Component>();
		bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			all.Add(this);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value) => active = value;

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this, name = name };
			components.Add(c);
			return c;
		}

		public T[] GetComponents<T>() where T : Component => components.OfType<T>().Where(c => c).ToArray();
		public T GetComponent<T>() where T : Component => GetComponents<T>().FirstOrDefault();
		public T GetComponentInChildren<T>() where T : Component =>
			GetComponent<T>() ?? transform.children.Select(t => t.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c);
		public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		public static GameObject FindGameObjectWithTag(string tag) => all.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();

		/// <summary>
		/// A method that no script on the object has is silently skipped here, whereas Unity's
		/// SendMessage, by default, logs an error when nothing receives it.
		/// </summary>
		public void SendMessage(string methodName)
		{
			foreach (var b in gameObject.components.OfType<MonoBehaviour>().ToList())
				b.Call(methodName);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		internal object Call(string methodName)
		{
			object result = null;
			var m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null && this)
				Engine.Run(() => result = m.Invoke(this, null));
			return result;
		}

		public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
		public void StartCoroutine(string methodName) => Engine.Step(this, (IEnumerator)Call(methodName));
		public static void print(object message) => Console.WriteLine(message);
	}

	public class WaitForSeconds
	{
		public float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Transform : Component
	{
		/// <summary>
		/// forward is a plain field here that rotation never changes; in Unity it is derived from
		/// the rotation.
		/// </summary>
		public Vector3 position, forward = new Vector3(0, 0, 1);
		public Quaternion rotation;
		internal List<Transform> children = new List<Transform>();
		Transform parentTransform;

		// Children stay in the order they were parented, so GetChild(0) is the first.
		public Transform parent
		{
			get => parentTransform;
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public Transform GetChild(int index) => children[index];
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public Vector3 normalized => this * (1 / (float)Math.Sqrt(Dot(this, this)));
		public static Vector3 Reflect(Vector3 direction, Vector3 normal) => direction - normal * (2 * Dot(direction, normal));
	}

	// Nothing here turns: a rotation is only copied from one transform to another.
	public struct Quaternion { }

	public struct Color
	{
		public float r, g, b;
		public static Color red => new Color { r = 1 };
		public static Color green => new Color { g = 1 };
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int value) => new LayerMask { value = value };
	}

	public class Collider : Component
	{
		public float radius = 0.5f;
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public Collider collider;
	}

	public static class Physics
	{
		// Each collider is a sphere of its radius around its transform; the nearest one hit wins.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -5)
		{
			hitInfo = new RaycastHit();
			var d = direction.normalized;
			foreach (var c in GameObject.all.Where(g => g.activeInHierarchy && (layerMask & 1 << g.layer) != 0).Select(g => g.GetComponent<Collider>()).Where(c => c))
			{
				var o = origin - c.transform.position;
				float b = Vector3.Dot(o, d), disc = b * b - Vector3.Dot(o, o) + c.radius * c.radius;
				if (disc < 0)
					continue;
				float t = -b - (float)Math.Sqrt(disc);
				if (t < 0 || t > maxDistance)
					continue;
				maxDistance = t;
				hitInfo.point = origin + d * t;
				hitInfo.normal = (hitInfo.point - c.transform.position).normalized;
				hitInfo.collider = c;
			}
			return hitInfo.collider != null;
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		/// <summary>
		/// These draw nothing here; Unity draws such lines in the editor's Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public static class Mathf
	{
		public static float Floor(float f) => (float)Math.Floor(f);
		public static int Min(int a, int b) => Math.Min(a, b);
	}

	public static class Time
	{
		public static float time, deltaTime, timeSinceLevelLoad, timeScale = 1;
	}

	public enum KeyCode { Escape, Mouse0 }

	public static class Input
	{
		static HashSet<KeyCode> down = new HashSet<KeyCode>();
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		// The host's finger: the key is down for the next frame.
		public static void Press(KeyCode key) => down.Add(key);
		internal static void Release() => down.Clear();
	}

	public class HideInInspector : Attribute { }

	public static class PlayerPrefs
	{
		public static Dictionary<string, object> saved = new Dictionary<string, object>();
		public static bool HasKey(string key) => saved.ContainsKey(key);
		public static int GetInt(string key, int defaultValue = 0) => saved.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static void SetInt(string key, int value) => saved[key] = value;
		public static string GetString(string key) => saved.TryGetValue(key, out var v) && v is string s ? s : "";
		public static void SetString(string key, string value) => saved[key] = value;
		public static void DeleteKey(string key) => saved.Remove(key);
	}

	public enum RuntimePlatform { LinuxPlayer, Android }

	public class AsyncOperation
	{
		public float progress;
		internal int index, frames;
	}

	public static class Application
	{
		/// <summary>
		/// platform is writable here, while in Unity it is read-only and reports the device the
		/// game runs on.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static int loadedLevel;

		public static AsyncOperation LoadLevelAsync(int index)
		{
			if (!Engine.scenes.ContainsKey(index))
			{
				Console.WriteLine("Error: no scene at index " + index);
				return null;
			}
			return Engine.loading = new AsyncOperation { index = index };
		}

		public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);

		public static void Quit()
		{
			Console.WriteLine("Quit");
			Engine.quit = true;
		}
	}

	public class ParticleEmitter : Component
	{
		// Particles are drawn, and nothing is drawn here.
		public void Emit() { }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying;

		public void Play()
		{
			isPlaying = true;
			Console.WriteLine("[audio] play " + (clip ?? (Object)this));
		}

		public void Pause()
		{
			isPlaying = false;
			Console.WriteLine("[audio] pause " + (clip ?? (Object)this));
		}

		/// <summary>
		/// Only a line is printed here; Unity creates a temporary object with an AudioSource at the
		/// position and destroys it when the clip ends.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) => Console.WriteLine("[audio] play " + clip + " at point");
	}

	public class Animator : Behaviour
	{
		public string state;
		/// <summary>
		/// Only the state name is kept here; Unity's Animator plays the state's animation.
		/// </summary>
		public void Play(string stateName) => state = stateName;
	}

	public class Camera : Behaviour
	{
		public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
	}

	public class Sprite : Object { }

	/// <summary>
	/// The host's side: the scenes by build index, the frame loop in Unity's order, and Quit's flag.
	/// </summary>
	public static class Engine
	{
		public static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		public static bool quit;
		internal static AsyncOperation loading;
		internal static List<(MonoBehaviour b, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
		static List<(MonoBehaviour b, IEnumerator e, float due, int frame)> coroutines = new List<(MonoBehaviour, IEnumerator, float, int)>();
		static int frameCount;

		public static void Load(int index)
		{
			GameObject.all.ToList().ForEach(Object.Destroy);
			loading = null;
			Application.loadedLevel = index;
			Time.timeSinceLevelLoad = 0;
			scenes[index]();
		}

		public static void Frame(float seconds)
		{
			frameCount++;
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			var op = loading;
			if (op != null && ++op.frames == 1)
				op.progress = 0.9f;
			// Awake runs on the next Frame here, not when the object is created as in Unity, so a
			// scene built by Load wakes only during the following frame.
			foreach (var b in Live().Where(b => !b.awoken))
			{
				b.awoken = true;
				b.Call("Awake");
			}
			foreach (var b in Live().Where(b => b.awoken && b.enabled && !b.started))
			{
				b.started = true;
				b.Call("Start");
			}
			foreach (var b in Live().Where(b => b.enabled && b.started))
				b.Call("Update");
			foreach (var i in invokes.Where(i => Time.time >= i.due).ToList())
			{
				invokes.Remove(i);
				i.b.Call(i.method);
			}
			foreach (var c in coroutines.Where(c => c.frame < frameCount && Time.time >= c.due).ToList())
			{
				coroutines.Remove(c);
				Step(c.b, c.e);
			}
			Input.Release();
			if (op != null && op == loading && op.frames == 2)
			{
				Load(op.index);
				op.progress = 1;
			}
		}

		static IEnumerable<MonoBehaviour> Live() =>
			GameObject.all.ToList().Where(g => g.activeInHierarchy).SelectMany(g => g.components.ToList()).OfType<MonoBehaviour>().Where(b => b);

		internal static void Step(MonoBehaviour b, IEnumerator e)
		{
			if (b)
				Run(() =>
				{
					if (e.MoveNext())
						coroutines.Add((b, e, e.Current is WaitForSeconds w ? Time.time + w.seconds : 0, frameCount));
				});
		}

		// A script's exception is printed and the frame goes on, as in Unity.
		internal static void Run(Action action)
		{
			try { action(); }
			catch (Exception e) { Console.WriteLine(e is TargetInvocationException t ? t.InnerException : e); }
		}
	}
}

namespace UnityEngine.UI
{
	public class Slider : Component { public float value; }
	public class Image : Component { public Sprite sprite; }
	public class Text : Component { public string text; }
}

namespace UnityEngine.SocialPlatforms { }
