/*
 * Holds one named, captioned text value for the attributes section of a tool report. The decimal
 * constructor stores its number with the invariant culture, so 2.5 is kept as "2.5" whatever the
 * current culture is.
 */
using System.Globalization;

namespace DRATEREX.EspritTool.Etl
{
    public class EtlCustomStringProperty
    {
        public EtlCustomStringProperty(string name, string caption, string value)
        {
            Name = name;
            Caption = caption;
            Value = value;
        }

        public EtlCustomStringProperty(string name, string caption, decimal value)
        {
            Name = name;
            Caption = caption;
            Value = value.ToString(CultureInfo.InvariantCulture);
        }

        public string Name { get; }
        public string Caption { get; }
        public string Value { get; }
    }
}
