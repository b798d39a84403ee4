// Stand-in for the Unity engine: objects, game objects, components and transforms.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// As in Unity, a destroyed object compares equal to null.
	/// </summary>
	public class Object
	{
		public virtual string name { get; set; }

		internal virtual bool IsDestroyed { get { return false; } }

		public static Object Instantiate(Object original)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			GameObject copy = Engine.Clone(source, null);
			Engine.AwakeTree(copy);
			return original is GameObject ? copy : copy.m_components[source.m_components.IndexOf((Component)original)];
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			Transform transform = copy is GameObject ? ((GameObject)copy).transform : ((Component)copy).transform;
			transform.position = position;
			transform.rotation = rotation;
			return copy;
		}

		/// <summary>
		/// Takes effect at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj) { Engine.s_destroyQueue.Add((GameObject)obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			(target as GameObject ?? ((Component)target).gameObject).m_keepOnLoad = true;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return Engine.ActiveObjects().SelectMany(go => go.m_components).Where(type.IsInstanceOfType).ToArray();
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.IsDestroyed;
			bool bNull = (object)b == null || b.IsDestroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		/// <summary>
		/// Plain reference equality, so a destroyed object does not Equal null here though == says
		/// it does; in Unity, Equals gives the same answer as ==.
		/// </summary>
		public override bool Equals(object other) { return ReferenceEquals(this, other); }
		public override int GetHashCode() { return base.GetHashCode(); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_active = true;
		internal bool m_destroyed;
		internal bool m_keepOnLoad;

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Engine.s_scene.Add(this);
		}

		public Transform transform { get { return (Transform)m_components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_active; } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		internal override bool IsDestroyed { get { return m_destroyed; } }

		internal bool activeInHierarchy
		{
			get { return m_active && ((object)transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) { m_active = value; }

		/// <summary>
		/// Finds an active object of the scene by its name.
		/// </summary>
		public static GameObject Find(string name)
		{
			// Compares the whole name, so a name with '/' is not read as a path through the
			// hierarchy, as Unity's Find reads it.
			return Engine.ActiveObjects().FirstOrDefault(go => go.name == name);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			// The new component is not awoken here, unlike Unity, where AddComponent runs Awake at
			// once on a MonoBehaviour of an active object.
			T component = new T();
			component.m_gameObject = this;
			m_components.Add(component);
			return component;
		}

		public T GetComponent<T>() { return m_components.OfType<T>().FirstOrDefault(); }
		public T[] GetComponents<T>() { return m_components.OfType<T>().ToArray(); }
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
		internal override bool IsDestroyed { get { return m_gameObject.m_destroyed; } }

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }

		internal virtual Component Clone() { return (Component)MemberwiseClone(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken;
		internal bool m_started;

		internal override Component Clone()
		{
			MonoBehaviour copy = (MonoBehaviour)base.Clone();
			copy.m_awoken = copy.m_started = false;
			return copy;
		}
	}

	/// <summary>
	/// A child keeps its world position when parented, and then moves and scales with its parent.
	/// Rotation is the transform's own and is not passed down.
	/// </summary>
	public class Transform : Component
	{
		internal Vector3 m_localPosition;
		private Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();

		public Vector3 localScale = Vector3.one;
		public Quaternion rotation = Quaternion.identity;

		public Vector3 position
		{
			get { return (object)m_parent == null ? m_localPosition : m_parent.position + Scale(m_parent.lossyScale, m_localPosition, false); }
			set { m_localPosition = (object)m_parent == null ? value : Scale(m_parent.lossyScale, value - m_parent.position, true); }
		}

		internal Vector3 lossyScale
		{
			get { return (object)m_parent == null ? localScale : Scale(m_parent.lossyScale, localScale, false); }
		}

		public Transform parent
		{
			get { return m_parent; }
			set
			{
				Vector3 world = position;
				if ((object)m_parent != null) m_parent.m_children.Remove(this);
				m_parent = value;
				if ((object)value != null) value.m_children.Add(this);
				position = world;
			}
		}

		internal override Component Clone()
		{
			return new Transform { m_localPosition = m_localPosition, localScale = localScale, rotation = rotation };
		}

		private static Vector3 Scale(Vector3 scale, Vector3 v, bool inverse)
		{
			return new Vector3(Apply(scale.x, v.x, inverse), Apply(scale.y, v.y, inverse), Apply(scale.z, v.z, inverse));
		}

		private static float Apply(float scale, float value, bool inverse)
		{
			if (!inverse) return value * scale;
			return scale == 0 ? 0 : value / scale;
		}
	}
}
