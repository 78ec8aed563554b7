using System.Collections.Generic;
using System.Linq;

namespace DRATEREX.EspritTool.PropertyDefaults
{
    /// <summary>
    /// Provides substitute values for missing property values, when required to do so for Esprit Tool Engine specific reasons.
    /// </summary>
    /// <remarks>
    /// This is a plugin-specific constraint for xml files read by DRATEREX.LordeVel.MiviNorReader (but independent of the actual CL source).
    /// 
    /// The actual default values are always the ones which are assumed by Esprit.
    /// </remarks>
    public class PropertyDefaultsProvider : IPropertyDefaultsProvider
    {
        /// <summary>
        /// Fallbacks returned for a null or empty code list, and when no listed code has an entry.
        /// </summary>
        protected const double DefaultForUnknownPropertyDouble = 0;
        protected const int DefaultForUnknownPropertyInt = 0;
        protected const string DefaultForUnknownPropertyString = "";

        /// <summary>
        /// Both the metric and the inch getters read this one table, so its values are never
        /// converted by unit.
        /// </summary>
        private readonly Dictionary<string, double> _defaultValuesDouble = new()
        {
            ["KAPR"] = 90,
            ["PRFA"] = 90,
            ["PSIR"] = 0,
            ["RAL"] = 0,
            ["RAR"] = 0,
            ["TP"] = 1.0,
            ["TPI"] = 25.4,
        };
        /// <summary>
        /// Nothing ever adds to this map, so the int getters always return
        /// DefaultForUnknownPropertyInt.
        /// </summary>
        private readonly Dictionary<string, int> _defaultValuesInt = new();
        private readonly Dictionary<string, string> _defaultValuesString = new()
        {
            ["MTP"] = "S",
            ["HAND"] = "R"
        };


        /// <summary>
        /// Returns the first property default available from the list (inch and metric are identical)
        /// </summary>
        /// <param name="propertyCodes"></param>
        /// <returns></returns>
        public double GetPropertyDefaultMetricValueDouble(string[] propertyCodes)
        {
            // Codes are tried in order and the first with an entry wins. For example, ["XYZ",
            // "PRFA", "KAPR"] returns 90 from PRFA. A null code that is reached before any match
            // makes ContainsKey throw.
            if (propertyCodes == null || propertyCodes.Length == 0) return DefaultForUnknownPropertyDouble;

            double result = 0;
            var found = false;
            foreach (var c in propertyCodes) { if (_defaultValuesDouble.ContainsKey(c)) { result = _defaultValuesDouble[c]; found = true; break; } }
            if (!found) result = DefaultForUnknownPropertyDouble;
            return result;
        }

        /// <summary>
        /// Returns the first property default available from the list (inch and metric are identical)
        /// </summary>
        /// <param name="propertyCodes"></param>
        /// <returns></returns>
        public double GetPropertyDefaultInchValueDouble(string[] propertyCodes)
        {
            // This is the same lookup as the metric getter, so inch and metric results never
            // differ.
            if (propertyCodes == null || propertyCodes.Length == 0) return DefaultForUnknownPropertyDouble;


            double result = 0;
            var found = false;
            foreach (var c in propertyCodes) { if (_defaultValuesDouble.ContainsKey(c)) { result = _defaultValuesDouble[c]; found = true; break; } }
            if (!found) result = DefaultForUnknownPropertyDouble;
            return result;
        }

        /// <summary>
        /// Returns the first property default available from the list (inch and metric are identical)
        /// </summary>
        /// <param name="propertyCodes"></param>
        /// <returns></returns>
        public int GetPropertyDefaultMetricValueInt(string[] propertyCodes)
        {
            if (propertyCodes == null || propertyCodes.Length == 0) return DefaultForUnknownPropertyInt;

            var result = 0;
            var found = false;
            foreach (var c in propertyCodes) { if (_defaultValuesInt.ContainsKey(c)) { result = _defaultValuesInt[c]; found = true; break; } }
            if (!found) result = DefaultForUnknownPropertyInt;
            return result;
        }

        /// <summary>
        /// Returns the first property default available from the list (inch and metric are identical)
        /// </summary>
        /// <param name="propertyCodes"></param>
        /// <returns></returns>
        public int GetPropertyDefaultInchValueInt(string[] propertyCodes)
        {
            if (propertyCodes == null || propertyCodes.Length == 0) return DefaultForUnknownPropertyInt;

            var result = 0;
            var found = false;
            foreach (var c in propertyCodes) { if (_defaultValuesInt.ContainsKey(c)) { result = _defaultValuesInt[c]; found = true; break; } }
            if (!found) result = DefaultForUnknownPropertyInt;
            return result;
        }

        /// <summary>
        /// Returns the first property default available from the list (inch and metric are identical)
        /// </summary>
        /// <param name="propertyCodes"></param>
        /// <returns></returns>
        public string GetPropertyDefaultMetricValueString(string[] propertyCodes)
        {
            // Lookup is case-sensitive, so a code in a different case finds nothing and yields the
            // empty-string fallback.
            if (propertyCodes == null || propertyCodes.Length == 0) return DefaultForUnknownPropertyString;

            string result = "";
            var found = false;
            foreach (var c in propertyCodes) { if (_defaultValuesString.ContainsKey(c)) { result = _defaultValuesString[c]; found = true; break; } }
            if (!found) result = DefaultForUnknownPropertyString;
            return result;
        }

        /// <summary>
        /// Returns the first property default available from the list (inch and metric are identical)
        /// </summary>
        /// <param name="propertyCodes"></param>
        /// <returns></returns>
        public string GetPropertyDefaultInchValueString(string[] propertyCodes)
        {
            if (propertyCodes == null || propertyCodes.Length == 0) return DefaultForUnknownPropertyString;

            string result = "";
            var found = false;
            foreach (var c in propertyCodes) { if (_defaultValuesString.ContainsKey(c)) { result = _defaultValuesString[c]; found = true; break; } }
            if (!found) result = DefaultForUnknownPropertyString;
            return result;
        }
    }
}
