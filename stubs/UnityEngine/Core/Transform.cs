// Stand-in for the Unity engine's Transform: local position/rotation/scale in a parent/child hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		private Vector3 m_LocalPosition = Vector3.zero;
		private Quaternion m_LocalRotation = Quaternion.identity;
		private Vector3 m_LocalScale = Vector3.one;

		internal Transform()
		{
		}

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		/// <summary>
		/// Multiplies each level's scale component by component and ignores the rotation between
		/// levels, so under a rotated parent it can differ from Unity's lossyScale, which is taken
		/// from the full world matrix.
		/// </summary>
		public Vector3 lossyScale
		{
			get { return (object)m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		public Vector3 TransformPoint(Vector3 localPoint)
		{
			return ToWorld(localPoint);
		}

		public Vector3 position
		{
			get { return (object)m_Parent == null ? m_LocalPosition : m_Parent.ToWorld(m_LocalPosition); }
			set { m_LocalPosition = (object)m_Parent == null ? value : m_Parent.ToLocal(value); }
		}

		public Quaternion rotation
		{
			get { return (object)m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = (object)m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return m_LocalRotation.eulerAngles; }
			set { m_LocalRotation = Quaternion.Euler(value); }
		}

		/// <summary>
		/// Read-only in this stub; Unity's Transform.up can also be set, which turns the transform
		/// so its up axis points along the given vector.
		/// </summary>
		public Vector3 up
		{
			get { return rotation * Vector3.up; }
		}

		// A point in this transform's space, in world space.
		private Vector3 ToWorld(Vector3 p)
		{
			var inParent = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
			return (object)m_Parent == null ? inParent : m_Parent.ToWorld(inParent);
		}

		// A world point in this transform's space.
		private Vector3 ToLocal(Vector3 w)
		{
			var inParent = (object)m_Parent == null ? w : m_Parent.ToLocal(w);
			var p = Quaternion.Inverse(m_LocalRotation) * (inParent - m_LocalPosition);
			return new Vector3(Divide(p.x, m_LocalScale.x), Divide(p.y, m_LocalScale.y), Divide(p.z, m_LocalScale.z));
		}

		private static float Divide(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		private Vector3 WorldScale()
		{
			return (object)m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.WorldScale(), m_LocalScale);
		}

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get
			{
				var t = this;
				while ((object)t.m_Parent != null)
					t = t.m_Parent;
				return t;
			}
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == null)
				p = null; // a destroyed parent counts as none
			if (ReferenceEquals(p, m_Parent))
				return;
			for (var t = p; (object)t != null; t = t.m_Parent)
			{
				if (ReferenceEquals(t, this))
				{
					Debug.LogError("SetParent: a transform can't be parented to itself or to one of its children.");
					return;
				}
			}
			Vector3 pos = position, scale = WorldScale();
			Quaternion rot = rotation;
			bool wasActive = m_GameObject.activeInHierarchy;
			m_Parent?.m_Children.Remove(this);
			m_Parent = p;
			p?.m_Children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				var parentScale = (object)p == null ? Vector3.one : p.WorldScale();
				m_LocalScale = new Vector3(Divide(scale.x, parentScale.x), Divide(scale.y, parentScale.y), Divide(scale.z, parentScale.z));
			}
			bool isActive = m_GameObject.activeInHierarchy;
			if (wasActive != isActive && !m_GameObject.m_Destroying)
			{
				if (isActive)
					EngineLoop.Activate(m_GameObject);
				else
					EngineLoop.Deactivate(m_GameObject);
			}
		}

		public void Translate(Vector3 translation)
		{
			position += rotation * translation;
		}

		public void Rotate(Vector3 eulers)
		{
			Rotate(eulers, Space.Self);
		}

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			var q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self)
				m_LocalRotation = m_LocalRotation * q;
			else
				rotation = q * rotation;
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self);
		}

		// A child by name, or a path of child names separated by '/'.
		public Transform Find(string n)
		{
			var t = this;
			foreach (var part in n.Split('/'))
			{
				Transform next = null;
				foreach (var c in t.m_Children)
				{
					if (c.m_GameObject.m_Name == part && !c.m_Destroyed)
					{
						next = c;
						break;
					}
				}
				if ((object)next == null)
					return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string n)
		{
			return Find(n);
		}

		public IEnumerator GetEnumerator()
		{
			return m_Children.ToArray().GetEnumerator();
		}
	}
}
