// Stand-in for the Unity engine: box colliders, tested against each other as axis-aligned boxes by Engine.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider2D : Component
	{
		private bool m_enabled = true;
		internal HashSet<Collider2D> m_contacts = new HashSet<Collider2D>();

		/// <summary>
		/// Disabling a collider forgets its contacts, so an overlap still held when it is enabled
		/// again counts as new.
		/// </summary>
		public bool enabled
		{
			get { return m_enabled; }
			set { if (!value) Forget(); m_enabled = value; }
		}

		internal void Forget()
		{
			foreach (Collider2D other in m_contacts) other.m_contacts.Remove(this);
			m_contacts.Clear();
		}

		internal override Component Clone()
		{
			Collider2D copy = (Collider2D)base.Clone();
			copy.m_contacts = new HashSet<Collider2D>();
			return copy;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
	}
}
