// Stand-in for Unity (UnityEngine): RectTransform, a UI node's rectangle as plain values (anchors and pivot at the centre).
using System;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);

        internal RectTransform()
        {
        }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); }
            set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        // The upper right corner relative to the anchors; setting it keeps the lower left corner.
        public Vector2 offsetMax
        {
            get { return new Vector2(m_LocalPosition.x + m_SizeDelta.x * 0.5f, m_LocalPosition.y + m_SizeDelta.y * 0.5f); }
            set
            {
                float minX = m_LocalPosition.x - m_SizeDelta.x * 0.5f;
                float minY = m_LocalPosition.y - m_SizeDelta.y * 0.5f;
                m_SizeDelta = new Vector2(value.x - minX, value.y - minY);
                m_LocalPosition = new Vector3(minX + m_SizeDelta.x * 0.5f, minY + m_SizeDelta.y * 0.5f, m_LocalPosition.z);
            }
        }
    }
}
