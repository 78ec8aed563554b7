/*
 * An immutable 2D vector, built from components or from two points as "to minus from"; every
 * operation returns a new vector.
 */
using System;

namespace DRATEREX.LordeVel.Geometry
{
    public class XyVector
    {
        public XyVector(double x, double y)
        {
            X = x;
            Y = y;
        }

        public XyVector(XyPoint from, XyPoint to)
            : this(to.X - from.X, to.Y - from.Y)
        {
        }

        public double X { get; }

        public double Y { get; }

        /// <summary>
        /// Angle to the X axis in radians, from -pi to pi.
        /// </summary>
        public double Angle => Math.Atan2(Y, X);

        public XyVector Normalize()
        {
            var length = Math.Sqrt(X * X + Y * Y);
            // A zero vector comes back as (0, 0) instead of being divided by zero, so callers
            // never get NaN components from it.
            return length == 0 ? new XyVector(X, Y) : new XyVector(X / length, Y / length);
        }

        public XyVector Rotate90(bool counterClockwise)
        {
            // Counter-clockwise turns (1, 0) into (0, 1); clockwise turns it into (0, -1).
            return counterClockwise ? new XyVector(-Y, X) : new XyVector(Y, -X);
        }

        public static XyVector operator *(XyVector v, double factor)
        {
            return new XyVector(v.X * factor, v.Y * factor);
        }
    }
}
