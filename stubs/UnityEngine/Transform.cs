// Part of the plain UnityEngine stand-in: UnityEngine.Transform (a real parent/child hierarchy, world values through parents).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Vector3 m_vLocalPosition;
        internal Quaternion m_qLocalRotation = Quaternion.identity;
        internal Vector3 m_vLocalScale = Vector3.one;
        internal Transform m_parent;
        internal readonly List<Transform> m_listChildren = new List<Transform>();

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get { return m_vLocalPosition; }
            set { m_vLocalPosition = value; }
        }

        public Vector3 localScale
        {
            get { return m_vLocalScale; }
            set { m_vLocalScale = value; }
        }

        public Vector3 position
        {
            get { return m_parent is null ? m_vLocalPosition : m_parent.TransformPoint(m_vLocalPosition); }
            set { m_vLocalPosition = m_parent is null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_parent is null ? m_qLocalRotation : m_parent.rotation * m_qLocalRotation; }
            set { m_qLocalRotation = m_parent is null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        /// <summary>
        /// This world scale is the component-wise product of the local scales up the chain,
        /// ignoring rotation. Unity takes lossyScale from the world matrix, so under a rotated
        /// parent with non-uniform scale the two differ.
        /// </summary>
        public Vector3 lossyScale => m_parent is null ? m_vLocalScale : Vector3.Scale(m_parent.lossyScale, m_vLocalScale);

        public Transform root => m_parent is null ? this : m_parent.root;
        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException from the list here.
        /// </summary>
        public Transform GetChild(int index) => m_listChildren[index];

        /// <summary>Setting the parent keeps the world position, rotation and scale.</summary>
        public Transform parent
        {
            get { return m_parent; }
            set
            {
                Vector3 pos = position;
                Quaternion rot = rotation;
                Vector3 scale = lossyScale;
                m_parent?.m_listChildren.Remove(this);
                m_parent = value;
                m_parent?.m_listChildren.Add(this);
                position = pos;
                rotation = rot;
                m_vLocalScale = m_parent is null ? scale : Divide(scale, m_parent.lossyScale);
            }
        }

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);
        public Vector3 InverseTransformPoint(Vector3 point) => Divide(Quaternion.Inverse(rotation) * (point - position), lossyScale);

        private static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }

        /// <summary>A child by name; "a/b" walks down.</summary>
        public Transform Find(string name)
        {
            Transform current = this;
            foreach (string part in name.Split('/'))
            {
                current = current.m_listChildren.FirstOrDefault(c => c.name == part);
                if (current is null)
                {
                    return null;
                }
            }
            return current;
        }
    }
}
