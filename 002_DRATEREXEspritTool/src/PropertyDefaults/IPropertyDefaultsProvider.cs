namespace DRATEREX.EspritTool.PropertyDefaults
{
    public interface IPropertyDefaultsProvider
    {
        double GetPropertyDefaultMetricValueDouble(string[] clCodes);
        int GetPropertyDefaultMetricValueInt(string[] clCodes);
        string GetPropertyDefaultMetricValueString(string[] clCodes);
    }
}
