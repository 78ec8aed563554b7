/*
 * Reads feed and speed values from a tool assembly's performance data and turns them into custom
 * string properties for the tool report. ExtractFromToolAssembly finds the "parameter" item whose
 * symbol attribute matches a parameter's SymbolMc. It then parses the item's metric and imperial
 * values with the invariant culture. ConvertToCustomProperty names the property by Symbol and
 * builds the caption from Caption plus the unit. FeedSpeedParameter defines a fixed set of known
 * parameters, each with a short symbol from FeedSpeedPropertyName and a caption, and
 * FeedSpeedParameterValue carries one parsed reading.
 */
using System;
using System.Globalization;
using DRATEREX.EspritTool.Etl;
using DRATEREX.EspritTool.Properties;
using DRATEREX.LordeVel.MiviNorReader.Output;
using DRATEREX.LordeVel.MiviNorReader.Xml;

namespace DRATEREX.EspritTool.FeedsAndSpeeds
{
    internal class FeedSpeedConverter
    {
        /// <summary>
        /// extract FeedSpeedParameterValue from given ToolAssembly
        /// </summary>
        /// <param name="toolAssembly">tool assembly to get item from</param>
        /// <param name="parameter">required parameter</param>
        /// <returns>parameter value</returns>
        public static FeedSpeedParameterValue ExtractFromToolAssembly(ToolAssembly toolAssembly, FeedSpeedParameter parameter)
        {
            // For every predefined parameter SymbolMc is the symbol in parentheses, so the lookup
            // matches symbol="(Vc)" for cutting speed.
            var item = toolAssembly.Performances.FindItem("parameter",
                new Attributes { new Tuple<string, string>(FeedSpeedParameter.SymbolAttrName, parameter.SymbolMc) });

            if (item == null)
            {
                return null;
            }

            // NumberStyles.Float accepts signs, a decimal point and exponents such as "1.5e3" but
            // no thousands separators, so "1,500" fails and null is returned.
            if (decimal.TryParse(item.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out decimal value))
            {
                // A missing unit becomes empty, so the caption suffix is skipped later.
                var unit = item.Unit ?? "";
                var impUnit = item.ImperialUnit;
                decimal? impVal = null;
                // A blank or unparsable imperial value is left null; the metric value is still
                // returned.
                if (!string.IsNullOrWhiteSpace(item.ImperialValue) && decimal.TryParse(item.ImperialValue, NumberStyles.Float, CultureInfo.InvariantCulture, out decimal outImp))
                {
                    impVal = outImp;
                }

                return new FeedSpeedParameterValue(parameter, unit, value, impUnit, impVal);
            }

            return null;
        }
        /// <summary>
        /// Convert FeedSpeedParameterValue to EtlCustomStringProperty
        /// </summary>
        /// <param name="parameter">parameter to convert</param>
        /// <returns>EtlCustomStringProperty represent passed parameter</returns>
        public static EtlCustomStringProperty ConvertToCustomProperty(FeedSpeedParameterValue parameter)
        {
            var name = parameter.FeedSpeedParameter.Symbol;
            var caption = parameter.FeedSpeedParameter.Caption;
            // Caption "Cutting speed" with unit "m/min" becomes "Cutting speed (m/min)"; a blank
            // unit leaves the caption as it is.
            if (!string.IsNullOrWhiteSpace(parameter.Unit))
            {
                caption += " (" + parameter.Unit + ")";
            }

            // Only the metric value is used, stored with the invariant culture, so 120.5 becomes
            // "120.5".
            return new EtlCustomStringProperty(name, caption, parameter.Value);
        }
    }

    internal class FeedSpeedParameter
    {
        /// <summary>
        /// Attribute compared with SymbolMc when searching performance items.
        /// </summary>
        public const string SymbolAttrName = "symbol";

        public string Symbol { get; }
        public string SymbolMc { get; }

        public string Caption { get; }

