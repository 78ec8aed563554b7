/*
 * Extension helpers for arithmetic on ValueEx<double>, each result carrying the merged
 * dependencies of its inputs.
 */
using System;

namespace DRATEREX.EspritTool.PropertyDefaults
{
    public static class ValueExExtensions
    {
        public static decimal RoundToDecimal(this ValueEx<double> value, int roundDigits = 4)
        {
            // Math.Round rounds midpoints to even, e.g. 2.5 with 0 digits gives 2; the decimal
            // result keeps no dependencies, and NaN or infinity makes the cast throw
            // OverflowException.
            return (decimal)Math.Round(value.Value, roundDigits);
        }

        public static ValueEx<double> Add(this ValueEx<double> v1, ValueEx<double> v2)
        {
            return ValueEx<double>.CreateDependent(v1.Value + v2.Value, v1, v2);
        }

        public static ValueEx<double> Add(this ValueEx<double> v1, ValueEx<double> v2, ValueEx<double> v3)
        {
            return ValueEx<double>.CreateDependent(v1.Value + v2.Value + v3.Value, new ValueExBase[] { v1, v2, v3 });
        }

        public static ValueEx<double> Subtract(this ValueEx<double> v1, ValueEx<double> v2)
        {
            return ValueEx<double>.CreateDependent(v1.Value - v2.Value, v1, v2);
        }

        public static ValueEx<double> Halved(this ValueEx<double> v1)
        {
            // Goes through Transform, so the halved value keeps v1's dependencies but not its
            // Name.
            return v1.Transform(v => v / 2.0);
        }

        public static ValueEx<double> Doubled(this ValueEx<double> v1)
        {
            return v1.Transform(v => v * 2.0);

        }

        public static ValueEx<T> ToValueEx<T>(this T value)
        {
            // Wraps with empty dependencies and no Name.
            return new ValueEx<T>(value);
        }
    }
}
