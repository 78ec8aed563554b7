/*
 * Declares the ETL building the converters use: a tool built from an assembly, optionally as a
 * custom tool; a default tool of a chosen type and unit; and the parameter issues found in a tool
 * or in one parameter.
 */
using System.Collections.Generic;
using DRATEREX.EspritTool.Etl;
using DRATEREX.EspritTool.Etl.EspritEnums;
using DRATEREX.LordeVel.Errors;
using DRATEREX.LordeVel.MiviNorReader.Output;

namespace DRATEREX.LordeVel.Converter.Domain
{
    public interface IEtlBuilder
    {
        EtlTool BuildEtlTool(ToolAssembly toolAssembly, bool importAsCustomTool, IErrorLogger errorLogger);

        EtlTool BuildDefaultEtlTool(ToolAssembly toolAssembly, ToolTechnologyType toolType, IErrorLogger errorLogger, ToolAssembly.UnitType toolUnit);

        IEnumerable<EtlParameterIssue> ExtractIssuesFromEtlTool(EtlTool etlTool);

        IEnumerable<EtlParameterIssue> ExtractIssuesFromEtlParameter(EtlParameter etlParameter);
    }
}
