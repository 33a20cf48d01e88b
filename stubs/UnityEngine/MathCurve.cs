// Stand-in for the Unity engine: AnimationCurve and Keyframe.
using System;

namespace UnityEngine
{
    /// <summary>
    /// One key of an AnimationCurve: a value at a time and the slopes on either side.
    /// </summary>
    public struct Keyframe
    {
        /// <summary>Time of the key.</summary>
        public float time;
        /// <summary>Value at that time.</summary>
        public float value;
        /// <summary>Slope coming into the key.</summary>
        public float inTangent;
        /// <summary>Slope leaving the key.</summary>
        public float outTangent;

        /// <summary>
        /// Creates a key with flat tangents.
        /// </summary>
        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
            this.inTangent = 0f;
            this.outTangent = 0f;
        }

        /// <summary>
        /// Creates a key with the given tangents.
        /// </summary>
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    /// <summary>
    /// A curve through keys, evaluated with Hermite interpolation and clamped outside the keys.
    /// </summary>
    [Serializable]
    public class AnimationCurve
    {
        private Keyframe[] m_Keys;

        /// <summary>
        /// Creates a curve from the keys (sorted by time).
        /// </summary>
        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        /// <summary>
        /// Creates an empty curve.
        /// </summary>
        public AnimationCurve()
        {
            m_Keys = new Keyframe[0];
        }

        /// <summary>
        /// A copy of the keys; setting it replaces them (they are sorted by time).
        /// </summary>
        public Keyframe[] keys
        {
            get { return (Keyframe[])m_Keys.Clone(); }
            set
            {
                m_Keys = value != null ? (Keyframe[])value.Clone() : new Keyframe[0];
                Array.Sort(m_Keys, CompareTime);
            }
        }

        /// <summary>Number of keys.</summary>
        public int length
        {
            get { return m_Keys.Length; }
        }

        /// <summary>
        /// The value of the curve at time: the first or last key's value outside the keys,
        /// Hermite interpolation between them (a key with an infinite tangent holds its value).
        /// An empty curve gives 0.
        /// </summary>
        public float Evaluate(float time)
        {
            int n = m_Keys.Length;
            if (n == 0)
            {
                return 0f;
            }
            if (n == 1 || time <= m_Keys[0].time)
            {
                return m_Keys[0].value;
            }
            if (time >= m_Keys[n - 1].time)
            {
                return m_Keys[n - 1].value;
            }
            int i = 0;
            while (i < n - 2 && time >= m_Keys[i + 1].time)
            {
                i++;
            }
            Keyframe k0 = m_Keys[i];
            Keyframe k1 = m_Keys[i + 1];
            float dt = k1.time - k0.time;
            if (dt <= 0f)
            {
                return k1.value;
            }
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
            {
                return k0.value;
            }
            float s = (time - k0.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
        }

        /// <summary>
        /// Adds a key at time with smooth tangents (the slope between its neighbours).
        /// Returns its index, or -1 when a key already sits at that time.
        /// </summary>
        public int AddKey(float time, float value)
        {
            int index = AddKey(new Keyframe(time, value));
            if (index < 0)
            {
                return index;
            }
            int n = m_Keys.Length;
            if (n > 1)
            {
                Keyframe before = m_Keys[index > 0 ? index - 1 : index];
                Keyframe after = m_Keys[index < n - 1 ? index + 1 : index];
                float slope = after.time != before.time ? (after.value - before.value) / (after.time - before.time) : 0f;
                m_Keys[index].inTangent = slope;
                m_Keys[index].outTangent = slope;
            }
            return index;
        }

        /// <summary>
        /// Adds a key, keeping the keys sorted by time. Returns its index, or -1 when a key
        /// already sits at that time.
        /// </summary>
        public int AddKey(Keyframe key)
        {
            int index = 0;
            while (index < m_Keys.Length && m_Keys[index].time < key.time)
            {
                index++;
            }
            if (index < m_Keys.Length && m_Keys[index].time == key.time)
            {
                return -1;
            }
            Keyframe[] grown = new Keyframe[m_Keys.Length + 1];
            Array.Copy(m_Keys, 0, grown, 0, index);
            grown[index] = key;
            Array.Copy(m_Keys, index, grown, index + 1, m_Keys.Length - index);
            m_Keys = grown;
            return index;
        }

        static int CompareTime(Keyframe a, Keyframe b)
        {
            return a.time.CompareTo(b.time);
        }
    }
}
