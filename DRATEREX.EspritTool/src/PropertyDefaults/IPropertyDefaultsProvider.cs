/*
 * Declares lookups of a metric default value, as double, int or string, for an array of property
 * codes.
 */
namespace DRATEREX.EspritTool.PropertyDefaults
{
    public interface IPropertyDefaultsProvider
    {
        double GetPropertyDefaultMetricValueDouble(string[] propertyCodes);
        int GetPropertyDefaultMetricValueInt(string[] propertyCodes);
        string GetPropertyDefaultMetricValueString(string[] propertyCodes);
    }
}
