// Stand-in for UnityEngine.Transform and RectTransform (Unity engine): only the members this
// project calls. The maths is plain: world position = parent's world position + local position;
// rotation and scale are held as set (not combined with the parent's).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        private Vector3 m_LocalPosition;
        private Quaternion m_Rotation = Quaternion.identity;
        private Vector3 m_LocalScale = Vector3.one;

        protected Transform()
        {
        }

        public Transform parent
        {
            get { return m_Parent; }
        }

        internal Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_Parent != null)
                    t = t.m_Parent;
                return t;
            }
        }

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.position + m_LocalPosition; }
            set { m_LocalPosition = m_Parent == null ? value : value - m_Parent.position; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Quaternion rotation
        {
            get { return m_Rotation; }
            set { m_Rotation = value; }
        }

        public Vector3 eulerAngles
        {
            get { return m_Rotation.eulerAngles; }
            set { m_Rotation = Quaternion.Euler(value); }
        }

        public void Rotate(Vector3 axis, float angle)
        {
            m_Rotation = m_Rotation * Quaternion.AngleAxis(angle, axis);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            // This only subtracts this transform's world position. Unity also undoes the
            // transform's rotation and scale, so results differ from Unity once those are not
            // identity and one.
            return position - this.position;
        }

        public int childCount
        {
            get { return m_Children.Count; }
        }

        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_Parent))
                return;
            for (Transform t = p; t != null; t = t.m_Parent)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("Cannot make a Transform the parent of itself or of one of its parents.");
                    return;
                }
            }
            Vector3 world = position;
            int scene = gameObject.SceneHandle;
            if (m_Parent != null)
                m_Parent.m_Children.Remove(this);
            m_Parent = p;
            if (p != null)
                p.m_Children.Add(this);
            else
                gameObject.m_Scene = scene;
            if (worldPositionStays)
                position = world;
            EngineWorld.RefreshActive(gameObject);
        }

        internal virtual void CopyLocalFrom(Transform other)
        {
            m_LocalPosition = other.m_LocalPosition;
            m_Rotation = other.m_Rotation;
            m_LocalScale = other.m_LocalScale;
        }

        public IEnumerator GetEnumerator()
        {
            // This enumerates a copy of the child list, so reparenting children inside the loop
            // still visits each of them. Unity's enumerator reads children by index and skips some
            // in that case.
            return new List<Transform>(m_Children).GetEnumerator();
        }
    }

    // anchoredPosition is the local position's x and y (anchors are not modelled).
    public sealed class RectTransform : Transform
    {
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);

        private RectTransform()
        {
        }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        internal override void CopyLocalFrom(Transform other)
        {
            base.CopyLocalFrom(other);
            RectTransform r = other as RectTransform;
            if (r != null)
                m_SizeDelta = r.m_SizeDelta;
        }
    }
}
