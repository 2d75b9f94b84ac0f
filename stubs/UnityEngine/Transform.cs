// Stand-in for Unity's Transform and RectTransform: the hierarchy (parent, children, sibling
// order, Find by path) and plain rotation-free geometry: world position = parent position + parent
// scale x local position; a RectTransform's anchoredPosition is its local xy and its rect comes
// from sizeDelta and pivot; its offsets run from its anchors' corners in the parent's rect
// (screen space = world space, as for an overlay canvas).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();
        [SerializeField]
        internal Vector3 m_LocalPosition;
        [SerializeField]
        internal Vector3 m_LocalScale = Vector3.one;
        [SerializeField]
        internal Quaternion m_LocalRotation = Quaternion.identity;

        internal Transform()
        {
        }

        internal void ReplaceWith(Transform other)
        {
            other.m_GameObject = m_GameObject;
            other.m_Parent = m_Parent;
            other.m_Children = m_Children;
            other.m_LocalPosition = m_LocalPosition;
            other.m_LocalScale = m_LocalScale;
            other.m_LocalRotation = m_LocalRotation;
            foreach (Transform c in m_Children)
                c.m_Parent = other;
            if (m_Parent != null)
                m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = other;
            m_GameObject.m_Components[m_GameObject.m_Components.IndexOf(this)] = other;
            m_GameObject.m_Transform = other;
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
                Transform t = this;
                while (t.m_Parent != null)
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
            if (p == m_Parent)
                return;
            Vector3 pos = position;
            Vector3 scale = lossyScale;
            bool wasActive = m_GameObject.activeInHierarchy;
            if (m_Parent != null)
                m_Parent.m_Children.Remove(this);
            else
                Engine.RemoveRoot(m_GameObject);
            m_Parent = p;
            if (p != null)
            {
                p.m_Children.Add(this);
                SetAsset(m_GameObject, p.m_GameObject.m_IsAsset);
            }
            else if (!m_GameObject.m_IsAsset)
                Engine.AddRoot(m_GameObject);
            // Local rotation is left unchanged, so the world rotation follows the new parent;
            // Unity keeps the world rotation too.
            if (worldPositionStays)
            {
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
                position = pos;
            }
            if (!wasActive && m_GameObject.activeInHierarchy)
                Engine.Activated(m_GameObject);
        }

        internal static void SetAsset(GameObject go, bool asset)
        {
            go.m_IsAsset = asset;
            foreach (Transform c in go.m_Transform.m_Children)
                SetAsset(c.m_GameObject, asset);
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? a : a / b;
        }

        public int childCount
        {
            get { return m_Children.Count; }
        }

        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform found = null;
                foreach (Transform c in t.m_Children)
                    if (c.m_GameObject.name == part && !IsNull(c))
                    {
                        found = c;
                        break;
                    }
                if (found == null)
                    return null;
                t = found;
            }
            return t;
        }

        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; t != null; t = t.m_Parent)
                if (t == p)
                    return true;
            return false;
        }

        public int GetSiblingIndex()
        {
            return m_Parent != null ? m_Parent.m_Children.IndexOf(this) : Engine.RootIndex(m_GameObject);
        }

        /// <summary>
        /// A root object is not moved here; Unity reorders it among the scene's root objects.
        /// </summary>
        public void SetSiblingIndex(int index)
        {
            if (m_Parent == null)
                return;
            m_Parent.m_Children.Remove(this);
            m_Parent.m_Children.Insert(Math.Max(0, Math.Min(index, m_Parent.m_Children.Count)), this);
        }

        /// <summary>
        /// Enumerates a copy of the children, so reparenting them inside a foreach skips none;
        /// Unity's enumerator reads the live list by index.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return m_Children.ToArray().GetEnumerator();
        }

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = m_LocalScale;
                for (Transform t = m_Parent; t != null; t = t.m_Parent)
                    s = new Vector3(s.x * t.m_LocalScale.x, s.y * t.m_LocalScale.y, s.z * t.m_LocalScale.z);
                return s;
            }
        }

        public Vector3 position
        {
            get
            {
                if (m_Parent == null)
                    return m_LocalPosition;
                Vector3 pp = m_Parent.position;
                Vector3 ps = m_Parent.lossyScale;
                return new Vector3(pp.x + ps.x * m_LocalPosition.x, pp.y + ps.y * m_LocalPosition.y, pp.z + ps.z * m_LocalPosition.z);
            }
            set
            {
                if (m_Parent == null)
                {
                    m_LocalPosition = value;
                    return;
                }
                Vector3 pp = m_Parent.position;
                Vector3 ps = m_Parent.lossyScale;
                m_LocalPosition = new Vector3(Div(value.x - pp.x, ps.x), Div(value.y - pp.y, ps.y), Div(value.z - pp.z, ps.z));
            }
        }

        public Quaternion rotation
        {
            get { return m_Parent != null ? m_Parent.rotation * m_LocalRotation : m_LocalRotation; }
            set { m_LocalRotation = m_Parent != null ? Quaternion.Inverse(m_Parent.rotation) * value : value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { m_LocalRotation = Quaternion.Euler(value); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        [SerializeField]
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);
        [SerializeField]
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        [SerializeField]
        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField]
        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { m_Pivot = value; }
        }

        public Vector2 anchorMin
        {
            get { return m_AnchorMin; }
            set { m_AnchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return m_AnchorMax; }
            set { m_AnchorMax = value; }
        }

        /// <summary>
        /// Unity measures this from the anchors' reference point, not the parent's pivot, so the
        /// two agree only when that point lies on the parent's pivot, as with centred anchors and a
        /// centred parent pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); }
            set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
        }

        /// <summary>
        /// Anchors add nothing to the size here; in Unity the size is sizeDelta plus the parent's
        /// size times anchorMax minus anchorMin.
        /// </summary>
        public Rect rect
        {
            get { return new Rect(-m_Pivot.x * m_SizeDelta.x, -m_Pivot.y * m_SizeDelta.y, m_SizeDelta.x, m_SizeDelta.y); }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - new Vector2(m_SizeDelta.x * m_Pivot.x, m_SizeDelta.y * m_Pivot.y) - Corner(m_AnchorMin); }
            set
            {
                Vector2 max = offsetMax;
                SetOffsets(value, max);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + new Vector2(m_SizeDelta.x * (1f - m_Pivot.x), m_SizeDelta.y * (1f - m_Pivot.y)) - Corner(m_AnchorMax); }
            set
            {
                Vector2 min = offsetMin;
                SetOffsets(min, value);
            }
        }

        private void SetOffsets(Vector2 min, Vector2 max)
        {
            min += Corner(m_AnchorMin);
            max += Corner(m_AnchorMax);
            m_SizeDelta = max - min;
            anchoredPosition = min + new Vector2(m_SizeDelta.x * m_Pivot.x, m_SizeDelta.y * m_Pivot.y);
        }

        // The anchor's point in the parent's rect, measured from the parent's pivot.
        private Vector2 Corner(Vector2 anchor)
        {
            RectTransform p = parent as RectTransform;
            if (p == null)
                return Vector2.zero;
            Rect r = p.rect;
            return new Vector2(r.x + anchor.x * r.width, r.y + anchor.y * r.height);
        }

        /// <summary>
        /// Unity first subtracts the parent's size times the anchor span, which matches this only
        /// for unstretched anchors.
        /// </summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 s = m_SizeDelta;
            s[(int)axis] = size;
            m_SizeDelta = s;
        }

        // The rectangle in screen (world) space: position + lossy scale x rect.
        internal Rect WorldRect()
        {
            Vector3 p = position;
            Vector3 s = lossyScale;
            Rect r = rect;
            return new Rect(p.x + r.x * s.x, p.y + r.y * s.y, r.width * s.x, r.height * s.y);
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// The camera argument is ignored and the result is always true; Unity casts through cam
        /// when given one and returns false if that ray misses the rectangle's plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 p = rect.position;
            Vector3 s = rect.lossyScale;
            localPoint = new Vector2((screenPoint.x - p.x) / s.x, (screenPoint.y - p.y) / s.y);
            return true;
        }
    }
}
