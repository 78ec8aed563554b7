/*
 * Validates one tool assembly and fills the lists the UI shows: build messages, per-parameter info
 * and GDML conversion messages, all rolled up into HasIssues. ValidateAsync stops and awaits any
 * earlier run before starting a new one. It links the caller's token with a private source kept in
 * _validateTaskState, so the next call can cancel this run. Building the ETL tool and the GDML
 * conversion run on the thread pool through Task.Run. ErrorHelper.MaxError folds nullable error
 * levels, and null means nothing was reported.
 */
using DRATEREX.LordeVel.Converter.Assembly;
using DRATEREX.LordeVel.Converter.Domain;
using DRATEREX.LordeVel.Converter.Errors;
using DRATEREX.LordeVel.Converter.Properties;
using DRATEREX.LordeVel.Converter.Settings;
using DRATEREX.LordeVel.Converter.Utilities;
using DRATEREX.LordeVel.Errors;
using DRATEREX.LordeVel.MiviNorReader.Output;
using DRATEREX.LordeVel.Utilities;
using DPSharedWPF.Common;
using ESPRIT.Wpf.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace DRATEREX.LordeVel.Converter.UI.ViewModels
{
	public class ToolAssemblyReportViewModel : ViewModelBase
    {
        private readonly IEtlBuilder _etlBuilder;
        /// <summary>
        /// Wraps the same builder that GetParameterInfo later uses to extract parameter issues.
        /// </summary>
        private readonly CloudAssemblyToEtlConverter _etlConverter;
        private readonly IGdmlConverterFactory _gdmlConverterFactory;
        private readonly ISettingsRepository _settingsRepository;

        public ObservableCollection<ParameterInfoViewModel> ParameterInfos { get; } = new ObservableCollection<ParameterInfoViewModel>();
        public ObservableCollection<LogMessage> GdmlErrors { get; } = new ObservableCollection<LogMessage>();
        public ObservableCollection<LogMessage> EtlErrors { get; } = new ObservableCollection<LogMessage>();

        private ToolAssembly _toolAssembly;
        private bool _etlToolLoaded;
        private bool _hasIssues;
        /// <summary>
        /// Starts as an empty controller so the very first ValidateAsync has something to cancel
        /// and await. It is replaced on every run.
        /// </summary>
        private TaskStateController _validateTaskState = new TaskStateController();
        private bool _isValidationInProgress;

        public ToolAssemblyReportViewModel(IEtlBuilder etlBuilder, IGdmlConverterFactory gdmlConverterFactory, ISettingsRepository settingsRepository)
        {
            _etlBuilder = etlBuilder;
            _etlConverter = new CloudAssemblyToEtlConverter(etlBuilder);
            _gdmlConverterFactory = gdmlConverterFactory;
            _settingsRepository = settingsRepository;

            // The command passes no token, so only a newer validation can cancel a run it starts.
            // It can execute only once an assembly is loaded and no run is in progress.
            ValidateCommand = new AsyncDelegateCommand(() => ValidateAsync(CancellationToken.None), () => _toolAssembly != null && IsValidationInProgress == false);
        }

        public IAsyncCommand ValidateCommand { get; }

        public bool IsValidationInProgress
        {
            get => _isValidationInProgress;
            private set => SetField(ref _isValidationInProgress, value);
        }

        public bool HasIssues
        {
            get => _hasIssues;
            private set
            {
                SetField(ref _hasIssues, value);
            }
        }

        public bool EtlToolLoaded
        {
            get => _etlToolLoaded;
            private set => SetField(ref _etlToolLoaded, value);
        }

        /// <summary>
        /// Derived from the list, so any code that changes GdmlErrors must raise the notification
        /// for this name itself.
        /// </summary>
        public bool HasGdmlErrors => GdmlErrors.Any();

        /// <summary>
        /// Replaces the assembly and validates it straight away. That run clears the previous
        /// results.
        /// </summary>
        public async Task LoadDataAsync(CancellationToken cancellationToken, ToolAssembly toolAssembly)
        {
            _toolAssembly = toolAssembly;
            await ValidateAsync(cancellationToken);
        }

        public async Task ValidateAsync(CancellationToken cancellationToken)
        {
            if (_toolAssembly == null)
            {
                return;
            }

            // Asks the previous run to stop and awaits it before this run starts clearing the
            // shared collections.
            await _validateTaskState.CancelAndWait();

            var thisTaskCancellationTokenSource = new CancellationTokenSource();
            // Either the caller's token or the private source can cancel the run. The linked
            // source is disposed when this method returns, which happens after the run has been
            // awaited.
            using var combinedSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, thisTaskCancellationTokenSource.Token);
            var token = combinedSource.Token;

            var validateTask = ValidateAsyncImpl(token);

            // Stored before awaiting, so a call that arrives during this run finds this run and
            // cancels it.
            _validateTaskState = new TaskStateController(thisTaskCancellationTokenSource, validateTask);

            await validateTask;
        }

        /// <summary>
        /// Clears the old results and builds the ETL tool off-thread. When the build yields null,
        /// only the build errors are shown. Otherwise the build errors, parameter info and GDML
        /// messages are loaded, and their highest level decides HasIssues. IsValidationInProgress
        /// is reset in finally, so it also resets on cancellation or an exception.
        /// </summary>
        public async Task ValidateAsyncImpl(CancellationToken cancellationToken)
        {
            if (_toolAssembly == null)
            {
                return;
            }

            IsValidationInProgress = true;

            try
            {
                GdmlErrors.Clear();
                ParameterInfos.Clear();
                EtlErrors.Clear();
                // Raised by hand because HasGdmlErrors is computed from the list.
                NotifyPropertyChanged(nameof(HasGdmlErrors));

                // Settings are read again on every run, so option changes saved in the repository
                // apply at the next validation.
                var toolAssemblySettings = _settingsRepository.GetAssemblySetting(_toolAssembly.ID);
                var errorAggregator = new ErrorAggregator();

                EtlToolLoaded = false;

                var etlTool = await BuildEtlToolAsync(_toolAssembly, toolAssemblySettings, errorAggregator, _toolAssembly.DocumentUnit);

                // Checked after the off-thread build, so a cancelled run stops before filling the
                // result lists. The OperationCanceledException goes up to the awaiting caller.
                cancellationToken.ThrowIfCancellationRequested();

                // Without a tool, HasIssues is set to true only when some error was logged;
                // otherwise it keeps the value left by the previous run.
                if (etlTool == null)
                {
                    var loadErrorLevel = LoadEtlErrors(errorAggregator.Errors);
                    EtlToolLoaded = false;
                    if (loadErrorLevel != null)
                    {
                        HasIssues = true;
                    }
                    return;
                }

                EtlToolLoaded = true;

                ErrorLevel? etlErrorLevel = LoadEtlErrors(errorAggregator.Errors);
                ErrorLevel? parametersErrorLevel = LoadParameterInfo(etlTool.Parameters);
                ErrorLevel? gdmlErrorLevel = await LoadGdmlConversionInfoAsync(_toolAssembly, etlTool);

                HasIssues = !ErrorHelper.IsOK(ErrorHelper.MaxError(etlErrorLevel, parametersErrorLevel, gdmlErrorLevel));
            }
            finally
            {
                IsValidationInProgress = false;
            }
        }

        /// <summary>
        /// The aggregator is filled on a thread-pool thread and is read only after the await.
        /// </summary>
        private Task<EspritTool.Etl.EtlTool> BuildEtlToolAsync(ToolAssembly toolAssembly, ToolAssemblySettings toolAssemblySettings, ErrorAggregator errorAggregator, ToolAssembly.UnitType toolUnit)
        {
            return Task.Run(() => _etlConverter.BuildEtlTool(toolAssembly, toolAssemblySettings, errorAggregator, toolUnit));
        }

        /// <summary>
        /// Returns null when there are no messages; otherwise it returns the level folded by
        /// MaxError across all of them.
        /// </summary>
        private ErrorLevel? LoadEtlErrors(IEnumerable<LogMessage> errors)
        {
            ErrorLevel? errorLevel = null;

            foreach (var logMessage in errors)
            {
                EtlErrors.Add(logMessage);

                errorLevel = ErrorHelper.MaxError(errorLevel, logMessage.ErrorLevel);
            }

            return errorLevel;
        }

        private ErrorLevel? LoadParameterInfo(IEnumerable<EspritTool.Etl.EtlParameter> parameters)
        {
            ErrorLevel? errorLevel = null;

            foreach (var parameter in parameters)
            {
                var parameterInfo = GetParameterInfo(parameter);

                ParameterInfos.Add(parameterInfo);

                errorLevel = ErrorHelper.MaxError(errorLevel, parameterInfo.ErrorLevel);
            }

            return errorLevel;
        }

        private async Task<ErrorLevel?> LoadGdmlConversionInfoAsync(ToolAssembly toolAssembly, EspritTool.Etl.EtlTool etlTool)
        {
            ErrorLevel? errorLevel = null;

            var logs = await GetGdmlConversionErrorsAsync(toolAssembly, etlTool);

            // Cleared again because the last clear happened before the earlier awaits.
            GdmlErrors.Clear();

            foreach (var logMessage in logs)
            {
                GdmlErrors.Add(logMessage);

                errorLevel = ErrorHelper.MaxError(errorLevel, logMessage.ErrorLevel);
            }

            NotifyPropertyChanged(nameof(HasGdmlErrors));

            return errorLevel;
        }

        private Task<IEnumerable<LogMessage>> GetGdmlConversionErrorsAsync(ToolAssembly toolAssembly, EspritTool.Etl.EtlTool etlTool)
        {
            return Task.Run(() => GetGdmlConversionErrors(toolAssembly, etlTool));
        }

        /// <summary>
        /// Converts into a throwaway temp file only to collect its messages. A false result is
        /// turned into an exception so that both ways of failing end up as a single Error entry in
        /// the same aggregator. Messages logged before the failure are kept.
        /// </summary>
        private IEnumerable<LogMessage> GetGdmlConversionErrors(ToolAssembly toolAssembly, EspritTool.Etl.EtlTool etlTool)
        {
            var errorAggregator = new ErrorAggregator();

            var gdmlConverter = _gdmlConverterFactory.CreateGdmlConverter();

            using (var tempFile = new TempFile())
            {
                try
                {
                    if (!gdmlConverter.ConvertToGdml(tempFile.FilePath, toolAssembly, etlTool, errorAggregator))
                    {
                        throw new Exception(string.Format(Resources.LordeVelConversionFailed, toolAssembly.ID, tempFile.FilePath, toolAssembly.Name));
                    }
                }
                catch (Exception e)
                {
                    errorAggregator.LogError(ErrorLevel.Error, e.Message, null);
                }

                return errorAggregator.Errors;
            }
        }

        /// <summary>
        /// Sorts each dependency request's candidate names by their position relative to the
        /// effective one. Example: requested A, B, C with effective B gives used B, not found A and
        /// alternative C. If no candidate matches, all of them go to not found.
        /// </summary>
        private ParameterInfoViewModel GetParameterInfo(EspritTool.Etl.EtlParameter parameter)
        {
            var parameterInfo = new ParameterInfoViewModel(parameter.ClCode.Code, parameter.ClCode.Name, parameter.ToString("0.####"));

            var parametersUsed = new List<string>();
            var parametersNotFound = new List<string>();
            var parametersAlternative = new List<string>();

            if (parameter is EspritTool.Etl.EtlParameterEx parameterEx && parameterEx.Dependencies != null)
            {
                foreach (var request in parameterEx.Dependencies.ParameterRequests)
                {
                    bool foundParameter = false;
                    foreach (var requestedParameter in request.RequestedParameters)
                    {
                        if (requestedParameter == request.EffectiveParameter)
                        {
                            foundParameter = true;
                            parametersUsed.Add(requestedParameter);
                        }
                        else if (foundParameter)
                        {
                            parametersAlternative.Add(requestedParameter);
                        }
                        else
                        {
                            parametersNotFound.Add(requestedParameter);
                        }
                    }
                }
            }

            // Each issue counts as Warning when its substitute level is Warning and as Info
            // otherwise. No issues leaves the level null.
            var issues = _etlBuilder.ExtractIssuesFromEtlParameter(parameter).ToList();

            ErrorLevel? errorLevel = null;
            foreach (var issue in issues)
            {
                errorLevel = ErrorHelper.MaxError(errorLevel, issue.SubstituteWarningLevel == EspritTool.PropertyDefaults.SubstituteWarningLevel.Warning ? ErrorLevel.Warning : ErrorLevel.Info);
            }

            parameterInfo.ParametersUsed = string.Join(",", parametersUsed);
            parameterInfo.ParametersNotFound = string.Join(",", parametersNotFound);
            parameterInfo.ParametersAlternative = string.Join(",", parametersAlternative);
            parameterInfo.ErrorLevel = errorLevel;

            // Warnings stays unset when there are no issues; otherwise it holds one message per
            // line.
            if (issues.Any())
            {
                parameterInfo.Warnings = string.Join(Environment.NewLine, issues.Select(issue => issue.Message));
            }

            return parameterInfo;
        }
    }
}
