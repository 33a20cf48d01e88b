// Stand-in for the Unity engine: Matrix4x4 (transformation matrices).
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// A 4x4 transformation matrix; mRC is the element of row R and column C.
    /// </summary>
    public struct Matrix4x4
    {
        /// <summary>Row 0, column 0.</summary>
        public float m00;
        /// <summary>Row 1, column 0.</summary>
        public float m10;
        /// <summary>Row 2, column 0.</summary>
        public float m20;
        /// <summary>Row 3, column 0.</summary>
        public float m30;
        /// <summary>Row 0, column 1.</summary>
        public float m01;
        /// <summary>Row 1, column 1.</summary>
        public float m11;
        /// <summary>Row 2, column 1.</summary>
        public float m21;
        /// <summary>Row 3, column 1.</summary>
        public float m31;
        /// <summary>Row 0, column 2.</summary>
        public float m02;
        /// <summary>Row 1, column 2.</summary>
        public float m12;
        /// <summary>Row 2, column 2.</summary>
        public float m22;
        /// <summary>Row 3, column 2.</summary>
        public float m32;
        /// <summary>Row 0, column 3.</summary>
        public float m03;
        /// <summary>Row 1, column 3.</summary>
        public float m13;
        /// <summary>Row 2, column 3.</summary>
        public float m23;
        /// <summary>Row 3, column 3.</summary>
        public float m33;

        /// <summary>The matrix that changes nothing.</summary>
        public static Matrix4x4 identity
        {
            get
            {
                Matrix4x4 m = new Matrix4x4();
                m.m00 = 1f;
                m.m11 = 1f;
                m.m22 = 1f;
                m.m33 = 1f;
                return m;
            }
        }

        /// <summary>Element at row and column (0..3 each).</summary>
        public float this[int row, int column]
        {
            get
            {
                switch (row + column * 4)
                {
                    case 0: return m00;
                    case 1: return m10;
                    case 2: return m20;
                    case 3: return m30;
                    case 4: return m01;
                    case 5: return m11;
                    case 6: return m21;
                    case 7: return m31;
                    case 8: return m02;
                    case 9: return m12;
                    case 10: return m22;
                    case 11: return m32;
                    case 12: return m03;
                    case 13: return m13;
                    case 14: return m23;
                    case 15: return m33;
                    default: throw new IndexOutOfRangeException("Invalid matrix index!");
                }
            }
            set
            {
                switch (row + column * 4)
                {
                    case 0: m00 = value; break;
                    case 1: m10 = value; break;
                    case 2: m20 = value; break;
                    case 3: m30 = value; break;
                    case 4: m01 = value; break;
                    case 5: m11 = value; break;
                    case 6: m21 = value; break;
                    case 7: m31 = value; break;
                    case 8: m02 = value; break;
                    case 9: m12 = value; break;
                    case 10: m22 = value; break;
                    case 11: m32 = value; break;
                    case 12: m03 = value; break;
                    case 13: m13 = value; break;
                    case 14: m23 = value; break;
                    case 15: m33 = value; break;
                    default: throw new IndexOutOfRangeException("Invalid matrix index!");
                }
            }
        }

        /// <summary>
        /// The inverse of this matrix (all zero when it has none).
        /// </summary>
        public Matrix4x4 inverse
        {
            get
            {
                float[] a = new float[16];
                for (int i = 0; i < 16; i++)
                {
                    a[i] = this[i % 4, i / 4];
                }
                // Cofactor expansion over 2x2 minors; a[row + column * 4].
                float s0 = a[0] * a[5] - a[1] * a[4];
                float s1 = a[0] * a[9] - a[1] * a[8];
                float s2 = a[0] * a[13] - a[1] * a[12];
                float s3 = a[4] * a[9] - a[5] * a[8];
                float s4 = a[4] * a[13] - a[5] * a[12];
                float s5 = a[8] * a[13] - a[9] * a[12];
                float c5 = a[10] * a[15] - a[11] * a[14];
                float c4 = a[6] * a[15] - a[7] * a[14];
                float c3 = a[6] * a[11] - a[7] * a[10];
                float c2 = a[2] * a[15] - a[3] * a[14];
                float c1 = a[2] * a[11] - a[3] * a[10];
                float c0 = a[2] * a[7] - a[3] * a[6];
                float det = s0 * c5 - s1 * c4 + s2 * c3 + s3 * c2 - s4 * c1 + s5 * c0;
                Matrix4x4 r = new Matrix4x4();
                if (det == 0f)
                {
                    return r;
                }
                float d = 1f / det;
                float[] b = new float[16];
                b[0] = (a[5] * c5 - a[9] * c4 + a[13] * c3) * d;
                b[4] = (-a[4] * c5 + a[8] * c4 - a[12] * c3) * d;
                b[8] = (a[7] * s5 - a[11] * s4 + a[15] * s3) * d;
                b[12] = (-a[6] * s5 + a[10] * s4 - a[14] * s3) * d;
                b[1] = (-a[1] * c5 + a[9] * c2 - a[13] * c1) * d;
                b[5] = (a[0] * c5 - a[8] * c2 + a[12] * c1) * d;
                b[9] = (-a[3] * s5 + a[11] * s2 - a[15] * s1) * d;
                b[13] = (a[2] * s5 - a[10] * s2 + a[14] * s1) * d;
                b[2] = (a[1] * c4 - a[5] * c2 + a[13] * c0) * d;
                b[6] = (-a[0] * c4 + a[4] * c2 - a[12] * c0) * d;
                b[10] = (a[3] * s4 - a[7] * s2 + a[15] * s0) * d;
                b[14] = (-a[2] * s4 + a[6] * s2 - a[14] * s0) * d;
                b[3] = (-a[1] * c3 + a[5] * c1 - a[9] * c0) * d;
                b[7] = (a[0] * c3 - a[4] * c1 + a[8] * c0) * d;
                b[11] = (-a[3] * s3 + a[7] * s1 - a[11] * s0) * d;
                b[15] = (a[2] * s3 - a[6] * s1 + a[10] * s0) * d;
                for (int i = 0; i < 16; i++)
                {
                    r[i % 4, i / 4] = b[i];
                }
                return r;
            }
        }

        /// <summary>Matrix product: rhs is applied first, then lhs.</summary>
        public static Matrix4x4 operator *(Matrix4x4 lhs, Matrix4x4 rhs)
        {
            Matrix4x4 r = new Matrix4x4();
            for (int row = 0; row < 4; row++)
            {
                for (int column = 0; column < 4; column++)
                {
                    r[row, column] = lhs[row, 0] * rhs[0, column] + lhs[row, 1] * rhs[1, column] + lhs[row, 2] * rhs[2, column] + lhs[row, 3] * rhs[3, column];
                }
            }
            return r;
        }

        /// <summary>Formats the matrix as four rows of tab-separated numbers.</summary>
        public override string ToString()
        {
            return String.Format(CultureInfo.InvariantCulture,
                "{0:F5}\t{1:F5}\t{2:F5}\t{3:F5}\n{4:F5}\t{5:F5}\t{6:F5}\t{7:F5}\n{8:F5}\t{9:F5}\t{10:F5}\t{11:F5}\n{12:F5}\t{13:F5}\t{14:F5}\t{15:F5}\n",
                m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33);
        }
    }
}
