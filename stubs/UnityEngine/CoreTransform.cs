// Stand-in for the Unity engine: Transform (hierarchy, local and world pose) and Space.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The coordinate space of a move or rotation.
    /// </summary>
    public enum Space
    {
        /// <summary>World coordinates.</summary>
        World = 0,
        /// <summary>The transform's own coordinates.</summary>
        Self = 1
    }

    /// <summary>
    /// Position, rotation and scale of a game object, and its place in the hierarchy.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Vector3 m_LocalPosition = Vector3.zero;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        internal Transform()
        {
        }

        /// <summary>
        /// The parent transform, or null. Setting it keeps the world position, rotation and scale.
        /// </summary>
        public Transform parent
        {
            get { return m_Parent; }
            set
            {
                if (ReferenceEquals(value, m_Parent))
                {
                    return;
                }
                if (value != null && value.IsChildOf(this))
                {
                    Debug.LogError("Can't make '" + name + "' a child of itself or of one of its children.");
                    return;
                }
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                Vector3 worldScale = lossyScale;
                List<GameObject> tree = new List<GameObject>();
                m_GameObject.CollectTree(tree);
                bool[] before = GameObject.ActiveStates(tree);
                SetParentRaw(value);
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = value != null ? value.lossyScale : Vector3.one;
                m_LocalScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
                GameObject.ApplyActivation(tree, before);
            }
        }

        static float Divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        /// <summary>
        /// Changes the parent without changing the local values.
        /// </summary>
        internal void SetParentRaw(Transform value)
        {
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
            }
            m_Parent = value;
            if (value != null)
            {
                value.m_Children.Add(this);
            }
        }

        /// <summary>The topmost transform of the hierarchy (itself when it has no parent).</summary>
        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_Parent != null)
                {
                    t = t.m_Parent;
                }
                return t;
            }
        }

        /// <summary>The number of children.</summary>
        public int childCount
        {
            get { return m_Children.Count; }
        }

        /// <summary>
        /// The number of children (old name of childCount).
        /// </summary>
        public int GetChildCount()
        {
            return m_Children.Count;
        }

        /// <summary>
        /// The child at the index.
        /// </summary>
        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        /// <summary>
        /// The child (active or not) at a path of names such as "Body/Head", or null.
        /// </summary>
        public Transform Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            string[] parts = name.Split('/');
            Transform t = this;
            for (int p = 0; p < parts.Length && t != null; p++)
            {
                if (parts[p].Length == 0)
                {
                    continue;
                }
                Transform found = null;
                for (int i = 0; i < t.m_Children.Count; i++)
                {
                    if (t.m_Children[i].m_GameObject.m_Name == parts[p])
                    {
                        found = t.m_Children[i];
                        break;
                    }
                }
                t = found;
            }
            return t;
        }

        /// <summary>
        /// The child at a path of names (old name of Find).
        /// </summary>
        public Transform FindChild(string name)
        {
            return Find(name);
        }

        /// <summary>
        /// True when this transform is the given one or lies below it.
        /// </summary>
        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.m_Parent)
            {
                if (ReferenceEquals(t, parent))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The children, as a copy taken when the loop starts.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return m_Children.ToArray().GetEnumerator();
        }

        /// <summary>The position relative to the parent.</summary>
        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        /// <summary>The rotation relative to the parent.</summary>
        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        /// <summary>The scale relative to the parent.</summary>
        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        /// <summary>The position in world space.</summary>
        public Vector3 position
        {
            get { return m_Parent != null ? m_Parent.TransformPoint(m_LocalPosition) : m_LocalPosition; }
            set { m_LocalPosition = m_Parent != null ? m_Parent.InverseTransformPoint(value) : value; }
        }

        /// <summary>The rotation in world space.</summary>
        public Quaternion rotation
        {
            get { return m_Parent != null ? m_Parent.rotation * m_LocalRotation : m_LocalRotation; }
            set { m_LocalRotation = m_Parent != null ? Quaternion.Inverse(m_Parent.rotation) * value : value; }
        }

        /// <summary>The world rotation as Euler angles in degrees.</summary>
        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        /// <summary>The local rotation as Euler angles in degrees.</summary>
        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { m_LocalRotation = Quaternion.Euler(value); }
        }

        /// <summary>The scale in world space (approximate under rotated, non-uniform parents).</summary>
        public Vector3 lossyScale
        {
            get { return m_Parent != null ? Vector3.Scale(m_Parent.lossyScale, m_LocalScale) : m_LocalScale; }
        }

        /// <summary>The blue axis (z) in world space.</summary>
        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        /// <summary>The green axis (y) in world space.</summary>
        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
        }

        /// <summary>The red axis (x) in world space.</summary>
        public Vector3 right
        {
            get { return rotation * Vector3.right; }
            set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
        }

        /// <summary>
        /// A point from local space to world space.
        /// </summary>
        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = m_LocalRotation * Vector3.Scale(m_LocalScale, position) + m_LocalPosition;
            return m_Parent != null ? m_Parent.TransformPoint(p) : p;
        }

        /// <summary>
        /// A point from local space to world space.
        /// </summary>
        public Vector3 TransformPoint(float x, float y, float z)
        {
            return TransformPoint(new Vector3(x, y, z));
        }

        /// <summary>
        /// A point from world space to local space.
        /// </summary>
        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = m_Parent != null ? m_Parent.InverseTransformPoint(position) : position;
            p = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
            return new Vector3(Divide(p.x, m_LocalScale.x), Divide(p.y, m_LocalScale.y), Divide(p.z, m_LocalScale.z));
        }

        /// <summary>
        /// A point from world space to local space.
        /// </summary>
        public Vector3 InverseTransformPoint(float x, float y, float z)
        {
            return InverseTransformPoint(new Vector3(x, y, z));
        }

        /// <summary>
        /// A direction from local space to world space (rotation only).
        /// </summary>
        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        /// <summary>
        /// A direction from local space to world space (rotation only).
        /// </summary>
        public Vector3 TransformDirection(float x, float y, float z)
        {
            return TransformDirection(new Vector3(x, y, z));
        }

        /// <summary>
        /// A direction from world space to local space (rotation only).
        /// </summary>
        public Vector3 InverseTransformDirection(Vector3 direction)
        {
            return Quaternion.Inverse(rotation) * direction;
        }

        /// <summary>
        /// A direction from world space to local space (rotation only).
        /// </summary>
        public Vector3 InverseTransformDirection(float x, float y, float z)
        {
            return InverseTransformDirection(new Vector3(x, y, z));
        }

        /// <summary>
        /// Moves by a vector in the transform's own space.
        /// </summary>
        public void Translate(Vector3 translation)
        {
            Translate(translation, Space.Self);
        }

        /// <summary>
        /// Moves by a vector in the given space.
        /// </summary>
        public void Translate(Vector3 translation, Space relativeTo)
        {
            if (relativeTo == Space.World)
            {
                position = position + translation;
            }
            else
            {
                position = position + TransformDirection(translation);
            }
        }

        /// <summary>
        /// Moves by x, y, z in the transform's own space.
        /// </summary>
        public void Translate(float x, float y, float z)
        {
            Translate(new Vector3(x, y, z), Space.Self);
        }

        /// <summary>
        /// Moves by x, y, z in the given space.
        /// </summary>
        public void Translate(float x, float y, float z, Space relativeTo)
        {
            Translate(new Vector3(x, y, z), relativeTo);
        }

        /// <summary>
        /// Moves by a vector in the space of another transform (world space when it is null).
        /// </summary>
        public void Translate(Vector3 translation, Transform relativeTo)
        {
            if (relativeTo != null)
            {
                position = position + relativeTo.TransformDirection(translation);
            }
            else
            {
                position = position + translation;
            }
        }

        /// <summary>
        /// Moves by x, y, z in the space of another transform.
        /// </summary>
        public void Translate(float x, float y, float z, Transform relativeTo)
        {
            Translate(new Vector3(x, y, z), relativeTo);
        }

        /// <summary>
        /// Rotates by Euler angles (degrees) in the transform's own space.
        /// </summary>
        public void Rotate(Vector3 eulerAngles)
        {
            Rotate(eulerAngles, Space.Self);
        }

        /// <summary>
        /// Rotates by Euler angles (degrees) in the given space.
        /// </summary>
        public void Rotate(Vector3 eulerAngles, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulerAngles);
            if (relativeTo == Space.Self)
            {
                m_LocalRotation = m_LocalRotation * q;
            }
            else
            {
                rotation = q * rotation;
            }
        }

        /// <summary>
        /// Rotates by Euler angles (degrees) in the transform's own space.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self);
        }

        /// <summary>
        /// Rotates by Euler angles (degrees) in the given space.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
        }

        /// <summary>
        /// Rotates by an angle (degrees) about an axis of the transform's own space.
        /// </summary>
        public void Rotate(Vector3 axis, float angle)
        {
            Rotate(axis, angle, Space.Self);
        }

        /// <summary>
        /// Rotates by an angle (degrees) about an axis of the given space.
        /// </summary>
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            if (relativeTo == Space.Self)
            {
                m_LocalRotation = m_LocalRotation * q;
            }
            else
            {
                rotation = q * rotation;
            }
        }

        /// <summary>
        /// Rotates about an axis through a world point by an angle in degrees (position and rotation).
        /// </summary>
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        /// <summary>
        /// Rotates about a world axis through the transform's position by an angle in radians (old API).
        /// </summary>
        public void RotateAround(Vector3 axis, float angle)
        {
            rotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis) * rotation;
        }

        /// <summary>
        /// Rotates about an axis of the transform's own space by an angle in radians (old API).
        /// </summary>
        public void RotateAroundLocal(Vector3 axis, float angle)
        {
            m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis);
        }

        /// <summary>
        /// Turns the forward axis toward a transform, keeping up toward world up.
        /// </summary>
        public void LookAt(Transform target)
        {
            if (target != null)
            {
                LookAt(target.position, Vector3.up);
            }
        }

        /// <summary>
        /// Turns the forward axis toward a transform, keeping up toward worldUp.
        /// </summary>
        public void LookAt(Transform target, Vector3 worldUp)
        {
            if (target != null)
            {
                LookAt(target.position, worldUp);
            }
        }

        /// <summary>
        /// Turns the forward axis toward a world point, keeping up toward world up.
        /// </summary>
        public void LookAt(Vector3 worldPosition)
        {
            LookAt(worldPosition, Vector3.up);
        }

        /// <summary>
        /// Turns the forward axis toward a world point, keeping up toward worldUp.
        /// </summary>
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 direction = worldPosition - position;
            if (direction.sqrMagnitude > 1e-10f)
            {
                rotation = Quaternion.LookRotation(direction, worldUp);
            }
        }
    }
}
