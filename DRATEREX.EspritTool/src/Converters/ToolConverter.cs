/*
 * Base class for the converters. Each subclass answers CanConvert for its family of IsoTools and
 * builds the ETL tool in Convert. It starts from CreateEtlTool, or from CreateMillTool, which adds
 * the shared cutting values through AddCuttingToolValues.
 */
using DRATEREX.EspritTool.Etl;
using DRATEREX.EspritTool.Etl.EspritEnums;
using DRATEREX.EspritTool.IsoTools;
using DRATEREX.EspritTool.PropertyDefaults;
using DRATEREX.LordeVel.Errors;

namespace DRATEREX.EspritTool.Converters
{
    /// <summary>
    ///     Turns one family of IsoTools into an ETL tool, each value on the CL code of the same meaning.
    /// </summary>
    public abstract class ToolConverter
    {
        public abstract bool CanConvert(IsoToolBase isoTool);

        /// <summary>
        /// Implementations cast the tool without checking, so Convert should only be called after
        /// CanConvert returned true for the same tool.
        /// </summary>
        public abstract EtlTool Convert(IsoToolBase isoTool, IErrorLogger errorLogger);

        protected static EtlTool CreateEtlTool(ToolTechnologyType toolType, IsoToolBase isoTool)
        {
            // Every tool starts with its name and the assembly's document unit, and takes the
            // AssemblyLta value as its overall length.
            var etlTool = new EtlTool(toolType, isoTool.ToolName, isoTool.CloudAssembly.DocumentUnit);
            etlTool.AddPropertyValue(ClCode.OverallLength, isoTool.AssemblyLta);
            return etlTool;
        }

        /// <summary>
        /// Drills pass their own fields here directly; mills reach this method through
        /// CreateMillTool.
        /// </summary>
        protected static void AddCuttingToolValues(EtlTool etlTool, IsoToolBase isoTool, ValueEx<double> toolDiameter,
            ValueEx<double> shankDiameter, ValueEx<double> toolLength, ValueEx<double> cuttingLength)
        {
            etlTool.AddPropertyValue(ClCode.ToolDiameter, toolDiameter);
            etlTool.AddPropertyValue(ClCode.ShankDiameter, shankDiameter);
            etlTool.AddPropertyValue(ClCode.ToolLength, toolLength);
            etlTool.AddPropertyValue(ClCode.CuttingLength, cuttingLength);
            etlTool.AddPropertyValue(ClCode.NumberOfFlutes, isoTool.FluteCount);
        }

        protected static EtlTool CreateMillTool(ToolTechnologyType toolType, MillTool millTool)
        {
            var etlTool = CreateEtlTool(toolType, millTool);
            AddCuttingToolValues(etlTool, millTool, millTool.CuttingDiameter, millTool.ShankDiameter,
                millTool.ToolLength, millTool.CuttingLength);
            return etlTool;
        }
    }
}
