// Stand-in for UnityEngine.Transform and RectTransform: the hierarchy and local/world poses (no scale).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        [SerializeField] internal Vector3 m_LocalPosition;
        [SerializeField] internal Quaternion m_LocalRotation = Quaternion.identity;

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public Transform parent { get { return m_Parent; } }
        public Transform root { get { return m_Parent ? m_Parent.root : this; } }

        public Vector3 position
        {
            get { return m_Parent ? m_Parent.TransformPoint(m_LocalPosition) : m_LocalPosition; }
            set { m_LocalPosition = m_Parent ? m_Parent.InverseTransformPoint(value) : value; }
        }
        public Quaternion rotation
        {
            get { return m_Parent ? m_Parent.rotation * m_LocalRotation : m_LocalRotation; }
            set { m_LocalRotation = m_Parent ? Quaternion.Inverse(m_Parent.rotation) * value : value; }
        }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Matrix4x4 worldToLocalMatrix { get { return Matrix4x4.TRS(position, rotation, Vector3.one).inverse; } }

        /// <summary>
        /// Ignores scale, unlike Unity's TransformPoint, which also applies the lossy scale;
        /// InverseTransformPoint and worldToLocalMatrix here skip it as well.
        /// </summary>
        public Vector3 TransformPoint(Vector3 position) { return this.position + rotation * position; }
        public Vector3 InverseTransformPoint(Vector3 position) { return Quaternion.Inverse(rotation) * (position - this.position); }

        public void LookAt(Transform target) { LookAt(target.position); }
        public void LookAt(Vector3 worldPosition)
        {
            var dir = worldPosition - position;
            if (dir.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(dir, Vector3.up);
        }

        public void SetParent(Transform parent) { SetParent(parent, true); }
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            if (m_Parent) m_Parent.m_Children.Remove(this);
            m_Parent = parent;
            if (parent) parent.m_Children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
        }
    }

    public class RectTransform : Transform
    {
        [SerializeField] Vector2 m_AnchorMin, m_AnchorMax = new Vector2(1f, 1f);
        public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
    }
}
