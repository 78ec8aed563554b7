/*
 * Chooses between automatic and manual building of an assembly's ETL tool. Without manual import,
 * the builder works from the assembly itself. With it, the tool type named in the settings is
 * parsed and a default tool of that type is built; a blank or unknown name logs an error and
 * returns null.
 */
using System;
using DRATEREX.EspritTool.Etl;
using DRATEREX.EspritTool.Etl.EspritEnums;
using DRATEREX.LordeVel.Converter.Domain;
using DRATEREX.LordeVel.Converter.Properties;
using DRATEREX.LordeVel.Converter.Settings;
using DRATEREX.LordeVel.Errors;
using DRATEREX.LordeVel.MiviNorReader.Output;

namespace DRATEREX.LordeVel.Converter.Assembly
{
    /// <summary>
    /// Builds the ETL tool of a tool assembly as its import options ask.
    /// </summary>
    public class CloudAssemblyToEtlConverter
    {
        private readonly IEtlBuilder _etlBuilder;

        public CloudAssemblyToEtlConverter(IEtlBuilder etlBuilder)
        {
            _etlBuilder = etlBuilder;
        }

        /// <returns>The tool, or null when it cannot be built (the reason is logged).</returns>
        public EtlTool BuildEtlTool(ToolAssembly toolAssembly, ToolAssemblySettings settings, IErrorLogger errorLogger, ToolAssembly.UnitType toolUnit)
        {
            if (!settings.ManualImport)
            {
                return _etlBuilder.BuildEtlTool(toolAssembly, settings.ImportAsCustom, errorLogger);
            }

            if (string.IsNullOrWhiteSpace(settings.ManualImportToolType))
            {
                errorLogger.LogError(ErrorLevel.Error, Resources.CouldNotImportInManualModeToolTypeIsNotSpecified, toolAssembly.ID);
                return null;
            }

            // Parsing ignores case, so "endmill" gives EndMill; Enum.TryParse also accepts a
            // number such as "27", which gives EndMill too.
            if (!Enum.TryParse(settings.ManualImportToolType, true, out ToolTechnologyType toolType))
            {
                errorLogger.LogError(ErrorLevel.Error, Resources.CouldNotImportInManualModeUnknownToolType, toolAssembly.ID);
                return null;
            }

            // The tool unit is used only on this manual path.
            return _etlBuilder.BuildDefaultEtlTool(toolAssembly, toolType, errorLogger, toolUnit);
        }
    }
}
