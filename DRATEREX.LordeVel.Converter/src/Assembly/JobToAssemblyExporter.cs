/*
 * Sends a job's tools to the ESPRIT document. Tools whose assembly is already there are first put
 * to the user in one request, and a cancel stops the whole export before anything is written. Each
 * remaining tool is built as an ETL tool, given the user's edited values and written as a GDML
 * model; it then either replaces the existing assembly or is added, with OnProgress reporting
 * InProgress and then Done or Error. A failure is logged for that tool and the loop moves on to
 * the next.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DRATEREX.EspritTool.Etl;
using DRATEREX.LordeVel.Converter.Domain;
using DRATEREX.LordeVel.Converter.Properties;
using DRATEREX.LordeVel.Converter.Settings;
using DRATEREX.LordeVel.Converter.UI;
using DRATEREX.LordeVel.Errors;
using DRATEREX.LordeVel.MiviNorReader;

namespace DRATEREX.LordeVel.Converter.Assembly
{
    /// <summary>
    /// Puts the selected tool assemblies of a job, as ETL tools with GDML holder models, into the ESPRIT document.
    /// </summary>
    public class JobToAssemblyExporter
    {
        private readonly IEspritToolAssemblies _espritToolAssemblies;
        private readonly IGdmlFilePathProvider _gdmlFilePathProvider;
        private readonly IEtlBuilder _etlBuilder;
        private readonly ToolUpdateRequest _toolUpdateRequest;

        public JobToAssemblyExporter(IEspritToolAssemblies espritToolAssemblies, IGdmlFilePathProvider gdmlFilePathProvider,
            IEtlBuilder etlBuilder, ToolUpdateRequest toolUpdateRequest)
        {
            _espritToolAssemblies = espritToolAssemblies;
            _gdmlFilePathProvider = gdmlFilePathProvider;
            _etlBuilder = etlBuilder;
            _toolUpdateRequest = toolUpdateRequest;
        }

        public event EventHandler<ProgressEventArgs> OnProgress;

        public void SendToEsprit(Job job, IReadOnlyList<Tool> tools, IGdmlConverter gdmlConverter, ISettingsRepository settingsRepository,
            IErrorLogger errorLogger, bool shouldSelectToolAssembly, bool mountToolsOnFirstAvailable)
        {
            var loadedTools = tools.Where(t => _espritToolAssemblies.Contains(t.Id)).ToList();
            var toolActions = new Dictionary<string, ToolUpdateRequestResult.ActionType>();
            // The user is asked only when some tools are already in the document; otherwise every
            // tool is added.
            if (loadedTools.Count > 0)
            {
                var answer = _toolUpdateRequest.Request(loadedTools.Select(t => t.Name));
                if (answer.IsCancelled)
                {
                    return;
                }

                toolActions = new Dictionary<string, ToolUpdateRequestResult.ActionType>(answer.ToolActions);
            }

            var etlConverter = new CloudAssemblyToEtlConverter(_etlBuilder);
            foreach (var tool in tools)
            {
                var isLoaded = loadedTools.Contains(tool);
                // A loaded tool for which the answer holds no action is skipped without any
                // progress report.
                if (isLoaded && !toolActions.ContainsKey(tool.Name))
                {
                    continue;
                }

                Report(tool.Id, JobToAssemblyExportStatus.InProgress);
                try
                {
                    // First throws when the job has no assembly with this ID; like every exception
                    // in this block, it is logged and reported as Error.
                    var toolAssembly = job.ToolAssemblies.First(ta => ta.ID == tool.Id);
                    // A null result is turned into an exception so that it takes the same error
                    // path.
                    var etlTool = etlConverter.BuildEtlTool(toolAssembly, settingsRepository.GetAssemblySetting(tool.Id), errorLogger, tool.Unit)
                        ?? throw new Exception(string.Format(Resources.McToolHasNotBeenLoaded, tool.Name));
                    // User values are applied before the GDML conversion, so the converter
                    // receives the edited tool.
                    ApplyUserValues(etlTool, tool.UserValues);

                    var gdmlFile = _gdmlFilePathProvider.GetGdmlFilePath(tool.Id, tool.Name);
                    if (!gdmlConverter.ConvertToGdml(gdmlFile, toolAssembly, etlTool, errorLogger))
                    {
                        throw new Exception(string.Format(Resources.LordeVelConversionFailed, tool.Id, gdmlFile, tool.Name));
                    }

                    // Only a loaded tool whose action is Replace replaces the existing assembly;
                    // any other action, and every tool not already loaded, adds a new one.
                    if (isLoaded && toolActions[tool.Name] == ToolUpdateRequestResult.ActionType.Replace)
                    {
                        _espritToolAssemblies.Replace(tool.Id, etlTool.ToString(), gdmlFile, shouldSelectToolAssembly, mountToolsOnFirstAvailable);
                    }
                    else
                    {
                        _espritToolAssemblies.Add(etlTool.ToString(), gdmlFile, shouldSelectToolAssembly, mountToolsOnFirstAvailable);
                    }

                    Report(tool.Id, JobToAssemblyExportStatus.Done);
                }
                catch (Exception e)
                {
                    errorLogger.LogError(ErrorLevel.Error, string.Format(Resources.CouldNotImportToolAssembly, tool.Id, job.Name, tool.Name, e.Message), tool.Id);
                    Report(tool.Id, JobToAssemblyExportStatus.Error);
                }
            }
        }

        /// <summary>
        /// The values the user edited replace those of their CL codes.
        /// </summary>
        private static void ApplyUserValues(EtlTool etlTool, Dictionary<int, string> userValues)
        {
            // Each key is a CL code number that the tool must already hold as a parameter;
            // otherwise First throws and the whole tool is reported as Error.
            foreach (var userValue in userValues)
            {
                var clCode = etlTool.Parameters.First(p => p.ClCode.Code == userValue.Key).ClCode;
                // Values are parsed with the invariant culture and may use exponents, so "1.5"
                // becomes 1.5 and "1e3" becomes 1000, while "1,5" does not parse and is kept as
                // text.
                etlTool.AddOrUpdateParameter(decimal.TryParse(userValue.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var number)
                    ? new EtlParameter(clCode, number)
                    : new EtlParameter(clCode, userValue.Value));
            }
        }

        private void Report(int toolId, JobToAssemblyExportStatus status)
        {
            // With no subscriber the event is simply not raised.
            OnProgress?.Invoke(this, new ProgressEventArgs(toolId, status));
        }

        public class ProgressEventArgs : EventArgs
        {
            public ProgressEventArgs(int toolId, JobToAssemblyExportStatus exportStatus)
            {
                ToolId = toolId;
                ExportStatus = exportStatus;
            }

            public int ToolId { get; }

            public JobToAssemblyExportStatus ExportStatus { get; }
        }
    }
}
