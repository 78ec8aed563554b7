/*
 * Converts lengths between metric and inch. Equal units return the value unchanged, metric to inch
 * divides by 25.4 and the other way multiplies, so 50.8 mm gives 2 in.
 */
using EspritConstants;

namespace DRATEREX.MiviNorExtension
{
    public static class UnitsHelper
    {
        private const double MillimetersPerInch = 25.4;

        public static double ConvertUnits(double value, espUnitType from, espUnitType to)
        {
            if (from == to)
            {
                return value;
            }

            return from == espUnitType.espUNITMETRIC ? value / MillimetersPerInch : value * MillimetersPerInch;
        }
    }
}
