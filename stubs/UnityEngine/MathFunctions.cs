// Stand-in for the Unity engine: Mathf (float maths helpers).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Float maths helpers with Unity's definitions.
    /// </summary>
    public static class Mathf
    {
        /// <summary>The number pi.</summary>
        public const float PI = 3.14159274f;
        /// <summary>Positive infinity.</summary>
        public const float Infinity = float.PositiveInfinity;
        /// <summary>Negative infinity.</summary>
        public const float NegativeInfinity = float.NegativeInfinity;
        /// <summary>Degrees to radians conversion factor.</summary>
        public const float Deg2Rad = 0.0174532924f;
        /// <summary>Radians to degrees conversion factor.</summary>
        public const float Rad2Deg = 57.29578f;
        /// <summary>The smallest positive float.</summary>
        public const float Epsilon = float.Epsilon;

        /// <summary>Absolute value.</summary>
        public static float Abs(float f) { return Math.Abs(f); }
        /// <summary>Absolute value.</summary>
        public static int Abs(int value) { return Math.Abs(value); }

        /// <summary>The larger of two values.</summary>
        public static float Max(float a, float b) { return a > b ? a : b; }
        /// <summary>The larger of two values.</summary>
        public static int Max(int a, int b) { return a > b ? a : b; }

        /// <summary>The largest of the values (0 when there are none).</summary>
        public static float Max(params float[] values)
        {
            if (values.Length == 0)
            {
                return 0f;
            }
            float m = values[0];
            for (int i = 1; i < values.Length; i++)
            {
                if (values[i] > m)
                {
                    m = values[i];
                }
            }
            return m;
        }

        /// <summary>The smaller of two values.</summary>
        public static float Min(float a, float b) { return a < b ? a : b; }
        /// <summary>The smaller of two values.</summary>
        public static int Min(int a, int b) { return a < b ? a : b; }

        /// <summary>The smallest of the values (0 when there are none).</summary>
        public static float Min(params float[] values)
        {
            if (values.Length == 0)
            {
                return 0f;
            }
            float m = values[0];
            for (int i = 1; i < values.Length; i++)
            {
                if (values[i] < m)
                {
                    m = values[i];
                }
            }
            return m;
        }

        /// <summary>Limits value to [min, max].</summary>
        public static float Clamp(float value, float min, float max)
        {
            if (value < min)
            {
                value = min;
            }
            else if (value > max)
            {
                value = max;
            }
            return value;
        }

        /// <summary>Limits value to [min, max].</summary>
        public static int Clamp(int value, int min, int max)
        {
            if (value < min)
            {
                value = min;
            }
            else if (value > max)
            {
                value = max;
            }
            return value;
        }

        /// <summary>Limits value to [0, 1].</summary>
        public static float Clamp01(float value)
        {
            if (value < 0f)
            {
                return 0f;
            }
            if (value > 1f)
            {
                return 1f;
            }
            return value;
        }

        /// <summary>Linear interpolation from a to b, t clamped to [0, 1].</summary>
        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp01(t);
        }

        /// <summary>Like Lerp, for angles in degrees: it goes the short way round.</summary>
        public static float LerpAngle(float a, float b, float t)
        {
            float delta = Repeat(b - a, 360f);
            if (delta > 180f)
            {
                delta -= 360f;
            }
            return a + delta * Clamp01(t);
        }

        /// <summary>Moves current towards target by at most maxDelta.</summary>
        public static float MoveTowards(float current, float target, float maxDelta)
        {
            if (Math.Abs(target - current) <= maxDelta)
            {
                return target;
            }
            return current + Sign(target - current) * maxDelta;
        }

        /// <summary>Spring-damper that moves current towards target over about smoothTime seconds, using Time.deltaTime.</summary>
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
        {
            return SmoothDamp(current, target, ref currentVelocity, smoothTime, Infinity, Time.deltaTime);
        }

        /// <summary>Spring-damper that moves current towards target over about smoothTime seconds, using Time.deltaTime.</summary>
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed)
        {
            return SmoothDamp(current, target, ref currentVelocity, smoothTime, maxSpeed, Time.deltaTime);
        }

        /// <summary>Spring-damper that moves current towards target over about smoothTime seconds.</summary>
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
        {
            smoothTime = Max(0.0001f, smoothTime);
            float omega = 2f / smoothTime;
            float x = omega * deltaTime;
            float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            float change = current - target;
            float originalTarget = target;
            float maxChange = maxSpeed * smoothTime;
            change = Clamp(change, -maxChange, maxChange);
            target = current - change;
            float temp = (currentVelocity + omega * change) * deltaTime;
            currentVelocity = (currentVelocity - omega * temp) * exp;
            float output = target + (change + temp) * exp;
            if (originalTarget - current > 0f == output > originalTarget)
            {
                output = originalTarget;
                currentVelocity = deltaTime > 0f ? (output - originalTarget) / deltaTime : 0f;
            }
            return output;
        }

        /// <summary>Shortest difference between two angles in degrees, in (-180, 180].</summary>
        public static float DeltaAngle(float current, float target)
        {
            float delta = Repeat(target - current, 360f);
            if (delta > 180f)
            {
                delta -= 360f;
            }
            return delta;
        }

        /// <summary>Largest whole number not above f.</summary>
        public static float Floor(float f) { return (float)Math.Floor(f); }
        /// <summary>Smallest whole number not below f, as an int.</summary>
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        /// <summary>Nearest whole number (halves go to the even one).</summary>
        public static float Round(float f) { return (float)Math.Round(f); }

        /// <summary>1 when f is positive or zero, -1 when negative.</summary>
        public static float Sign(float f) { return f >= 0f ? 1f : -1f; }

        /// <summary>Wraps t into [0, length).</summary>
        public static float Repeat(float t, float length)
        {
            return Clamp(t - Floor(t / length) * length, 0f, length);
        }

        /// <summary>Moves t back and forth between 0 and length.</summary>
        public static float PingPong(float t, float length)
        {
            t = Repeat(t, length * 2f);
            return length - Math.Abs(t - length);
        }

        /// <summary>Square root.</summary>
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        /// <summary>f raised to the power p.</summary>
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
        /// <summary>Sine of an angle in radians.</summary>
        public static float Sin(float f) { return (float)Math.Sin(f); }
        /// <summary>Cosine of an angle in radians.</summary>
        public static float Cos(float f) { return (float)Math.Cos(f); }
        /// <summary>Tangent of an angle in radians.</summary>
        public static float Tan(float f) { return (float)Math.Tan(f); }
        /// <summary>Arc-sine in radians.</summary>
        public static float Asin(float f) { return (float)Math.Asin(f); }
        /// <summary>Arc-cosine in radians.</summary>
        public static float Acos(float f) { return (float)Math.Acos(f); }
        /// <summary>Arc-tangent in radians.</summary>
        public static float Atan(float f) { return (float)Math.Atan(f); }
        /// <summary>Angle in radians of the point (x, y).</summary>
        public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
        /// <summary>e raised to the power power.</summary>
        public static float Exp(float power) { return (float)Math.Exp(power); }
        /// <summary>Natural logarithm.</summary>
        public static float Log(float f) { return (float)Math.Log(f); }
        /// <summary>Logarithm of f in base p.</summary>
        public static float Log(float f, float p) { return (float)Math.Log(f, p); }

    }
}
