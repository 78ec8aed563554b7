using DRATEREX.LordeVel.MiviNorReader.Output;

namespace DRATEREX.LordeVel.Converter.UI.ViewModels
{
    /// <summary>
    /// A property of a tool item, in the unit of the document: the imperial value in an inch document, where the job gives one.
    /// </summary>
    public class ToolItemParameterViewModel
    {
        public ToolItemParameterViewModel(string name, string description, string value, string unit, string imperialValue, string imperialUnit, int documentUnit)
        {
            Name = name;
            Description = description;
            Value = value;
            Unit = unit;

            // documentUnit is the int value of the unit type. As with performance parameters, the
            // imperial values replace the metric ones only when both are non-null.
            if (documentUnit == (int)ToolAssembly.UnitType.Inch && imperialUnit != null && imperialValue != null)
            {
                Value = imperialValue;
                Unit = imperialUnit;
            }
        }

        public string Name { get; }
        public string Description { get; }
        public string Value { get; }
        public string Unit { get; }
    }
}
