// Stand-in for Unity's Transform and RectTransform: an ordered hierarchy with local position,
// scale and euler angles. World position = parent position + parent scale x local position;
// rotation does not move children. Not Unity itself.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [SerializeField] Vector3 m_LocalPosition;
        [SerializeField] Vector3 m_LocalScale = Vector3.one;
        [SerializeField] Vector3 m_LocalEulerAngles;
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal List<Transform> m_Children = new List<Transform>();

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Vector3 localEulerAngles { get => m_LocalEulerAngles; set => m_LocalEulerAngles = value; }
        /// <summary>
        /// This gets and sets the local angles and ignores every parent. In Unity eulerAngles is
        /// the world rotation.
        /// </summary>
        public Vector3 eulerAngles { get => m_LocalEulerAngles; set => m_LocalEulerAngles = value; }

        public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

        public Vector3 position
        {
            get => m_Parent == null ? m_LocalPosition : m_Parent.position + Vector3.Scale(m_Parent.lossyScale, m_LocalPosition);
            set => m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
        }

        /// <summary>World point into this transform's local space; an axis scaled to zero maps to 0.</summary>
        public Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 d = world - position, s = lossyScale;
            return new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Transform parent
        {
            get => m_Parent;
            set => SetParent(value);
        }

        public Transform root => m_Parent == null ? this : m_Parent.root;
        public int childCount => m_Children.Count;
        public Transform GetChild(int index) => m_Children[index];

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            if (newParent == m_Parent) return;
            Vector3 world = position, scale = lossyScale;
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            else Engine.roots.Remove(gameObject);
            m_Parent = newParent;
            if (newParent != null) newParent.m_Children.Add(this);
            else if (!gameObject.m_IsAsset) Engine.roots.Add(gameObject);
            if (worldPositionStays)
            {
                position = world;
                Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
                m_LocalScale = new Vector3(ps.x == 0 ? m_LocalScale.x : scale.x / ps.x, ps.y == 0 ? m_LocalScale.y : scale.y / ps.y, ps.z == 0 ? m_LocalScale.z : scale.z / ps.z);
            }
            Engine.RefreshTree(gameObject);
        }

        public int GetSiblingIndex() => m_Parent == null ? Engine.roots.IndexOf(gameObject) : m_Parent.m_Children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            // Root objects keep their order here. Unity reorders root objects within the scene as
            // well.
            if (m_Parent == null) return;
            m_Parent.m_Children.Remove(this);
            m_Parent.m_Children.Insert(Math.Clamp(index, 0, m_Parent.m_Children.Count), this);
        }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        /// <summary>Finds a descendant by name or path ("a/b"), inactive ones included.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.m_Children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        [SerializeField] Vector2 m_SizeDelta = new Vector2(1, 1);
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }

        /// <summary>True when the world point lies in the rectangle sizeDelta x scale around the position.</summary>
        public bool Contains(Vector3 world)
        {
            Vector3 p = position, s = lossyScale;
            return Math.Abs(world.x - p.x) <= Math.Abs(m_SizeDelta.x * s.x) / 2 && Math.Abs(world.y - p.y) <= Math.Abs(m_SizeDelta.y * s.y) / 2;
        }
    }
}
