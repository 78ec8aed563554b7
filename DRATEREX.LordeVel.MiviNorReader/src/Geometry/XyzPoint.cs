/*
 * An immutable 3D point whose text form round-trips. ToString writes three invariant-culture
 * numbers separated by spaces, and ParseXyzPoint reads them back through ParseValues, which
 * XyzVector also uses.
 */
using System;
using System.Globalization;
using System.Linq;

namespace DRATEREX.LordeVel.Geometry
{
    public class XyzPoint
    {
        public XyzPoint(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static XyzPoint Origin => new XyzPoint(0, 0, 0);

        public double X { get; }

        public double Y { get; }

        public double Z { get; }

        /// <summary>
        /// Parses the XML form: three invariant-culture numbers separated by spaces.
        /// </summary>
        public static XyzPoint ParseXyzPoint(string text)
        {
            var values = ParseValues(text);
            return new XyzPoint(values[0], values[1], values[2]);
        }

        protected static double[] ParseValues(string text)
        {
            // Null reads as empty and repeated spaces are dropped, so "1  2 3" parses. A token
            // that is not a number makes double.Parse throw, and a count other than three throws
            // below.
            var values = (text ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(v => double.Parse(v, NumberStyles.Float, CultureInfo.InvariantCulture)).ToArray();
            if (values.Length != 3)
            {
                throw new FormatException($"'{text}' is not a point of three numbers");
            }

            return values;
        }

        public bool Equals(XyzPoint other, double tolerance)
        {
            // Compares by Euclidean distance. Points 0.5 apart in X are equal at tolerance 0.5 but
            // not at 0.4, and null is never equal.
            return other != null && Math.Sqrt((X - other.X) * (X - other.X) + (Y - other.Y) * (Y - other.Y) + (Z - other.Z) * (Z - other.Z)) <= tolerance;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", X, Y, Z);
        }
    }
}
