// Stand-in for the Unity engine: the scene, its frame loop and trigger checks, and the host's calls (what the
// Unity editor and player would do: register screens, keep prefabs out of the scene, run frames).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> s_scene = new List<GameObject>();
		internal static readonly List<GameObject> s_destroyQueue = new List<GameObject>();
		private static readonly Dictionary<string, Action> s_screens = new Dictionary<string, Action>();
		private static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
		private static string s_pendingLevel;
		private static bool s_inFrame;

		public static int FrameCount { get { return Time.s_frame; } }

		/// <summary>
		/// Ends every object, forgets the screens, prefs, touches and sounds, and starts time again.
		/// </summary>
		public static void Reset()
		{
			Unload(true);
			s_screens.Clear();
			s_pendingLevel = null;
			Time.s_frame = 0;
			Random.s_random = new System.Random(0);
			Input.touches = new Touch[0];
			AudioSource.Played.Clear();
			PlayerPrefs.DeleteAll();
			Application.loadedLevelName = null;
		}

		public static void RegisterScreen(string name, Action build) { s_screens[name] = build; }

		/// <summary>
		/// Takes an object and its children out of the scene, as a prefab that is only instantiated.
		/// </summary>
		public static void MakePrefab(GameObject prefab)
		{
			foreach (GameObject go in Tree(prefab)) s_scene.Remove(go);
		}

		/// <summary>
		/// One frame as Unity runs it: Awake, Start before an object's first Update, Update, the
		/// trigger checks, then the destroys and the screen change asked for during the frame.
		/// </summary>
		public static void Frame()
		{
			s_inFrame = true;
			Time.s_frame++;
			foreach (MonoBehaviour b in Behaviours().Where(b => !b.m_awoken).ToList()) Awake(b);
			foreach (MonoBehaviour b in Behaviours().Where(b => !b.m_started && b.enabled).ToList())
			{
				b.m_started = true;
				Call(b, "Start");
			}
			foreach (MonoBehaviour b in Behaviours().Where(b => b.m_started && b.enabled).ToList()) Call(b, "Update");
			CheckTriggers();
			s_inFrame = false;

			List<GameObject> destroyed = s_destroyQueue.ToList();
			s_destroyQueue.Clear();
			foreach (GameObject go in destroyed) End(go);
			if (s_pendingLevel != null) LoadLevel(s_pendingLevel);
		}

		internal static void LoadLevel(string name)
		{
			s_pendingLevel = s_inFrame ? name : null;
			if (s_inFrame) return;
			Unload(false);
			Application.loadedLevelName = name;
			Action build;
			if (s_screens.TryGetValue(name, out build)) build();
		}

		internal static IEnumerable<GameObject> ActiveObjects() { return s_scene.Where(go => go.activeInHierarchy); }

		internal static GameObject Clone(GameObject source, Transform parent)
		{
			GameObject copy = new GameObject(source.name);
			copy.m_active = source.m_active;
			copy.m_components[0] = source.transform.Clone();
			copy.m_components[0].m_gameObject = copy;
			if ((object)parent != null) copy.transform.parent = parent;
			copy.transform.m_localPosition = source.transform.m_localPosition;
			foreach (Component component in source.m_components.Skip(1))
			{
				Component c = component.Clone();
				c.m_gameObject = copy;
				copy.m_components.Add(c);
			}
			foreach (Transform child in source.transform.m_children.ToList()) Clone(child.gameObject, copy.transform);
			return copy;
		}

		internal static void AwakeTree(GameObject root)
		{
			if (!root.activeInHierarchy) return;
			foreach (MonoBehaviour b in Tree(root).SelectMany(go => go.m_components.OfType<MonoBehaviour>()).ToList()) Awake(b);
		}

		private static IEnumerable<MonoBehaviour> Behaviours()
		{
			return ActiveObjects().SelectMany(go => go.m_components.OfType<MonoBehaviour>());
		}

		private static List<GameObject> Tree(GameObject root)
		{
			List<GameObject> tree = new List<GameObject> { root };
			foreach (Transform child in root.transform.m_children) tree.AddRange(Tree(child.gameObject));
			return tree;
		}

		private static void Awake(MonoBehaviour b)
		{
			b.m_awoken = true;
			Call(b, "Awake");
		}

		private static void Unload(bool all)
		{
			foreach (GameObject go in s_scene.Where(go => all || !go.m_keepOnLoad).ToList()) End(go);
		}

		/// <summary>
		/// Ends an object and its children: OnDestroy for those that woke, and their contacts go.
		/// </summary>
		private static void End(GameObject root)
		{
			if (root.m_destroyed) return;
			if ((object)root.transform.parent != null) root.transform.parent.m_children.Remove(root.transform);
			foreach (GameObject go in Tree(root))
			{
				go.m_destroyed = true;
				s_scene.Remove(go);
				foreach (Collider2D c in go.m_components.OfType<Collider2D>()) c.Forget();
				foreach (MonoBehaviour b in go.m_components.OfType<MonoBehaviour>().Where(b => b.m_awoken)) Call(b, "OnDestroy");
			}
		}

		/// <summary>
		/// Each enabled box of an active object against the others, as axis-aligned boxes: a new overlap
		/// calls OnTriggerEnter2D on the behaviours of both objects that have one.
		/// </summary>
		private static void CheckTriggers()
		{
			List<BoxCollider2D> boxes = ActiveObjects().SelectMany(go => go.m_components.OfType<BoxCollider2D>()).Where(c => c.enabled).ToList();
			List<bool> listening = boxes.Select(c => c.GetComponents<MonoBehaviour>().Any(b => Method(b, "OnTriggerEnter2D") != null)).ToList();
			for (int i = 0; i < boxes.Count; i++)
			{
				for (int j = i + 1; j < boxes.Count; j++)
				{
					BoxCollider2D a = boxes[i], b = boxes[j];
					if ((!listening[i] && !listening[j]) || a.gameObject == b.gameObject || !a.enabled || !b.enabled) continue;
					if (!Overlap(a, b))
					{
						a.m_contacts.Remove(b);
						b.m_contacts.Remove(a);
					}
					else if (a.m_contacts.Add(b))
					{
						b.m_contacts.Add(a);
						Trigger(a.gameObject, b);
						Trigger(b.gameObject, a);
					}
				}
			}
		}

		private static bool Overlap(BoxCollider2D a, BoxCollider2D b)
		{
			Vector3 pa = a.transform.position, pb = b.transform.position;
			Vector3 sa = a.transform.lossyScale, sb = b.transform.lossyScale;
			return Math.Abs(pa.x - pb.x) * 2 < Math.Abs(a.size.x * sa.x) + Math.Abs(b.size.x * sb.x)
				&& Math.Abs(pa.y - pb.y) * 2 < Math.Abs(a.size.y * sa.y) + Math.Abs(b.size.y * sb.y);
		}

		private static void Trigger(GameObject go, Collider2D other)
		{
			foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>()) Call(b, "OnTriggerEnter2D", other);
		}

		private static MethodInfo Method(MonoBehaviour b, string name)
		{
			string key = b.GetType().FullName + "." + name;
			MethodInfo method;
			if (!s_methods.TryGetValue(key, out method))
				s_methods[key] = method = b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(m => m.Name == name);
			return method;
		}

		/// <summary>
		/// As in Unity, an exception in one script is logged and the frame goes on.
		/// </summary>
		private static void Call(MonoBehaviour b, string name, params object[] args)
		{
			MethodInfo method = Method(b, name);
			if (method == null) return;
			try
			{
				method.Invoke(b, method.GetParameters().Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				Console.Error.WriteLine(b.GetType().Name + "." + name + ": " + e.InnerException);
			}
		}
	}
}
