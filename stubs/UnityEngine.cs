// Stand-in for the Unity engine: only the members that the scripts in src/ call, and what the
// console host in host/ needs to build scenes and run frames. No rendering, physics or audio.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine {
	public class GameObject {
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		public string name, tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			all.Add(this);
		}
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		/// <summary>
		/// Only the flag changes here; Unity's SetActive also sends OnEnable and OnDisable.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }
		/// <summary>
		/// Unlike Unity, adding a component runs no Awake; the host calls Awake itself when a scene
		/// loads.
		/// </summary>
		public T AddComponent<T>() where T : Component, new() {
			var c = new T { gameObject = this };
			components.Add(c);
			return c;
		}
		public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);
		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
		/// <summary>
		/// Any tag string is accepted, and an unknown one gives null here, unlike Unity, which
		/// throws for a tag that is not defined.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => all.Find(g => g.tag == tag && g.activeInHierarchy);
	}

	public class Component {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public bool CompareTag(string tag) => gameObject.tag == tag;
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
		List<Coroutine> coroutines = new List<Coroutine>();

		public static void print(object message) { Console.WriteLine(message); }
		public Coroutine StartCoroutine(string methodName) =>
			StartCoroutine((IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null));
		public Coroutine StartCoroutine(IEnumerator routine) {
			var c = new Coroutine { routine = routine };
			if (c.Next())
				coroutines.Add(c);
			return c;
		}
		// Runs the Awake, Start or Update that the script declares, as the engine does by name.
		internal void Call(string message) {
			GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, null);
		}
		// Resumes each coroutine whose wait is over, once a frame.
		internal void ResumeCoroutines() {
			foreach (var c in coroutines.ToArray())
				if ((c.wait -= Time.deltaTime) <= 0 && !c.Next())
					coroutines.Remove(c);
		}
	}

	public class Coroutine {
		internal IEnumerator routine;
		internal float wait;
		internal bool Next() {
			if (!routine.MoveNext())
				return false;
			wait = routine.Current is WaitForSeconds w ? w.seconds : 0;
			return true;
		}
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Transform : Component {
		public Transform parent;
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public void Rotate(Vector3 axis, float angle) { rotation = N.Quaternion.Multiply(rotation, Quaternion.AngleAxis(angle, axis)); }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 down => new Vector3(0, -1, 0);
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => N.Vector3.Lerp(a, b, Math.Clamp(t, 0, 1));
		public static implicit operator N.Vector3(Vector3 v) => new N.Vector3(v.x, v.y, v.z);
		public static implicit operator Vector3(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
	}

	public struct Quaternion {
		public float x, y, z, w;
		public static Quaternion identity => N.Quaternion.Identity;
		public static Quaternion AngleAxis(float angle, Vector3 axis) => N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis), angle * MathF.PI / 180);
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => N.Quaternion.Slerp(a, b, Math.Clamp(t, 0, 1));
		public static implicit operator N.Quaternion(Quaternion q) => new N.Quaternion(q.x, q.y, q.z, q.w);
		public static implicit operator Quaternion(N.Quaternion q) => new Quaternion { x = q.X, y = q.Y, z = q.Z, w = q.W };
	}

	public static class Time {
		public static float timeScale = 1f;
		internal static float frameTime = 1f / 64;
		/// <summary>
		/// Every frame lasts a fixed 1/64 s scaled by timeScale; Unity's deltaTime follows the real
		/// length of each frame.
		/// </summary>
		public static float deltaTime => frameTime * timeScale;
	}

	public static class PlayerPrefs {
		internal static Dictionary<string, int> values = new Dictionary<string, int>();
		public static int GetInt(string key) => values.GetValueOrDefault(key);
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void DeleteAll() { values.Clear(); }
	}

	public static class Application {
		internal static bool quit;
		/// <summary>
		/// Only prints the address, where Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
		public static void Quit() { quit = true; }
	}

	public static class AudioListener {
		public static float volume = 1f;
	}

	public static class Handheld {
		public static void Vibrate() { Console.WriteLine("Handheld.Vibrate"); }
	}

	public class Sprite {
		public string name;
	}

	public class Animator : Behaviour { }

	public class Collider : Component { }

	public class Collision {
		public Collider collider;
	}
}

namespace UnityEngine.UI {
	public class Image : Component {
		public Sprite sprite;
	}

	public class Button : Component {
		public bool interactable = true;
		public Image image => GetComponent<Image>();
	}

	public class Slider : Component {
		public float value;
	}

	public class Text : Component {
		public string text = "";
	}
}

namespace UnityEngine.SceneManagement {
	public struct Scene {
		public int buildIndex;
	}

	public static class SceneManager {
		internal static string[] buildList;
		internal static Scene active;
		internal static int? requested;
		public static void LoadScene(string sceneName) { requested = Array.IndexOf(buildList, sceneName); }
		public static void LoadScene(int sceneBuildIndex) { requested = sceneBuildIndex; }
		public static Scene GetActiveScene() => active;
	}
}
