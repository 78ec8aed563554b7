/*
 * Wraps one tool parameter keyed by a ClCode. The parameter carries either text or an optional
 * decimal and renders it as text for the report. IsString records which constructor was used, and
 * every ToString overload branches on it. Text comes back as is, null text or a missing decimal
 * comes back as an empty string, and a present decimal is formatted as the caller chooses. The
 * derived class also keeps the value dependencies taken from a ValueEx.
 */
using System;
using System.Globalization;

namespace DRATEREX.EspritTool.Etl
{
    public class EtlParameter
    {
        public EtlParameter(ClCode clCode, string value)
        {
           ClCode = clCode;
           StringValue = value;
           IsString = true;
        }

        /// <summary>
        /// Null is accepted here and later prints as an empty string instead of failing.
        /// </summary>
        public EtlParameter(ClCode clCode, decimal? value)
        {
            ClCode = clCode;
            DecimalValue = value;
           IsString = false;
        }

        public ClCode ClCode { get; }
        public string StringValue { get; }
        public decimal? DecimalValue { get; }

        public bool IsString { get; }


        /// <summary>
        /// The invariant culture keeps the decimal separator a dot, and this is the form EtlReport
        /// writes into the report.
        /// </summary>
        public override string ToString()
        {
            if (IsString)
            {
                return StringValue ?? string.Empty;
            }
            else
            {
                if (!DecimalValue.HasValue)
                {
                    return string.Empty;
                }

                return DecimalValue.Value.ToString(CultureInfo.InvariantCulture);
            }
        }

        public string ToString(IFormatProvider formatProvider)
        {
            if (IsString)
            {
                return StringValue ?? string.Empty;
            }
            else
            {
                if (!DecimalValue.HasValue)
                {
                    return string.Empty;
                }

                return DecimalValue.Value.ToString(formatProvider);
            }
        }

        /// <summary>
        /// Unlike the parameterless overload, this one uses the current culture with the given
        /// format, so 2.5 with "0.00" prints as "2,50" under a comma-decimal culture.
        /// </summary>
        public string ToString(string format)
        {
            if (IsString)
            {
                return StringValue ?? string.Empty;
            }
            else
            {
                if (!DecimalValue.HasValue)
                {
                    return string.Empty;
                }

                return DecimalValue.Value.ToString(format);
            }
        }
    }

    /// <summary>
    /// Same parameter, plus the dependencies carried over by
    /// EtlToolExtension.ValueExToEtlParameter.
    /// </summary>
    public class EtlParameterEx : EtlParameter
    {
        public EtlParameterEx(ClCode clCode, string value, PropertyDefaults.ValueDependencies dependencies) : base(clCode, value)
        {
            Dependencies = dependencies;
        }

        public EtlParameterEx(ClCode clCode, decimal? value, PropertyDefaults.ValueDependencies dependencies) : base(clCode, value)
        {
            Dependencies = dependencies;
        }

        public PropertyDefaults.ValueDependencies Dependencies { get; }
    }
}
