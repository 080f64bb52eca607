// Stand-in for the Unity engine's Transform: hierarchy and positions, no rotation maths.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Transform m_parent;
        readonly List<Transform> m_children = new List<Transform>();
        Vector3 m_localPosition, m_localScale = Vector3.one, m_localEuler;

        public Transform parent { get => m_parent; set => SetParent(value, true); }
        public Transform root => m_parent == null ? this : m_parent.root;
        public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();

        public void SetParent(Transform parent) => SetParent(parent, true);
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == m_parent) return;
            Vector3 pos = position, scale = lossyScale, euler = eulerAngles;
            m_parent?.m_children.Remove(this);
            m_parent = parent;
            if (parent != null)
            {
                parent.m_children.Add(this);
                gameObject.SetScene(parent.root.gameObject.m_scene);
            }
            if (worldPositionStays)
            {
                position = pos;
                eulerAngles = euler;
                var ps = parent == null ? Vector3.one : parent.lossyScale;
                m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            StandInEngine.RefreshTree(gameObject);
        }

        internal void Detach() { m_parent?.m_children.Remove(this); m_parent = null; }
        internal void CopyLocalTo(Transform t) { t.m_localPosition = m_localPosition; t.m_localScale = m_localScale; t.m_localEuler = m_localEuler; }
        static float Div(float a, float b) => b == 0f ? a : a / b;

        public Vector3 localPosition { get => m_localPosition; set => m_localPosition = value; }
        public Vector3 localScale { get => m_localScale; set => m_localScale = value; }
        public Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);
        public Vector3 position
        {
            // World position adds the local offset scaled by the parent's lossy scale and ignores
            // the parent's rotation, unlike Unity, which also rotates the offset by the parent's
            // rotation.
            get => m_parent == null ? m_localPosition : m_parent.position + Vector3.Scale(m_localPosition, m_parent.lossyScale);
            set
            {
                if (m_parent == null) { m_localPosition = value; return; }
                Vector3 d = value - m_parent.position, s = m_parent.lossyScale;
                m_localPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
            }
        }
        public Vector3 localEulerAngles { get => m_localEuler; set => m_localEuler = value; }
        public Vector3 eulerAngles
        {
            // World Euler angles are the plain sum of parent and local angles in this stub, while
            // Unity composes the rotations as quaternions, so the results differ once rotations
            // mix axes.
            get => m_parent == null ? m_localEuler : m_parent.eulerAngles + m_localEuler;
            set => m_localEuler = m_parent == null ? value : value - m_parent.eulerAngles;
        }
        public Quaternion localRotation { get => Quaternion.Euler(localEulerAngles); set => localEulerAngles = value.eulerAngles; }
        public Quaternion rotation { get => Quaternion.Euler(eulerAngles); set => eulerAngles = value.eulerAngles; }

        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
                if ((t = t.m_children.FirstOrDefault(c => c.name == part)) == null) return null;
            return t;
        }
    }
}

