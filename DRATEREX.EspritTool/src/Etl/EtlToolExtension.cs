/*
 * Turns ValueEx values into EtlParameterEx objects that keep their dependencies, and adds them to
 * a tool.
 */
using System;
using DRATEREX.EspritTool.PropertyDefaults;

namespace DRATEREX.EspritTool.Etl
{
    public static class EtlToolExtension
    {
        /// <summary>
        /// The value type is tested in order. String values stay text, and a null StringValue gives
        /// an empty decimal. Enums give their int value, so a member with value 2 becomes 2. int?
        /// and double are unboxed and converted to decimal. Anything else is parsed as a decimal
        /// with the current culture, falling back to text. A double that is NaN, infinite or out of
        /// decimal range makes the cast throw OverflowException.
        /// </summary>
        public static EtlParameter ValueExToEtlParameter(ClCode clCode, ValueExBase value)
        {
            if (value is ValueEx<string>)
            {
                return new EtlParameterEx(clCode, value.StringValue ?? string.Empty, value.Dependencies);
            }

            if (value.StringValue == null)
            {
                return new EtlParameterEx(clCode, (decimal?)null, value.Dependencies);
            }

            var valueType = value.ValueType;

            if (valueType.IsEnum)
            {
                var enumValue = (int)value.GetValue();
                return new EtlParameterEx(clCode, enumValue, value.Dependencies);
            }

            if (typeof(int?).IsAssignableFrom(valueType))
            {
                var intValue = (int?)value.GetValue();
                return new EtlParameterEx(clCode, intValue, value.Dependencies);
            }

            if (typeof(double).IsAssignableFrom(valueType))
            {
                var doubleValue = (double?)value.GetValue();
                return new EtlParameterEx(clCode, (decimal?)doubleValue, value.Dependencies);
            }

            if (decimal.TryParse(value.StringValue, out var dv))
            {
                return new EtlParameterEx(clCode, dv, value.Dependencies);
            }

            return new EtlParameterEx(clCode, value.StringValue, value.Dependencies);
        }

        public static void AddPropertyValue<T>(this EtlTool tool, ClCode clCode, ValueEx<T> value)
        {
            var etlParameter = ValueExToEtlParameter(clCode, value);
            tool.AddOrUpdateParameter(etlParameter);
        }
    }
}
