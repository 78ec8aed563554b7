/*
 * A 3D vector that reuses XyzPoint's storage and parsing and adds length, normalization, cross and
 * dot products and negation, each result a new vector.
 */
using System;
using DRATEREX.LordeVel.Utilities;

namespace DRATEREX.LordeVel.Geometry
{
    public class XyzVector : XyzPoint
    {
        /// <summary>
        /// Public and writable, so changing it shifts IsNormalized for every vector; Normalize
        /// instead uses the default tolerance of IsZero.
        /// </summary>
        public static double DistanceThreshold = 1e-6;

        public XyzVector(double x, double y, double z)
            : base(x, y, z)
        {
        }

        public XyzVector(XyzPoint point)
            : base(point.X, point.Y, point.Z)
        {
        }

        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);

        public bool IsNormalized => (Length - 1).IsZero(DistanceThreshold);

        public static XyzVector ParseXyzVector(string text)
        {
            var values = ParseValues(text);
            return new XyzVector(values[0], values[1], values[2]);
        }

        public XyzVector Normalize()
        {
            var length = Length;
            // A length within the default tolerance returns the vector unscaled, which avoids
            // dividing by a near-zero length.
            return length.IsZero() ? new XyzVector(X, Y, Z) : new XyzVector(X / length, Y / length, Z / length);
        }

        public static XyzVector CrossProduct(XyzVector a, XyzVector b)
        {
            // Right-handed: (1,0,0) × (0,1,0) gives (0,0,1).
            return new XyzVector(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        public static double DotProduct(XyzVector a, XyzVector b)
        {
            return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        }

        public static XyzVector operator -(XyzVector v)
        {
            return new XyzVector(-v.X, -v.Y, -v.Z);
        }
    }
}
