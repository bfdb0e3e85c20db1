// Stand-in for Unity (UnityEngine): Transform, a node's place in the hierarchy and its position, rotation and scale as plain values.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 m_LocalPosition = Vector3.zero;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        internal Transform()
        {
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count)
            {
                throw new IndexOutOfRangeException("Transform child out of bounds");
            }
            return children[index];
        }

        public int GetSiblingIndex()
        {
            if (m_Parent != null)
            {
                return m_Parent.children.IndexOf(this);
            }
            return EngineLoop.roots.IndexOf(m_GameObject);
        }

        public void SetAsLastSibling()
        {
            if (m_Parent != null)
            {
                m_Parent.children.Remove(this);
                m_Parent.children.Add(this);
            }
            else if (EngineLoop.roots.Remove(m_GameObject))
            {
                EngineLoop.roots.Add(m_GameObject);
            }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, m_Parent))
            {
                return;
            }
            for (Transform t = parent; t != null; t = t.m_Parent)
            {
                if (t == this)
                {
                    Debug.LogError("SetParent: a transform can't be its own ancestor (" + name + ")");
                    return;
                }
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            bool was = m_GameObject.activeInHierarchy;
            Relink(parent);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = m_Parent == null ? Vector3.one : m_Parent.lossyScale;
                // This divides the world scale by the parent's lossyScale axis by axis. Under a
                // rotated parent with non-uniform scale, the local scale can therefore come out
                // differently than in Unity.
                m_LocalScale = new Vector3(Div(worldScale.x, parentScale.x), Div(worldScale.y, parentScale.y), Div(worldScale.z, parentScale.z));
            }
            EngineLoop.ActivityChanged(m_GameObject, was);
        }

        // Moves this node under parent (or to the scene's roots) without any callback.
        internal void Relink(Transform parent)
        {
            if (m_Parent != null)
            {
                m_Parent.children.Remove(this);
            }
            else
            {
                EngineLoop.roots.Remove(m_GameObject);
            }
            m_Parent = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            else if (!m_GameObject.destroyed)
            {
                EngineLoop.roots.Add(m_GameObject);
            }
        }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++)
            {
                yield return children[i];
            }
        }

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.LocalToWorld(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.WorldToLocal(value); }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : Multiply(m_Parent.rotation, m_LocalRotation); }
            set { m_LocalRotation = m_Parent == null ? value : Multiply(Inverse(m_Parent.rotation), value); }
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

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        /// <summary>
        /// Unlike Unity, where lossyScale is public, it is internal here. It multiplies the local
        /// scales down the chain axis by axis and ignores rotation. Unity accounts for rotation
        /// when a parent's scale is non-uniform.
        /// </summary>
        internal Vector3 lossyScale
        {
            get
            {
                Vector3 parentScale = m_Parent == null ? Vector3.one : m_Parent.lossyScale;
                return new Vector3(parentScale.x * m_LocalScale.x, parentScale.y * m_LocalScale.y, parentScale.z * m_LocalScale.z);
            }
        }

        // Turns by the given angles (degrees) around this transform's own axes.
        public void Rotate(Vector3 eulers)
        {
            m_LocalRotation = Multiply(m_LocalRotation, Quaternion.Euler(eulers));
        }

        // Points the forward (z) axis at worldPosition, keeping up as close to world up as it can.
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction.magnitude < 1e-6f)
            {
                return;
            }
            rotation = Quaternion.LookRotation(direction, Vector3.up);
        }

        private Vector3 LocalToWorld(Vector3 point)
        {
            Vector3 scaled = new Vector3(point.x * m_LocalScale.x, point.y * m_LocalScale.y, point.z * m_LocalScale.z);
            Vector3 p = m_LocalPosition + Rotate(m_LocalRotation, scaled);
            return m_Parent == null ? p : m_Parent.LocalToWorld(p);
        }

        private Vector3 WorldToLocal(Vector3 point)
        {
            Vector3 p = m_Parent == null ? point : m_Parent.WorldToLocal(point);
            Vector3 unrotated = Rotate(Inverse(m_LocalRotation), p - m_LocalPosition);
            return new Vector3(Div(unrotated.x, m_LocalScale.x), Div(unrotated.y, m_LocalScale.y), Div(unrotated.z, m_LocalScale.z));
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        private static Quaternion Multiply(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        private static Quaternion Inverse(Quaternion q)
        {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            if (n == 0f)
            {
                return Quaternion.identity;
            }
            return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }

        private static Vector3 Rotate(Quaternion q, Vector3 v)
        {
            // v + 2w(q x v) + 2(q x (q x v))
            float tx = 2f * (q.y * v.z - q.z * v.y);
            float ty = 2f * (q.z * v.x - q.x * v.z);
            float tz = 2f * (q.x * v.y - q.y * v.x);
            return new Vector3(
                v.x + q.w * tx + (q.y * tz - q.z * ty),
                v.y + q.w * ty + (q.z * tx - q.x * tz),
                v.z + q.w * tz + (q.x * ty - q.y * tx));
        }
    }
}
