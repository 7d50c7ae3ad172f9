// Stand-in for the Unity engine (no rendering/sound/physics): Transform and RectTransform (hierarchy, sibling order, positions).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		Vector3 m_localPosition;
		Quaternion m_localRotation = Quaternion.identity;
		Vector3 m_localScale = Vector3.one;

		internal Transform() { }

		public Vector3 localPosition { get => m_localPosition; set => m_localPosition = value; }
		public Vector3 localScale { get => m_localScale; set => m_localScale = value; }
		public Vector3 localEulerAngles { get => m_localRotation.eulerAngles; set => m_localRotation = Quaternion.Euler(value); }

		public Vector3 position
		{
			get => m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition);
			set => m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value);
		}
		internal Quaternion rotation
		{
			get => m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation;
			set => m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		internal Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);

		internal Vector3 TransformPoint(Vector3 p)
		{
			Vector3 q = m_localRotation * Vector3.Scale(m_localScale, p) + m_localPosition;
			return m_parent == null ? q : m_parent.TransformPoint(q);
		}
		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			if (m_parent != null) p = m_parent.InverseTransformPoint(p);
			Vector3 q = Quaternion.Inverse(m_localRotation) * (p - m_localPosition);
			return new Vector3(Div(q.x, m_localScale.x), Div(q.y, m_localScale.y), Div(q.z, m_localScale.z));
		}
		static float Div(float a, float b) => b == 0f ? 0f : a / b;

		public Transform parent { get => m_parent; set => SetParent(value, true); }
		internal Transform root => m_parent == null ? this : m_parent.root;
		public Transform GetChild(int index) => m_children[index];

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, m_parent)) return;
			for (Transform t = p; t != null; t = t.m_parent)
				if (ReferenceEquals(t, this)) { Debug.LogError("SetParent: a transform cannot become its own descendant"); return; }
			Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
			bool was = m_gameObject.activeInHierarchy;
			m_parent?.m_children.Remove(this);
			m_parent = p;
			p?.m_children.Add(this);
			if (worldPositionStays)
			{
				position = wp; rotation = wr;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				m_localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			if (was != m_gameObject.activeInHierarchy) Runtime.ActiveChanged(m_gameObject, !was);
		}

		/// <summary>
		/// A root reports 0 here and SetSiblingIndex leaves it unmoved, unlike Unity, where root
		/// transforms keep an order among the scene's roots.
		/// </summary>
		public int GetSiblingIndex() => m_parent == null ? 0 : m_parent.m_children.IndexOf(this);
		public void SetSiblingIndex(int index)
		{
			if (m_parent == null) return;
			var list = m_parent.m_children;
			list.Remove(this);
			list.Insert(index < 0 ? 0 : (index > list.Count ? list.Count : index), this);
		}
		public void SetAsFirstSibling() => SetSiblingIndex(0);
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

		// A child by name, inactive children included.
		public Transform Find(string n)
		{
			// Only direct children match, and a name containing '/' is compared whole here, unlike
			// Unity, which follows such a name as a path down the hierarchy.
			foreach (Transform c in m_children) if (c.m_gameObject.name == n) return c;
			return null;
		}

		public IEnumerator GetEnumerator() => new List<Transform>(m_children).GetEnumerator();

		internal virtual void CopyLocal(Transform src)
		{
			m_localPosition = src.m_localPosition; m_localRotation = src.m_localRotation; m_localScale = src.m_localScale;
		}
	}

	// Rect layout as Unity computes it: the pivot sits at anchoredPosition from the anchor reference point in the
	// parent's rect; the rect's size is sizeDelta plus the anchors' share of the parent's size.
	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

		public Vector2 anchoredPosition
		{
			get { Vector2 r = AnchorReference(); return new Vector2(localPosition.x - r.x, localPosition.y - r.y); }
			set { Vector2 r = AnchorReference(); localPosition = new Vector3(value.x + r.x, value.y + r.y, localPosition.z); }
		}

		Vector2 Size()
		{
			Vector2 s = sizeDelta;
			if (!(m_parent is RectTransform p)) return s;
			Vector2 ps = p.Size();
			return new Vector2(s.x + (anchorMax.x - anchorMin.x) * ps.x, s.y + (anchorMax.y - anchorMin.y) * ps.y);
		}
		Vector2 AnchorReference()
		{
			if (!(m_parent is RectTransform p)) return Vector2.zero;
			Vector2 ps = p.Size();
			float ax = anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x, ay = anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y;
			return new Vector2((ax - p.pivot.x) * ps.x, (ay - p.pivot.y) * ps.y);
		}

		internal override void CopyLocal(Transform src)
		{
			base.CopyLocal(src);
			if (src is RectTransform r) { sizeDelta = r.sizeDelta; anchorMin = r.anchorMin; anchorMax = r.anchorMax; pivot = r.pivot; }
		}
	}
}
