// Stand-in for the Unity engine: objects, components, the life cycle, frames, coroutines and scene loads.
// Not Unity: no rendering, no physics simulation, no sound output. The host (example/) registers a builder
// for each build index and runs the frames; the game's scripts run on it as they would in the player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The player loop, driven by the host.</summary>
	public static class Engine
	{
		/// <summary>What builds each build index's scene, as the scene files would.</summary>
		public static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
		internal static readonly List<GameObject> Live = new List<GameObject>();
		internal static int sceneToLoad = -1;
		static List<Component> building;
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static List<Action> later = new List<Action>();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
		static int frame;
		static float fixedClock;

		/// <summary>Starts the player afresh, its data kept in dataPath.</summary>
		public static void Boot(string dataPath)
		{
			foreach (var go in Live.ToList())
				Destroy(go);
			coroutines.Clear();
			later.Clear();
			sceneToLoad = -1;
			frame = 0;
			fixedClock = 0;
			Time.timeScale = 1f;
			Time.time = Time.unscaledTime = Time.deltaTime = 0;
			Input.pressed = Input.down = null;
			AudioListener.volume = 1f;
			Application.targetFrameRate = -1;
			Application.persistentDataPath = dataPath;
			PlayerPrefs.Load();
		}

		/// <summary>Unloads every object that was not kept and builds the scene of that build index.</summary>
		public static void LoadScene(int index)
		{
			foreach (var go in Live.Where(g => !g.kept).ToList())
				Destroy(go);
			building = new List<Component>();
			Scenes[index]();
			var built = building;
			building = null;
			foreach (var b in built.OfType<MonoBehaviour>())
				Wake(b);
		}

		/// <summary>A GameObject outside every scene, as a prefab is.</summary>
		public static GameObject Prefab(string name)
		{
			var go = new GameObject(name);
			Live.Remove(go);
			return go;
		}

		public static void Press(KeyCode key) => Input.pressed = key;

		/// <summary>Runs frames for that many seconds of real time.</summary>
		public static void Wait(float seconds)
		{
			float end = Time.unscaledTime + seconds - 0.0001f;
			while (Time.unscaledTime < end)
				Frame();
		}

		public static void Frame()
		{
			frame++;
			float step = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
			Time.unscaledTime += step;
			Time.deltaTime = step * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.down = Input.pressed;
			Input.pressed = null;
			var now = later;
			later = new List<Action>();
			now.ForEach(a => a());
			foreach (var b in Behaviours().Where(b => !b.started))
			{
				b.started = true;
				Call(b, "Start");
			}
			for (fixedClock += Time.deltaTime; fixedClock >= 0.02f; fixedClock -= 0.02f)
				Behaviours().ForEach(b => Call(b, "FixedUpdate"));
			Behaviours().ForEach(b => Call(b, "Update"));
			Resume(c => c.frame < frame && (c.wait == null || c.wait is WaitForSeconds && Time.time >= c.until));
			Resume(c => c.wait is WaitForEndOfFrame);
			Input.down = null;
			if (sceneToLoad >= 0)
			{
				int index = sceneToLoad;
				sceneToLoad = -1;
				LoadScene(index);
			}
		}

		/// <summary>Runs the action on the next frame, as a plug-in's answers reach the game.</summary>
		internal static void Later(Action action) => later.Add(action);

		internal static void Attached(Component c)
		{
			if (building != null)
				building.Add(c);
			else if (c is MonoBehaviour b && Live.Contains(c.gameObject))
				Wake(b);
		}

		internal static GameObject Clone(GameObject original, Vector3 position)
		{
			var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
			copy.SetActive(original.activeSelf);
			copy.transform.position = position;
			foreach (var c in original.components.Where(c => !(c is Transform)))
			{
				var clone = c.Copy();
				clone.gameObject = copy;
				if (clone is MonoBehaviour b)
					b.started = false;
				copy.components.Add(clone);
				Attached(clone);
			}
			return copy;
		}

		internal static void Destroy(GameObject go)
		{
			if (go.destroyed)
				return;
			foreach (var b in go.components.OfType<MonoBehaviour>())
				Call(b, "OnDisable");
			go.destroyed = true;
			Live.Remove(go);
			coroutines.RemoveAll(c => c.owner.gameObject == go);
		}

		/// <summary>Calls a message by name, public or private; like Unity, logs what it throws and goes on.</summary>
		internal static void Call(MonoBehaviour b, string name, object arg = null)
		{
			if (b.gameObject.destroyed)
				return;
			var key = (b.GetType(), name);
			if (!messages.TryGetValue(key, out var method))
				messages[key] = method = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try
			{
				method?.Invoke(b, method.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Debug.Log(e.InnerException);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Wake(MonoBehaviour b)
		{
			Call(b, "Awake");
			Call(b, "OnEnable");
		}

		static List<MonoBehaviour> Behaviours() =>
			Live.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.enabled).ToList();

		static void Resume(Func<Coroutine, bool> due)
		{
			foreach (var c in coroutines.Where(due).ToList())
				if (!c.owner.gameObject.destroyed)
					Step(c);
		}

		static void Step(Coroutine c)
		{
			c.frame = frame;
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.Log(e);
				more = false;
			}
			if (!more)
			{
				coroutines.Remove(c);
				return;
			}
			c.wait = c.routine.Current;
			if (c.wait is WaitForSeconds w)
				c.until = Time.time + w.seconds;
		}
	}

	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name { get => objectName; set => objectName = value; }

		public static implicit operator bool(Object o) => o != null && !o.destroyed;

		/// <summary>
		/// The rotation is dropped, and each component is a shallow copy, so its references to the
		/// original's objects are kept. Unity sets the rotation and points references within the
		/// copied object at the copy.
		/// </summary>
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Engine.Clone(original, position);

		/// <summary>
		/// Destruction is immediate here and runs only OnDisable. Unity defers it to the end of the
		/// current frame's update and also calls OnDestroy. A component destroyed this way stays
		/// attached and is only marked, where Unity removes it.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj is GameObject go)
				Engine.Destroy(go);
			else
				obj.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).kept = true;

		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);

		public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object =>
			Engine.Live.Where(g => includeInactive || g.activeSelf).SelectMany(g => g.components).OfType<T>().ToArray();
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;
		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.Live.Add(this);
		}

		public bool activeSelf { get; private set; } = true;

		public static GameObject Find(string name) => Engine.Live.FirstOrDefault(g => g.activeSelf && g.name == name);

		public Transform transform { get; }

		/// <summary>
		/// Only the flag changes here; Unity also calls OnEnable or OnDisable on the object's
		/// scripts, and calls Awake on the first activation.
		/// </summary>
		public void SetActive(bool value) => activeSelf = value;

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			Engine.Attached(c);
			return c;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		/// <summary>
		/// A name that no script answers is passed over silently here; Unity's SendMessage, with
		/// its default options, logs an error for a message with no receiver.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (var b in components.OfType<MonoBehaviour>().ToList())
				Engine.Call(b, methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform => gameObject.transform;

		public string tag => gameObject.tag;

		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		internal Component Copy() => (Component)MemberwiseClone();
	}

	public class Transform : Component
	{
		public Vector3 position;
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal float until;
		internal int frame;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>Loads at the end of the frame, as Unity does.</summary>
		public static void LoadScene(int sceneBuildIndex) => Engine.sceneToLoad = sceneBuildIndex;
	}
}
