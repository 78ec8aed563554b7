/*
 * Declares lookups of named parameter values as doubles, strings and integers, each with a default
 * or a Try form, plus a lookup by attribute and a check that a parameter is present.
 */
namespace DRATEREX.LordeVel.MiviNorReader.Interface
{
    using DRATEREX.LordeVel.MiviNorReader.Output;

    public interface IItems
    {
        /// <summary>
        /// Separate metric and inch defaults are given, and the unit argument is an int that
        /// defaults to ToolAssembly.UnitType.Metric.
        /// </summary>
        double FindItemDoubleValue(string inParamName, double inMetricDefVal = 0d, double inInchDefVal = 0d, int inUnit = (int)ToolAssembly.UnitType.Metric, bool ifMultipleValueGetMin = false);

        double FindItemByAttributeDoubleValue(string attrName, string attrValue, double inDefVal = 0d);

        bool TryFindItemDoubleValue(string propertyList, out string paramName, out double value, int unit, bool ifMultipleValueGetMin = false);

        string FindItemStringValue(string inParamName, string? inDefStr = null);

        bool TryFindItemStringValue(string propertyList, out string paramName, out string value);

        int FindItemIntegerValue(string inMeasurementTag, int inDefVal = 0);

        bool TryFindItemIntegerValue(string propertyList, out string paramName, out int value);

        bool ContainsParameter(string paramNames);
    }
}
