// Stand-in for UnityEngine.Transform and RectTransform: hierarchy and local values, world values computed along the parent chain.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// World position, rotation and scale are recomputed through the parent chain on every read,
	/// with nothing cached. Parenting to itself or a descendant returns without change. Keeping the
	/// world scale divides per axis, so a zero parent axis gives zero. Find on a placeholder object
	/// makes any missing child. BecomeRect swaps in a RectTransform and marks the old Transform
	/// destroyed. RectTransform does no layout pass. Its rect adds the parent's rect, scaled by the
	/// anchor span, to sizeDelta. Its anchoredPosition is the local x and y as they stand, with no
	/// offset from anchors or pivot, unlike Unity.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform m_parent;
		[NonSerialized] internal List<Transform> m_children = new List<Transform>();
		internal Vector3 m_localPosition;
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Vector3 m_localScale = Vector3.one;

		public Vector3 localPosition { get => m_localPosition; set => m_localPosition = value; }
		public Quaternion localRotation { get => m_localRotation; set => m_localRotation = value; }
		public Vector3 localScale { get => m_localScale; set => m_localScale = value; }
		public Vector3 localEulerAngles { get => m_localRotation.eulerAngles; set => m_localRotation = Quaternion.Euler(value); }
		public Vector3 position
		{
			get => m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition);
			set => m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation;
			set => m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 l = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, p);
			return m_parent == null ? l : m_parent.TransformPoint(l);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = (m_parent == null ? p : m_parent.InverseTransformPoint(p)) - m_localPosition;
			return Div(Quaternion.Inverse(m_localRotation) * q, m_localScale);
		}
		static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

		public void Translate(Vector3 translation) => position += rotation * translation;
		public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
		public void Rotate(Vector3 eulers) => m_localRotation = m_localRotation * Quaternion.Euler(eulers);
		public void SetPositionAndRotation(Vector3 position, Quaternion rotation) { this.position = position; this.rotation = rotation; }

		public Transform parent { get => m_parent; set => Attach(value, true); }
		public Transform root { get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
		public int childCount => m_children.Count;
		public Transform GetChild(int index) => m_children[index];
		public void SetParent(Transform parent) => Attach(parent, true);
		public void SetParent(Transform parent, bool worldPositionStays) => Attach(parent, worldPositionStays);
		internal void Attach(Transform p, bool stays)
		{
			for (Transform t = p; t != null; t = t.m_parent) if (t == (object)this) return;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			bool was = gameObject.activeInHierarchy;
			m_parent?.m_children.Remove(this);
			m_parent = p;
			p?.m_children.Add(this);
			if (stays) { position = wp; rotation = wr; m_localScale = p == null ? ws : Div(ws, p.lossyScale); }
			if (was != gameObject.activeInHierarchy) { if (was) EngineLoop.DeactivateTree(gameObject); else EngineLoop.ActivateTree(gameObject); }
		}
		public void DetachChildren() { foreach (Transform c in m_children.ToArray()) c.Attach(null, true); }

		public int GetSiblingIndex() => m_parent == null ? 0 : m_parent.m_children.IndexOf(this);
		public void SetSiblingIndex(int index)
		{
			if (m_parent == null) return;
			List<Transform> l = m_parent.m_children;
			l.Remove(this);
			l.Insert(Math.Clamp(index, 0, l.Count), this);
		}
		public void SetAsFirstSibling() => SetSiblingIndex(0);
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

		// Names and paths with '/'; on a blank prefab a missing child is made as a new blank part.
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				Transform next = t.m_children.Find(c => c.name == part);
				if (next == null && t.gameObject.m_placeholder)
				{
					next = GameObject.NewPlaceholder(part).transform;
					next.Attach(t, false);
				}
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();

		internal void BecomeRect()
		{
			var r = new RectTransform { m_go = m_go, m_parent = m_parent, m_localPosition = m_localPosition, m_localRotation = m_localRotation, m_localScale = m_localScale };
			if (m_parent != null) m_parent.m_children[m_parent.m_children.IndexOf(this)] = r;
			r.m_children = m_children;
			foreach (Transform c in m_children) c.m_parent = r;
			m_go.m_components[0] = r;
			m_destroyed = true;
		}
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f), sizeDelta = new Vector2(100, 100);
		public Vector2 anchoredPosition { get => m_localPosition; set => m_localPosition = new Vector3(value.x, value.y, m_localPosition.z); }
		public Rect rect
		{
			get
			{
				Vector2 size = sizeDelta;
				if (m_parent is RectTransform p) size += p.rect.size * (anchorMax - anchorMin);
				return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}
		public Vector2 offsetMin
		{
			get => anchoredPosition - sizeDelta * pivot;
			set { Vector2 d = value - offsetMin; sizeDelta -= d; anchoredPosition += d * (Vector2.one - pivot); }
		}
		public Vector2 offsetMax
		{
			get => anchoredPosition + sizeDelta * (Vector2.one - pivot);
			set { Vector2 d = value - offsetMax; sizeDelta += d; anchoredPosition += d * pivot; }
		}
	}
}
