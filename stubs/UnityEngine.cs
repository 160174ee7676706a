// Stand-in for the Unity engine's core (UnityEngine and UnityEngine.SceneManagement): the object
// tree and its components, Instantiate, Destroy, Unity's Awake/OnEnable/Start/Update/LateUpdate
// order, and the services the game calls. Engine is the stand-in's own driver: the host registers
// its scene builders there and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#pragma warning disable 660, 661

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;
		internal virtual bool alive => !destroyed;

		public static implicit operator bool(Object o) => !(o is null) && o.alive;
		public static bool operator ==(Object a, Object b) => a ? (b && ReferenceEquals(a, b)) : !b;
		public static bool operator !=(Object a, Object b) => !(a == b);

		public static T Instantiate<T>(T original) where T : Object => Engine.instantiate(original);
		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object o) => Engine.doomed.Add(o);
		public static void DontDestroyOnLoad(Object o) => ((o as GameObject) ?? ((Component)o).gameObject).keep = true;
		public static T FindObjectOfType<T>() where T : Object =>
			Engine.activeObjects().SelectMany(g => g.components).OfType<T>().FirstOrDefault();
	}

	public sealed class GameObject : Object
	{
		public int layer;
		internal bool active = true, keep;
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool root)
		{
			this.name = name;
			add(new RectTransform());
			if (root)
				Engine.roots.Add(this);
		}

		public Transform transform => (Transform)components[0];
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			active = value;
			if (!was && activeInHierarchy)
				Engine.activate(this);
			else if (was && !activeInHierarchy)
				foreach (MonoBehaviour b in GetComponentsInChildren<MonoBehaviour>())
					b.onEnabled = false;
		}

		public T AddComponent<T>() where T : Component
		{
			if (typeof(Transform).IsAssignableFrom(typeof(T)))
				return (T)(Component)transform;
			T c = (T)Activator.CreateInstance(typeof(T), true);
			add(c);
			if (activeInHierarchy)
				Engine.wake(c);
			return c;
		}

		internal void add(Component c)
		{
			c.gameObject = this;
			components.Add(c);
		}

		public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
		public T GetComponentInChildren<T>() where T : class => GetComponentsInChildren<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T>() where T : class =>
			components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
	}

	public class Component : Object
	{
		[field: NonSerialized] public GameObject gameObject { get; internal set; }
		internal override bool alive => !destroyed && gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() where T : class => gameObject.GetComponentsInChildren<T>();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, onEnabled, started;
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] Transform parentTransform;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		[SerializeField] Vector3 euler;
		public Vector3 localScale = Vector3.one;

		public Transform parent => parentTransform;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
		public void DetachChildren() { foreach (Transform child in this) child.SetParent(null); }
		/// <summary>Rotations are kept in 0..360, as Unity reads them back.</summary>
		public Vector3 eulerAngles
		{
			get => euler;
			set => euler = new Vector3(wrap(value.x), wrap(value.y), wrap(value.z));
		}
		static float wrap(float angle) => (angle % 360 + 360) % 360;
		/// <summary>The parent's position plus this one's place in it (no rotation or scale).</summary>
		public Vector3 position => (parent == null ? Vector3.zero : parent.position) + localPosition;
		internal virtual Vector3 localPosition => Vector3.zero;

		public void SetParent(Transform newParent, bool worldPositionStays = true)
		{
			if (parent == null)
				Engine.roots.Remove(gameObject);
			else
				parent.children.Remove(this);
			parentTransform = newParent;
			if (newParent == null)
				Engine.roots.Add(gameObject);
			else
				newParent.children.Add(this);
		}

		public void SetAsFirstSibling()
		{
			parent.children.Remove(this);
			parent.children.Insert(0, this);
		}

		public void SetAsLastSibling()
		{
			parent.children.Remove(this);
			parent.children.Add(this);
		}
	}

	/// <summary>
	/// A rect is its parent's rect between the anchors plus sizeDelta, around the pivot; its place
	/// is the anchor point in the parent's rect plus anchoredPosition.
	/// </summary>
	public class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta = new Vector2(100, 100);

		RectTransform parentRect => parent as RectTransform;

		public Rect rect
		{
			get
			{
				Vector2 size = sizeDelta + (parentRect == null ? Vector2.zero : scale(parentRect.rect.size, anchorMax - anchorMin));
				return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}

		internal override Vector3 localPosition
		{
			get
			{
				if (parentRect == null)
					return anchoredPosition;
				Rect r = parentRect.rect;
				return r.min + scale(r.size, anchorMin + scale(anchorMax - anchorMin, pivot)) + anchoredPosition;
			}
		}

		static Vector2 scale(Vector2 a, Vector2 b) => new Vector2(a.x * b.x, a.y * b.y);

		public void GetWorldCorners(Vector3[] corners)
		{
			Rect r = rect;
			Vector3 p = position;
			corners[0] = p + new Vector3(r.x, r.y, 0);
			corners[1] = p + new Vector3(r.x, r.y + r.height, 0);
			corners[2] = p + new Vector3(r.x + r.width, r.y + r.height, 0);
			corners[3] = p + new Vector3(r.x + r.width, r.y, 0);
		}

		public Matrix4x4 worldToLocalMatrix => new Matrix4x4 { translation = Vector3.zero - position };
	}

	public static class RectTransformUtility
	{
		/// <summary>Screen and world coordinates are the same here.</summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = screenPoint - (Vector2)rect.position;
			return true;
		}
	}

	/// <summary>The stand-in's player loop: scenes, frames, deferred destroys and scene loads.</summary>
	public static class Engine
	{
		/// <summary>Scene builders, by scene name, registered by the host.</summary>
		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<Object> doomed = new List<Object>();
		/// <summary>Work that finishes at the start of the next frame, such as a store's reply.</summary>
		internal static readonly List<Action> later = new List<Action>();
		internal static string sceneToLoad;
		static bool loading;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		public static void frame()
		{
			Time.deltaTime = 1f / 60;
			Input.down = new HashSet<KeyCode>(Input.pressed);
			Input.pressed.Clear();
			Action[] replies = later.ToArray();
			later.Clear();
			foreach (Action a in replies)
				a();
			List<MonoBehaviour> running = behaviours();
			foreach (MonoBehaviour b in running)
				if (!b.started && b && b.isActiveAndEnabled)
				{
					b.started = true;
					call(b, "Start");
				}
			foreach (MonoBehaviour b in running)
				if (b.started && b && b.isActiveAndEnabled)
					call(b, "Update");
			DG.Tweening.DOTween.step(Time.deltaTime);
			foreach (MonoBehaviour b in behaviours())
				if (b.started)
					call(b, "LateUpdate");
			UI.CanvasUpdateRegistry.rebuild();
			foreach (Object o in doomed.ToArray())
				kill(o);
			doomed.Clear();
			if (sceneToLoad != null)
				load();
		}

		/// <summary>Destroys every object, those kept across loads too, and all pending work.</summary>
		public static void reset()
		{
			foreach (GameObject g in roots.ToArray())
				kill(g);
			doomed.Clear();
			later.Clear();
			sceneToLoad = null;
			UI.CanvasUpdateRegistry.rebuild();	// every element is destroyed now, so this only empties the queue
			DG.Tweening.DOTween.KillAll();
		}

		static void load()
		{
			string scene = sceneToLoad;
			sceneToLoad = null;
			foreach (GameObject g in roots.ToArray())
				if (!g.keep)
					kill(g);
			loading = true;
			scenes[scene]();
			loading = false;
			foreach (GameObject g in roots.ToArray())
				activate(g);
		}

		static void kill(Object o)
		{
			if (o is Component c)
			{
				c.gameObject.components.Remove(c);
				c.destroyed = true;
				return;
			}
			GameObject g = (GameObject)o;
			if (g.destroyed)
				return;
			if (g.transform.parent == null)
				roots.Remove(g);
			else
				g.transform.parent.children.Remove(g.transform);
			foreach (Transform t in g.GetComponentsInChildren<Transform>())
				t.gameObject.destroyed = true;
		}

		public static IEnumerable<GameObject> activeObjects() => roots.ToArray().SelectMany(active);

		static IEnumerable<GameObject> active(GameObject g) =>
			g.activeSelf ? new[] { g }.Concat(g.transform.children.ToArray().SelectMany(t => active(t.gameObject))) : Enumerable.Empty<GameObject>();

		static List<MonoBehaviour> behaviours() =>
			activeObjects().SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.awoken && b.enabled).ToList();

		/// <summary>Awake, then OnEnable, for each component of an object that has become active.</summary>
		internal static void activate(GameObject g)
		{
			if (loading || !g.activeInHierarchy)
				return;
			foreach (Component c in g.components.ToArray())
				wake(c);
			foreach (Transform child in g.transform.children.ToArray())
				activate(child.gameObject);
		}

		internal static void wake(Component c)
		{
			if (loading || !(c is MonoBehaviour b))
				return;
			if (!b.awoken)
			{
				b.awoken = true;
				call(b, "Awake");
			}
			if (b.enabled && !b.onEnabled && b)
			{
				b.onEnabled = true;
				call(b, "OnEnable");
			}
		}

		/// <summary>Calls a script's message, if it has one; an exception is logged, as Unity does.</summary>
		static void call(MonoBehaviour b, string message)
		{
			Type type = b.GetType();
			if (!methods.TryGetValue((type, message), out MethodInfo m))
			{
				for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
				methods[(type, message)] = m;
			}
			try
			{
				m?.Invoke(b, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
		}

		/// <summary>
		/// Copies the whole tree; the copies' fields point at the copies where the original's
		/// pointed inside the tree, and each event starts with no listeners.
		/// </summary>
		internal static T instantiate<T>(T original) where T : Object
		{
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject source = (original as GameObject) ?? ((Component)(Object)original).gameObject;
			GameObject copy = shell(source, null, map);
			foreach (var pair in map)
				if (pair.Key is Component c)
					for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
						foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							if (!f.IsNotSerialized)
							{
								object v = f.GetValue(c);
								if (v is Object o && map.TryGetValue(o, out Object inside))
									v = inside;
								else if (v is Events.UnityEventBase)
									v = Activator.CreateInstance(v.GetType());
								f.SetValue(pair.Value, v);
							}
			copy.name = source.name + "(Clone)";
			activate(copy);
			return (T)map[original];
		}

		static GameObject shell(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(source.name, parent == null) { layer = source.layer, active = source.active };
			map[source] = g;
			map[source.transform] = g.transform;
			foreach (Component c in source.components.Skip(1))
			{
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				g.add(copy);
				map[c] = copy;
			}
			if (parent != null)
				g.transform.SetParent(parent);
			foreach (Transform child in source.transform.children)
				shell(child.gameObject, g.transform, map);
			return g;
		}
	}

	public static class Time
	{
		public static float deltaTime = 1f / 60;
	}

	public enum KeyCode { Escape }

	public static class Input
	{
		internal static HashSet<KeyCode> down = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		/// <summary>The host's key press: the key is down during the next frame.</summary>
		public static void press(KeyCode key) => pressed.Add(key);
	}

	public static class Application
	{
		public static bool hasQuit { get; private set; }

		public static void Quit()
		{
			PlayerPrefs.Save();
			hasQuit = true;
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		/// <summary>max is excluded; min is returned when max is not above it.</summary>
		public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
	}

	public static class LayerMask
	{
		static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		public static int NameToLayer(string layerName) => Array.IndexOf(builtIn, layerName);
	}

	public class TextAsset : Object
	{
		public string text;
	}

	/// <summary>A blank placeholder for art.</summary>
	public class Sprite : Object { }

	public class Camera : Behaviour { }

	/// <summary>Nothing is drawn, so nothing is animated.</summary>
	public class Animator : Behaviour
	{
		public void SetTrigger(string trigger) { }
	}

	public class Canvas : Behaviour
	{
		/// <summary>Rects are worked out when read, so there is nothing to bring up to date.</summary>
		public static void ForceUpdateCanvases() { }
	}

	public static class Resources
	{
		/// <summary>The text files in Resources/path beside the program, by file name.</summary>
		public static T[] LoadAll<T>(string path) where T : Object =>
			System.IO.Directory.GetFiles(System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path)).OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => (T)(Object)new TextAsset { name = System.IO.Path.GetFileNameWithoutExtension(f), text = System.IO.File.ReadAllText(f) }).ToArray();
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	public class ExecuteInEditMode : Attribute { }
	public class SelectionBase : Attribute { }
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName, int order = 0) { } }
	public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>At the end of the frame, everything not kept across loads goes and the scene is built.</summary>
		public static void LoadScene(string sceneName) => Engine.sceneToLoad = sceneName;
	}
}