        /// <summary>
        /// The first seven captions come from Resources; the last four use their symbol as caption.
        /// </summary>
        public static readonly FeedSpeedParameter AxialDepthOfCut = new FeedSpeedParameter(FeedSpeedPropertyName.AxialDepthOfCut, Resources.FsAxialDepthOfCut);
        public static readonly FeedSpeedParameter RadialWidthOfCut = new FeedSpeedParameter(FeedSpeedPropertyName.RadialWidthOfCut, Resources.FsRadialWidthOfCut);
        public static readonly FeedSpeedParameter FeedPerTooth = new FeedSpeedParameter(FeedSpeedPropertyName.FeedPerTooth, Resources.FsFeedPerTooth);
        public static readonly FeedSpeedParameter FeedRate = new FeedSpeedParameter(FeedSpeedPropertyName.FeedRate, Resources.FsFeedRate);
        public static readonly FeedSpeedParameter CuttingSpeed = new FeedSpeedParameter(FeedSpeedPropertyName.CuttingSpeed, Resources.FsCuttingSpeed);
        public static readonly FeedSpeedParameter SpindleSpeed = new FeedSpeedParameter(FeedSpeedPropertyName.SpindleSpeed, Resources.FsSpindleSpeed);
        public static readonly FeedSpeedParameter FeedPerRevolution = new FeedSpeedParameter(FeedSpeedPropertyName.FeedPerRevolution, Resources.FsFeedPerRevolution);
        public static readonly FeedSpeedParameter MaterialRemovalRate = new FeedSpeedParameter(FeedSpeedPropertyName.MaterialRemovalRate, FeedSpeedPropertyName.MaterialRemovalRate);
        public static readonly FeedSpeedParameter NumberOfEffectiveInsertsOrFlutes = new FeedSpeedParameter(FeedSpeedPropertyName.NumberOfEffectiveInsertsOrFlutes, FeedSpeedPropertyName.NumberOfEffectiveInsertsOrFlutes);
        public static readonly FeedSpeedParameter PowerAtTool = new FeedSpeedParameter(FeedSpeedPropertyName.PowerAtTool, FeedSpeedPropertyName.PowerAtTool);
        public static readonly FeedSpeedParameter TorqueAtTool = new FeedSpeedParameter(FeedSpeedPropertyName.TorqueAtTool, FeedSpeedPropertyName.TorqueAtTool);

        /// <summary>
        /// A null symbolMc defaults to the symbol in parentheses, so "fz" becomes "(fz)".
        /// </summary>
        protected FeedSpeedParameter(string symbol, string caption, string symbolMc = null)
        {
            Symbol = symbol;
            SymbolMc = symbolMc ?? "(" + symbol + ")";
            Caption = caption;
        }
    }

    /// <summary>
    /// Short symbols used as custom property names and, in parentheses, as lookup keys in the
    /// performance data.
    /// </summary>
    public static class FeedSpeedPropertyName
    {
		public static readonly string AxialDepthOfCut = "ap";
		public static readonly string RadialWidthOfCut = "ae";
		public static readonly string FeedPerTooth = "fz";
		public static readonly string FeedRate = "Vf";
		public static readonly string CuttingSpeed = "Vc";
		public static readonly string SpindleSpeed = "n";
		public static readonly string FeedPerRevolution = "fn";
		public static readonly string MaterialRemovalRate = "MRR";
		public static readonly string NumberOfEffectiveInsertsOrFlutes = "z";
		public static readonly string PowerAtTool = "Pcut";
		public static readonly string TorqueAtTool = "Tcut";
    }

    /// <summary>
    /// The metric value is required, while the imperial value may be null when it was missing or
    /// unparsable.
    /// </summary>
    internal class FeedSpeedParameterValue
    {
        public FeedSpeedParameterValue(FeedSpeedParameter feedSpeedParameter, string unit, decimal value, string imperialUnit, decimal? imperialValue)
        {
            FeedSpeedParameter = feedSpeedParameter;
            Unit = unit;
            Value = value;
            ImperialUnit = imperialUnit;
            ImperialValue = imperialValue;
        }

        public FeedSpeedParameter FeedSpeedParameter { get; }

        public string Unit { get; }

        public decimal Value { get; }

        public string ImperialUnit { get; }
        public decimal? ImperialValue { get; }
    }

}
