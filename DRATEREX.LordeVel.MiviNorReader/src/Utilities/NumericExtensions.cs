/*
 * Double helpers for tolerance comparisons and unit conversion. Each comparison is an inclusive
 * absolute difference against DefaultTolerance unless a tolerance is passed in.
 */
using System;

namespace DRATEREX.LordeVel.Utilities
{
    public static class NumericExtensions
    {
        public const double DefaultTolerance = 1e-6;
        private const double MillimetersPerInch = 25.4;

        public static bool IsZero(this double value, double tolerance = DefaultTolerance)
        {
            // Inclusive: with the default tolerance, exactly 1e-6 still counts as zero.
            return Math.Abs(value) <= tolerance;
        }

        public static bool IsCloseTo(this double value, double other, double tolerance = DefaultTolerance)
        {
            return Math.Abs(value - other) <= tolerance;
        }

        public static bool EqualsTo(this double value, double other)
        {
            // Uses the default tolerance, so 1.0000005 equals 1.
            return value.IsCloseTo(other);
        }

        public static double Squared(this double value)
        {
            return value * value;
        }

        /// <summary>
        /// A length in millimeters in the units of the document: unchanged when metric, else in inches.
        /// </summary>
        public static double MmToUnits(this double millimeters, bool isMetric)
        {
            // For example, 25.4 mm becomes 1 in an inch document and stays 25.4 in a metric one.
            return isMetric ? millimeters : millimeters / MillimetersPerInch;
        }

        public static double RadiansToDegrees(this double radians)
        {
            return radians * 180 / Math.PI;
        }
    }
}
