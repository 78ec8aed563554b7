/*
 * Tells whether a technology exposes a parameter for a CL code, which it looks up by the code's
 * invariant-culture number text.
 */
using System.Globalization;
using EspritTechnology;

namespace DRATEREX.MiviNorExtension
{
    public static class TechnologyExtensions
    {
        public static bool HasClCode(this Technology technology, int clCode)
        {
            return technology[clCode.ToString(CultureInfo.InvariantCulture)] != null;
        }
    }
}
