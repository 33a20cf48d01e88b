// Stand-in for the Unity engine: Rect, Bounds, Ray and LayerMask.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// A 2D rectangle given by its corner (x, y) and its size.
    /// </summary>
    public struct Rect
    {
        /// <summary>Left edge.</summary>
        public float x;
        /// <summary>Top edge.</summary>
        public float y;
        /// <summary>Width.</summary>
        public float width;
        /// <summary>Height.</summary>
        public float height;

        /// <summary>
        /// Creates a rectangle from its corner and size.
        /// </summary>
        public Rect(float left, float top, float width, float height)
        {
            this.x = left;
            this.y = top;
            this.width = width;
            this.height = height;
        }

        /// <summary>Smallest x (same as x).</summary>
        public float xMin { get { return x; } }
        /// <summary>Largest x (x + width).</summary>
        public float xMax { get { return x + width; } }
        /// <summary>Smallest y (same as y).</summary>
        public float yMin { get { return y; } }
        /// <summary>Largest y (y + height).</summary>
        public float yMax { get { return y + height; } }
        /// <summary>Middle point of the rectangle.</summary>
        public Vector2 center { get { return new Vector2(x + width / 2f, y + height / 2f); } }

        /// <summary>
        /// True when the point lies inside (the left and top edges included, the right and bottom excluded).
        /// </summary>
        public bool Contains(Vector2 point)
        {
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }

        /// <summary>
        /// True when the point's x and y lie inside (z is ignored).
        /// </summary>
        public bool Contains(Vector3 point)
        {
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }

        /// <summary>True when the rectangles are exactly equal.</summary>
        public static bool operator ==(Rect lhs, Rect rhs)
        {
            return lhs.x == rhs.x && lhs.y == rhs.y && lhs.width == rhs.width && lhs.height == rhs.height;
        }

        /// <summary>True when the rectangles differ.</summary>
        public static bool operator !=(Rect lhs, Rect rhs) { return !(lhs == rhs); }

        /// <summary>Exact comparison.</summary>
        public override bool Equals(object other)
        {
            return other is Rect && this == (Rect)other;
        }

        /// <summary>Hash of the components.</summary>
        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1);
        }

        /// <summary>Formats the rectangle as "(x:.., y:.., width:.., height:..)".</summary>
        public override string ToString()
        {
            return String.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
        }
    }

    /// <summary>
    /// An axis-aligned box given by its center and extents (half its size).
    /// </summary>
    public struct Bounds
    {
        /// <summary>Middle point of the box.</summary>
        public Vector3 center;
        /// <summary>Half the size of the box.</summary>
        public Vector3 extents;

        /// <summary>
        /// Creates a box from its center and full size.
        /// </summary>
        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.extents = size * 0.5f;
        }

        /// <summary>Full size of the box.</summary>
        public Vector3 size { get { return extents * 2f; } }
        /// <summary>Smallest corner (center - extents).</summary>
        public Vector3 min { get { return center - extents; } }
        /// <summary>Largest corner (center + extents).</summary>
        public Vector3 max { get { return center + extents; } }

        /// <summary>
        /// Sets the box from its smallest and largest corners.
        /// </summary>
        public void SetMinMax(Vector3 min, Vector3 max)
        {
            extents = (max - min) * 0.5f;
            center = min + extents;
        }

        /// <summary>
        /// True when the point is inside the box or on its faces.
        /// </summary>
        public bool Contains(Vector3 point)
        {
            Vector3 lo = min;
            Vector3 hi = max;
            return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
        }

        /// <summary>
        /// Grows the box to include the point.
        /// </summary>
        public void Encapsulate(Vector3 point)
        {
            Vector3 lo = min;
            Vector3 hi = max;
            SetMinMax(new Vector3(Math.Min(lo.x, point.x), Math.Min(lo.y, point.y), Math.Min(lo.z, point.z)),
                new Vector3(Math.Max(hi.x, point.x), Math.Max(hi.y, point.y), Math.Max(hi.z, point.z)));
        }

        /// <summary>
        /// Grows the box to include another box.
        /// </summary>
        public void Encapsulate(Bounds bounds)
        {
            Encapsulate(bounds.min);
            Encapsulate(bounds.max);
        }

        /// <summary>
        /// Grows the box by amount along each side in total (extents by half of it).
        /// </summary>
        public void Expand(float amount)
        {
            amount *= 0.5f;
            extents += new Vector3(amount, amount, amount);
        }

        /// <summary>
        /// Grows the box by amount along each axis in total (extents by half of it).
        /// </summary>
        public void Expand(Vector3 amount)
        {
            extents += amount * 0.5f;
        }

        /// <summary>True when the boxes are approximately equal.</summary>
        public static bool operator ==(Bounds lhs, Bounds rhs) { return lhs.center == rhs.center && lhs.extents == rhs.extents; }
        /// <summary>True when the boxes differ.</summary>
        public static bool operator !=(Bounds lhs, Bounds rhs) { return !(lhs == rhs); }

        /// <summary>Exact comparison.</summary>
        public override bool Equals(object other)
        {
            if (!(other is Bounds))
            {
                return false;
            }
            Bounds b = (Bounds)other;
            return center.Equals(b.center) && extents.Equals(b.extents);
        }

        /// <summary>Hash of center and extents.</summary>
        public override int GetHashCode()
        {
            return center.GetHashCode() ^ (extents.GetHashCode() << 2);
        }

        /// <summary>Formats the box as "Center: (..), Extents: (..)".</summary>
        public override string ToString()
        {
            return String.Format("Center: {0}, Extents: {1}", center, extents);
        }
    }

    /// <summary>
    /// A half-line from an origin along a normalised direction.
    /// </summary>
    public struct Ray
    {
        private Vector3 m_Origin;
        private Vector3 m_Direction;

        /// <summary>
        /// Creates a ray; the direction is normalised.
        /// </summary>
        public Ray(Vector3 origin, Vector3 direction)
        {
            m_Origin = origin;
            m_Direction = direction.normalized;
        }

        /// <summary>Start point of the ray.</summary>
        public Vector3 origin
        {
            get { return m_Origin; }
            set { m_Origin = value; }
        }

        /// <summary>Direction of the ray (always normalised).</summary>
        public Vector3 direction
        {
            get { return m_Direction; }
            set { m_Direction = value.normalized; }
        }

        /// <summary>Formats the ray as "Origin: (..), Dir: (..)".</summary>
        public override string ToString()
        {
            return String.Format("Origin: {0}, Dir: {1}", m_Origin, m_Direction);
        }
    }

    /// <summary>
    /// A set of the 32 layers, one bit a layer.
    /// </summary>
    public struct LayerMask
    {
        private int m_Mask;

        /// <summary>The mask as an int.</summary>
        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        /// <summary>Converts a mask to its int value.</summary>
        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

        /// <summary>Makes a mask from an int value.</summary>
        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }
    }
}
