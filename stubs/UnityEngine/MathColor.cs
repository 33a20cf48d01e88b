// Stand-in for the Unity engine: Color and Color32.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// An RGBA colour with float components in [0, 1].
    /// </summary>
    public struct Color
    {
        /// <summary>Red component.</summary>
        public float r;
        /// <summary>Green component.</summary>
        public float g;
        /// <summary>Blue component.</summary>
        public float b;
        /// <summary>Alpha component.</summary>
        public float a;

        /// <summary>
        /// Creates a colour from its components.
        /// </summary>
        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        /// <summary>
        /// Creates an opaque colour (alpha 1).
        /// </summary>
        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = 1f;
        }

        /// <summary>Solid red.</summary>
        public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
        /// <summary>Solid green.</summary>
        public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
        /// <summary>Solid blue.</summary>
        public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
        /// <summary>Solid white.</summary>
        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        /// <summary>Solid black.</summary>
        public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
        /// <summary>Unity's yellow.</summary>
        public static Color yellow { get { return new Color(1f, 0.921568632f, 0.0156862754f, 1f); } }
        /// <summary>Solid cyan.</summary>
        public static Color cyan { get { return new Color(0f, 1f, 1f, 1f); } }
        /// <summary>Solid magenta.</summary>
        public static Color magenta { get { return new Color(1f, 0f, 1f, 1f); } }
        /// <summary>Middle grey.</summary>
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
        /// <summary>Middle grey.</summary>
        public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
        /// <summary>Fully transparent black.</summary>
        public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }

        /// <summary>
        /// Linear interpolation between two colours, t clamped to [0, 1].
        /// </summary>
        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        /// <summary>Adds two colours component-wise.</summary>
        public static Color operator +(Color a, Color b) { return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a); }
        /// <summary>Subtracts two colours component-wise.</summary>
        public static Color operator -(Color a, Color b) { return new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a); }
        /// <summary>Multiplies two colours component-wise.</summary>
        public static Color operator *(Color a, Color b) { return new Color(a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a); }
        /// <summary>Multiplies every component by a number.</summary>
        public static Color operator *(Color a, float f) { return new Color(a.r * f, a.g * f, a.b * f, a.a * f); }
        /// <summary>Multiplies every component by a number.</summary>
        public static Color operator *(float f, Color a) { return new Color(a.r * f, a.g * f, a.b * f, a.a * f); }
        /// <summary>Divides every component by a number.</summary>
        public static Color operator /(Color a, float f) { return new Color(a.r / f, a.g / f, a.b / f, a.a / f); }

        /// <summary>True when the colours are approximately equal.</summary>
        public static bool operator ==(Color lhs, Color rhs)
        {
            float dr = lhs.r - rhs.r;
            float dg = lhs.g - rhs.g;
            float db = lhs.b - rhs.b;
            float da = lhs.a - rhs.a;
            return dr * dr + dg * dg + db * db + da * da < 9.99999944E-11f;
        }

        /// <summary>True when the colours are not approximately equal.</summary>
        public static bool operator !=(Color lhs, Color rhs) { return !(lhs == rhs); }

        /// <summary>Exact comparison of the components.</summary>
        public override bool Equals(object other)
        {
            if (!(other is Color))
            {
                return false;
            }
            Color c = (Color)other;
            return r.Equals(c.r) && g.Equals(c.g) && b.Equals(c.b) && a.Equals(c.a);
        }

        /// <summary>Hash of the components.</summary>
        public override int GetHashCode()
        {
            return r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ (a.GetHashCode() >> 1);
        }

        /// <summary>Formats the colour as "RGBA(r, g, b, a)" with three decimals.</summary>
        public override string ToString()
        {
            return String.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }

    /// <summary>
    /// An RGBA colour with byte components.
    /// </summary>
    public struct Color32
    {
        /// <summary>Red component.</summary>
        public byte r;
        /// <summary>Green component.</summary>
        public byte g;
        /// <summary>Blue component.</summary>
        public byte b;
        /// <summary>Alpha component.</summary>
        public byte a;

        /// <summary>
        /// Creates a colour from its components.
        /// </summary>
        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        /// <summary>Converts a float colour, clamping each component to [0, 1].</summary>
        public static implicit operator Color32(Color c)
        {
            return new Color32((byte)(Mathf.Clamp01(c.r) * 255f), (byte)(Mathf.Clamp01(c.g) * 255f), (byte)(Mathf.Clamp01(c.b) * 255f), (byte)(Mathf.Clamp01(c.a) * 255f));
        }

        /// <summary>Converts to a float colour.</summary>
        public static implicit operator Color(Color32 c)
        {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }

        /// <summary>Formats the colour as "RGBA(r, g, b, a)".</summary>
        public override string ToString()
        {
            return String.Format(CultureInfo.InvariantCulture, "RGBA({0}, {1}, {2}, {3})", r, g, b, a);
        }
    }
}
