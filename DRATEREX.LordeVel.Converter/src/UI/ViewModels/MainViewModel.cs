/*
 * Drives the main window: the user opens a job report from a zip archive or an XML file, sees its
 * tool assemblies, and hands the selected ones to an export handler through the OnExport event.
 * Opening goes through GetJobFolder, which extracts archives into temporary directories that are
 * kept until Dispose. It then runs Job.LoadFromXML and VerifyJob, and finally BeginLoadData, which
 * posts LoadDataAsync to the UI synchronization context captured in the constructor. LoadDataAsync
 * rebuilds ToolAssemblies, carrying state over by ID when merging, and starts report loading that
 * the next load cancels through _loadDataTaskState. The help, update and issue-report commands
 * start external processes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using DRATEREX.LordeVel.Converter.Assembly;
using DRATEREX.LordeVel.Converter.Domain;
using DRATEREX.LordeVel.Converter.Errors;
using DRATEREX.LordeVel.Converter.Settings;
using DRATEREX.LordeVel.Converter.UI.Base;
using DRATEREX.LordeVel.Converter.Utilities;
using DRATEREX.LordeVel.MiviNorReader;
using DRATEREX.LordeVel.MiviNorReader.Output;
using DRATEREX.LordeVel.Utilities;
using DPSharedWPF.Common;
using Microsoft.Win32;
using Mcl = DRATEREX.LordeVel.Converter.Properties.Resources;

namespace DRATEREX.LordeVel.Converter.UI.ViewModels
{
    /// <summary>
    /// Must be constructed on the UI thread, because the constructor captures
    /// SynchronizationContext.Current and BeginLoadData later posts all view updates through it.
    /// </summary>
    public class MainViewModel : WindowViewModel
    {
        #region Define

        /// <summary>
        /// The minimum supported version of the job.
        /// </summary>
        private static readonly Version MinSupportedJobVersion = new Version(3, 5);

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="MainViewModel" /> class.
        /// </summary>
        /// <param name="window">The <see cref="IWindow"/> that is hosting this view model.</param>
        /// <param name="etlBuilder"> Provides etl files. </param>
        /// <param name="gdmlConverterFactory"> Provides GDML converter class. </param>
        /// <param name="settingsRepository"> Provides access to settings of the GDML converter. </param>
        /// <param name="messageService"> Provides information to user. </param>
        /// <param name="toolTypesForManualImport"> List of SupportedTurnTools. </param>
        /// <param name="espritVersion"> The version of the Esprit installation that shall import files exported from the converter. </param>
        /// <param name="documentUnit"> The document unit (inch/mm).</param>
        public MainViewModel(IWindow window, IEtlBuilder etlBuilder, IGdmlConverterFactory gdmlConverterFactory, 
            ISettingsRepository settingsRepository, IMessageService messageService, 
            IReadOnlyList<EspritToolType> toolTypesForManualImport, string espritVersion,
            ToolAssembly.UnitType documentUnit) 
            : base(window)
        {
            _documentUnit = documentUnit;
            _espritVersion = espritVersion;
            this._etlBuilder = etlBuilder;
            this._gdmlConverterFactory = gdmlConverterFactory;
            _settingsRepository = settingsRepository;
            _messageService = messageService;

            OpenJobCommand = new RelayCommand(this.OpenJobCommandExecute);
            // The export command is enabled only while at least one loaded assembly is selected. A
            // null collection compares as null, not true, so the command is disabled before any
            // job is loaded.
            ExportToEspritCommand = new RelayCommand(o => ToolAssemblies?.Any(ta => ta.IsSelectedForConversion) == true, this.ExportToEspritCommandExecute);
            
            HelpCommand = new RelayCommand(this.HelpCommandExecute);
            CheckForUpdateCommand = new RelayCommand(this.CheckForUpdateCommandExecute);
            ReportIssueCommand = new RelayCommand(this.ReportIssueCommandExecute);

            // The status column stays hidden until an export runs or LoadDataAsync finds an
            // assembly whose status is not NotStarted.
            IsExportToEspritStatusColumnVisible = false;
            // Starts as true and only becomes false once RefreshValidationIssuesStatus finds no
            // report with issues.
            HasValidationIssues = true;
            this._toolTypesForManualImport = toolTypesForManualImport;

            // Read by BeginLoadData. If this is null because construction happened off the UI
            // thread, posting loads cannot work.
            _uiSyncContext = SynchronizationContext.Current;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Synchronizes with UI thread.
        /// </summary>
        private readonly SynchronizationContext _uiSyncContext;

        /// <summary>
        /// The "Mount tools on first available" checkbox state shows if the job should be imported as "Mount on tools on first available".
        /// </summary>
        public bool IsMountToolsOnFirstAvailable { get; set; }

        /// <summary>
        /// Replaced as a whole by LoadDataAsync rather than edited in place. The setter raises the
        /// change notification, so bindings follow the new instance.
        /// </summary>
        private ObservableCollection<ToolAssemblyViewModel> _toolAssemblies;

        /// <summary>
        /// The toolAssemblies with available data.
        /// </summary>
        public ObservableCollection<ToolAssemblyViewModel> ToolAssemblies
        {
            get => this._toolAssemblies;
            private set => this.SetField(ref this._toolAssemblies, value);
        }

        private bool _isExportToEspritStatusColumnVisible;

        /// <summary>
        /// Identifies if exportStatus columns should be visible.
        /// </summary>
        public bool IsExportToEspritStatusColumnVisible
        {
            get => this._isExportToEspritStatusColumnVisible;
            set => this.SetField(ref this._isExportToEspritStatusColumnVisible, value);
        }

        private bool _hasValidationIssues;

        /// <summary>
        /// Identifies if any of Tool Assembly could not be imported in Esprit.
        /// </summary>
        public bool HasValidationIssues
        {
            get => this._hasValidationIssues;
            set => this.SetField(ref this._hasValidationIssues, value);
        }

        /// <summary>
        /// Gets the formatted title.
        /// </summary>
        public string Title => Mcl.McJobManagementTitle;

        private string _jobName;

        /// <summary>
        /// The name of the loaded job.
        /// </summary>
        public string JobName
        {
            get => this._jobName;
            private set => this.SetField(ref this._jobName, value);
        }

        #endregion

        #region Commands

        /// <summary>
        /// Gets the command to open the job xml-file.
        /// </summary>
        public RelayCommand OpenJobCommand { get; }

        /// <summary>
        /// Gets the command to export the selected tool assemblies to Esprit.
        /// </summary>
        public RelayCommand ExportToEspritCommand { get; }

        /// <summary>
        /// Gets the command to view the help.
        /// </summary>
        public RelayCommand HelpCommand { get; }

        /// <summary>
        /// Gets the command to view the website for updates.
        /// </summary>
        public RelayCommand CheckForUpdateCommand { get; }

        /// <summary>
        /// Gets the command to report an issue.
        /// </summary>
        public RelayCommand ReportIssueCommand { get; }

        private Cursor _cursor;

        /// <summary>
        /// Gets or sets the Cursor.
        /// </summary>
        public Cursor Cursor
        {
            get => this._cursor;
            set => this.SetField(ref this._cursor, value);
        }

        /// <summary>
        /// Executes the OpenJobCommand command.
        /// </summary>
        /// <param name="o"> Dummy parameter. </param>
        private void OpenJobCommandExecute(object o)
        {
            // A single dialog accepts either the archive form or the bare XML form of a job
            // report.
            var ofd = new OpenFileDialog
            {
                // ReSharper disable once LocalizableElement
                Filter = Mcl.McJobReportsZipFileFilter + "|" + Mcl.McJobReportsXmlFileFilter
            };

            if (ofd.ShowDialog() != true)
            {
                return;
            }

            Cursor currentCursor = this.Cursor;
            // Uses the global Mouse override for the wait cursor. The finally block sets it back
            // to the value the Cursor property held before, not to the previous override.
            Mouse.OverrideCursor = Cursors.Wait;

            try
            {
                var fileName = ofd.FileName;
                // For an XML file the job folder is its parent directory. For a zip, the archive
                // path itself is passed on and GetJobFolder extracts it.
                var directory = (!fileName.EndsWith(".zip", StringComparison.OrdinalIgnoreCase)) ? Path.GetDirectoryName(fileName) ?? string.Empty : fileName;

                // It can be .zip file or folder.
                string reportFileName = fileName.EndsWith(".zip", StringComparison.OrdinalIgnoreCase) ? "Report.xml" : Path.GetFileName(fileName);

                // With no job loaded there is nothing to merge into, so the file always replaces.
                // Example: with job "A" open, answering anything but yes merges the new file's
                // assemblies into "A".
                bool replaceTools = true;
                if (_job != null) 
                {
                    replaceTools = this._messageService.ShowQuestion(this.Title, string.Format(Mcl.McDoYouWantReplaceTools, " " + this.JobName), false) == true;
                }

                if (replaceTools)
                {
                    // _job is assigned only after LoadJob returns. If loading or VerifyJob throws,
                    // the previously loaded job stays in place.
                    this._job = LoadJob(directory, reportFileName);
                }
                else
                {
                    ImportToolAssemblies(directory, reportFileName);
                }
            }
            catch (Exception ex)
            {
                // Any load, extraction or verification failure is shown as a message and ends the
                // command without calling Show.
                this._messageService.ShowError(this.Title, ex.Message);
                return;
            }
            finally
            {
                Mouse.OverrideCursor = currentCursor;
            }

            this.Show(true);
        }

        /// <summary>
        /// Merges the assemblies of another report into the loaded job. Assemblies whose ID matches
        /// are updated by UpdateOrAddToolAssembly, others are added, and the view is refreshed
        /// while keeping per-assembly state.
        /// </summary>
        private void ImportToolAssemblies(string zipOrFolderPath, string reportFileName)
        {
            // Merging requires a loaded job. OpenJobCommandExecute only calls this when _job is
            // set, so this guards direct misuse.
            if (this._job == null)
            {
                throw new Exception(Mcl.JobDataNotLoaded);
            }

            // Load tool assemblies.
            var newToolAssemblies = LoadToolAssemblies(zipOrFolderPath, reportFileName);

            // Add tool assemblies.
            foreach (var newToolAssembly in newToolAssemblies)
            {
                // The new report is verified but never becomes _job; only its assemblies are
                // carried into the existing job.
                this._job.UpdateOrAddToolAssembly(newToolAssembly);
            }

            // Update view.
            this.BeginLoadData(this._job, false);
        }

        /// <summary>
        /// Builds the export request and leaves the actual export to whichever handler subscribed
        /// to OnExport. Per-assembly progress is expected back through
        /// SetConvertingToolAssemblyStatus.
        /// </summary>
        private void ExportToEspritCommandExecute(object o)
        {
            if (this._job == null || this.ToolAssemblies == null)
            { 
                throw new Exception(Mcl.JobDataNotLoaded);
            }

            Cursor currentCursor = this.Cursor;
            // Uses the bound Cursor property, unlike the open command, so the wait cursor covers
            // the synchronous OnExport handlers and is restored in finally.
            this.Cursor = System.Windows.Input.Cursors.Wait;

            try
            {
                // Retrieve values.
                var selectedToolAssembliesVm = ToolAssemblies.Where(ta => ta.IsSelectedForConversion).ToList();
                // Shown before raising the event so status updates made by the handler are visible
                // at once.
                this.IsExportToEspritStatusColumnVisible = true;

                // Each Tool carries only the parameters the user edited, keyed by ClCode.
                // ToDictionary throws if two edited parameters share a ClCode, and the exception
                // passes through after the cursor is restored.
                OnExport?.Invoke(this, new ExportToEspritEventArgs(
                    job: this._job, 
                    tools: selectedToolAssembliesVm.Select(ta => 
                        new Tool(ta.Id, ta.Name, ta.Unit, ta.ToolAssemblyReport.ParameterInfos.Where(p => p.IsEdited).ToDictionary(p => p.ClCode, p => p.UserValue))), 
                    mountToolsOnFirstAvailable: this.IsMountToolsOnFirstAvailable));
            }
            finally
            {
                this.Cursor = currentCursor;
            }
        }

        /// <summary>
        /// Raised when the selected tools shall be exported to Esprit.
        /// </summary>
        public event EventHandler<ExportToEspritEventArgs> OnExport;

        /// <summary>
        /// Carries the job, the chosen tools and the mount option to OnExport subscribers.
        /// </summary>
        public class ExportToEspritEventArgs : EventArgs
        {
            /// <summary>
            /// Retrieves the tools which should be exported.
            /// </summary>
            public IReadOnlyList<Tool> Tools { get; }

            /// <summary>
            /// Retrieves the job which should be exported.
            /// </summary>
            public Job Job { get; }
            
            /// <summary>
            /// Identifies whether the job should be mounted on first available machine.
            /// </summary>
            public bool MountToolsOnFirstAvailable { get; }

            /// <summary>
            /// Constructor
            /// </summary>
            public ExportToEspritEventArgs(Job job, IEnumerable<Tool> tools, bool mountToolsOnFirstAvailable)
            {
                this.Job = job;
                // Materializes the tools into a read-only list at construction, so the deferred
                // Select from the caller runs once here rather than in each handler.
                this.Tools = tools.ToList().AsReadOnly();
                this.MountToolsOnFirstAvailable = mountToolsOnFirstAvailable;
            }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Returns a folder that holds the report. A directory path is used as is. A file path,
        /// meaning a zip archive, is extracted into a fresh TempDirectory under a subfolder named
        /// after the archive, for example "job42.zip" becomes "&lt;temp&gt;\job42". The temp
        /// directory is recorded for disposal.
        /// </summary>
        private string GetJobFolder(string zipOrFolderPath)
        {
            // File.GetAttributes throws for a missing path, and OpenJobCommandExecute shows that
            // as an error.
            var attributes = File.GetAttributes(zipOrFolderPath);
            var isDirectory = attributes.HasFlag(FileAttributes.Directory);
            string jobFolder = zipOrFolderPath;
            if (!isDirectory)
            {
                var tempDir = new TempDirectory();
                _tempDirectories.Add(tempDir);
                var fileNameWithoutPath = Path.GetFileNameWithoutExtension(zipOrFolderPath);
                jobFolder = Path.Combine(tempDir.DirectoryPath, fileNameWithoutPath);
                ZipHelper.UnZip(zipOrFolderPath, jobFolder);
            }

            return jobFolder;
        }

        /// <summary>
        /// Loads and verifies the job, then schedules the view rebuild with resetOldAssemblies
        /// true, so no status or selection survives from an earlier job.
        /// </summary>
        private Job LoadJob(string zipOrFolderPath, string reportFileName)
        {
            string jobFolder = GetJobFolder(zipOrFolderPath);

            var job = new Job();
            job.LoadFromXML(Path.Combine(jobFolder, reportFileName), this._documentUnit);
            // Verification must precede BeginLoadData so a rejected job throws before the view is
            // touched.
            this.VerifyJob(job);
            this.BeginLoadData(job, true);

            return job;
        }

        /// <summary>
        /// Loads and verifies a second report only to take its assemblies. Unlike LoadJob it does
        /// not schedule a view update; the caller does that after merging.
        /// </summary>
        private IEnumerable<ToolAssembly> LoadToolAssemblies(string zipOrFolderPath, string reportFileName)
        {
            string jobFolder = GetJobFolder(zipOrFolderPath);

            var job = new Job();
            job.LoadFromXML(Path.Combine(jobFolder, reportFileName), this._documentUnit);
            this.VerifyJob(job);

            return job.ToolAssemblies;
        }

        /// <summary>
        /// Checks the job for version and compatibility version.
        /// </summary>
        /// <param name="job"></param>
        private void VerifyJob(Job job)
        {
            if (job.Version < MinSupportedJobVersion)
            {
                // Rejects the job outright. Unsupported or limited-support tools below only
                // produce a warning and loading continues.
                throw new Exception(string.Format(Mcl.McCloudJobIsOutdated, MinSupportedJobVersion.ToString(2)));
            }

            // Check for ESPRIT target.
            if (job.Target.ToLowerInvariant() != "esprit" &&
                job.Target.ToLowerInvariant() != "esprit edge")
            {
                // The target comparison is case-insensitive and accepts exactly two values.
                throw new Exception(string.Format(Mcl.McCloudJobTargetIsNotSupported, job.Target));
            }

            // Check for unsupported toolAssemblies.
            var hasUnsupportedTools = false;
            // Limited-support tools alone give the milder warning heading; unsupported turning
            // tools or GDML graphics switch it to the unsupported heading.
            var hasLimitedSupportTools = false;
            var toolsMessageParts = new List<string>();

            // Warn about limited support turning tools.
            if (job.ToolAssemblies.Any(ta => ta.MainTool?.IsLimitedSupportTurning == true))
            {
                hasLimitedSupportTools = true;
                toolsMessageParts.Add(Mcl.JobContainsLimittedSupportTurningTools);
            }

            // Warn about unsupported turning tools.
            if (job.ToolAssemblies.Any(ta => ta.MainTool?.IsUnsupportedTurningTool == true))
            {
                hasUnsupportedTools = true;
                toolsMessageParts.Add(string.Format(Mcl.JobContainsToolsThatCannotBeImportedTurningToolsNotSupported, Mcl.ManualImport));
            }

            // Check for GDML toolAssemblies.
            if (job.ToolAssemblies.Any(ta => ta.HasGDMLGraphics()))
            {
                hasUnsupportedTools = true;
                toolsMessageParts.Add(Mcl.JobContainsGDML);
            }
            
            if (hasUnsupportedTools || hasLimitedSupportTools)
            {
                // Example: a job with limited-support turning tools and GDML tools gets the
                // unsupported heading and two message parts; with only limited-support tools, the
                // limited-support heading and one part.
                string info = Mcl.UnsupportedTools;
                if (!hasUnsupportedTools)
                {
                    info = Mcl.LimittedSupportTools;
                }

                // Parts are separated by a blank line.
                var toolsMessage = string.Join("\n\n", toolsMessageParts);
                this._messageService.ShowWarning(info, toolsMessage);
            }
        }

        /// <summary>
        /// Collects a body text and an optional attachment, then opens a mail draft. A failure
        /// creating the report only drops the attachment.
        /// </summary>
        private void ReportIssueCommandExecute(object obj)
        {
            var emailBody = GenerateEmailBody();

            string filePath = null;
            try
            {
                filePath = this.CreateToolAssemblyReport();
            }
            catch (Exception)
            {
                // Ignored
            }

            // A null filePath makes LaunchEmailClient fall back to a plain mailto URI without an
            // attachment.
            LaunchEmailClient("support@toolcloud.example", "ESPRIT EDGE Extension Support Request", emailBody, filePath);
        }

        private string GenerateEmailBody()
        {
            try
            {
                // The body always starts with a placeholder for the user to replace. Job details
                // are appended only when a job is loaded.
                StringBuilder emailBody = new StringBuilder("[Issue description]");
                if (this._job != null)
                {
                    emailBody.AppendLine("\n\n#############################################\n\n");
                    emailBody.AppendLine("Job ID: " + this._job.ID);
                    emailBody.AppendLine("Job Name: " + this._job.Name);
                    emailBody.AppendLine("Job Description: " + this._job.Description);
                    emailBody.AppendLine("Job Owner: " + this._job.Owner); // Username
                    emailBody.AppendLine("Job Language: " + this._job.Language);
                    emailBody.AppendLine($"Job Server Version: {this._job.Version}");
                }

                return emailBody.ToString();

            }
            catch (Exception)
            {
                // Any failure while building the body yields this fixed fallback text, so the
                // report command still opens a draft.
                return "Hello,\n\nI need help with...\n\n(Details could not be generated due to an error.)";
            }
        }

        /// <summary>
        /// Writes a tab-separated list with one row per tool item (publisher, order number,
        /// assembly name) to a fixed file name in the temp folder, overwriting any earlier one.
        /// Returns the path, or null on failure or with no job.
        /// </summary>
        private string CreateToolAssemblyReport()
        {
            string filePath = null;

            try
            {
                // Create & name the file
                filePath = Path.Combine(Path.GetTempPath(), "JobReport.txt");

                // Build file.
                using (var writer = new StreamWriter(filePath, false))
                {
                    // Add column names.
                    writer.WriteLine("Brand\tPart Number\tAssembly Name");

                    // Add Tool Assemblies.
                    if (this._job?.ToolAssemblies != null)
                    {
                        foreach (var ta in this._job.ToolAssemblies)
                        {
                            foreach (var tool in ta.ToolItems)
                            {
                                writer.WriteLine(tool.Publisher + "\t" + tool.OrderNumber + "\t" + ta.Name);
                            }
                        }
                    }
                    else
                    {
                        // The header line has already been written by this point, so the file
                        // exists containing only that line, but null is returned and no attachment
                        // is used.
                        return null;
                    }
                }

                return filePath;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private void LaunchEmailClient(string email, string subject, string body, string filePath)
        {
            try
            {
                // Whitespace-only paths are treated as no attachment.
                filePath = string.IsNullOrWhiteSpace(filePath) ? null : filePath;

                // If a valid file path exists.
                if (filePath != null && File.Exists(filePath))
                {
                    // Launch the users default email client, then auto populate the fields
                    var psi = new ProcessStartInfo
                    {
                        FileName = "outlook.exe",
                        Arguments = $"/c ipm.note /m \"{email}?subject={Uri.EscapeDataString(subject)}&body={Uri.EscapeDataString(body)}\" /a \"{filePath}\"",
                        UseShellExecute = true
                    };

                    // With an existing attachment it starts a mail client executable whose
                    // arguments create a new message with recipient, escaped subject and body, and
                    // the file attached.
                    Process.Start(psi);
                }
                else
                {
                    // Without an attachment it builds a mailto URI and lets the shell open the
                    // default handler. Subject and body are percent-escaped with
                    // Uri.EscapeDataString.
                    string uri = $"mailto:{email}?subject={Uri.EscapeDataString(subject)}&body={Uri.EscapeDataString(body)}";

                    ProcessStartInfo psi = new ProcessStartInfo
                    {
                        FileName = uri,
                        UseShellExecute = true
                    };
                    System.Diagnostics.Process.Start(psi);
                }
            }
            catch(Exception)
            {
                // Ignored
            }
        }

        private void CheckForUpdateCommandExecute(object obj)
        {
            string uri = "https://www.toolcloud.example/espritedge/";

            System.Diagnostics.Process.Start(uri);
        }

        private void HelpCommandExecute(object obj)
        {
            // The help page path includes the version passed to the constructor.
            string uri = $"https://docs.cadvendor.example/ew/help/Esprit/EDGE/en/{_espritVersion}/main/topics/Cloud-OpenCloudJob.html";

            System.Diagnostics.Process.Start(uri);
        }

        /// <summary>
        /// Public entry point for reporting per-assembly status; report loading also uses it to
        /// mark progress. An unknown toolId changes nothing. When errors are given, the assembly's
        /// old errors are cleared and only entries whose Data is an int equal to toolId are added.
        /// For example, errors tagged 7 and 9 with toolId 7 add only the first.
        /// </summary>
        public void SetConvertingToolAssemblyStatus(int toolId, JobToAssemblyExportStatus exportStatus, IEnumerable<LogMessage> errors = null)
        {
            var toolAssemblyVm = ToolAssemblies?.FirstOrDefault(tool => tool.Id == toolId);

            if (toolAssemblyVm != null)
            {
                toolAssemblyVm.ExportStatus = exportStatus;
            }

            if (errors != null)
            {
                toolAssemblyVm?.CleanErrors();

                foreach (var err in errors)
                {
                    if (err.Data is int errToolId)
                    {
                        if (toolId == errToolId)
                            toolAssemblyVm?.AddErrors(err);
                    }
                }
            }

            // Enforce UI to update changing the value on the GUI while processing the import
            UIProcessingHelper.ProcessUITasks();
        }

        private void RefreshValidationIssuesStatus()
        {
            // Recomputes the flag over every report. A null collection yields false.
            HasValidationIssues = this.ToolAssemblies?.Any(ta => ta.ToolAssemblyReport.HasIssues) == true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Temp directories are disposed after closing, so archives extracted by
                // GetJobFolder live for the whole window lifetime.
                SuccessClose();

                foreach (var tempDirectory in _tempDirectories)
                {
                    tempDirectory?.Dispose();
                }
            }
        }

        #endregion

        #region Background worker

        /// <summary>
        /// Provides cancellation functionality.
        /// </summary>
        private TaskStateController _loadDataTaskState = new TaskStateController();

        /// <summary>
        /// Runs the validation process.
        /// </summary>
        /// <param name="job"> The job to be validated. </param>
        /// <param name="resetOldAssemblies"> Whether the state of previously loaded tool assemblies is discarded. </param>
        private void BeginLoadData(Job job, bool resetOldAssemblies)
        {
            // Posting to the UI context makes the whole load, including collection replacement,
            // run on the UI thread. Cancellations from a newer load are swallowed, and other
            // exceptions are not caught here.
            _uiSyncContext.Post(async o =>
            {
                try
                {
                    await this.LoadDataAsync(job, resetOldAssemblies);
                }
                catch (OperationCanceledException) { }
            }, null);
        }

        /// <summary>
        /// Rebuilds the assembly view models for a job. With resetOldAssemblies false, an assembly
        /// whose ID matched an existing view model keeps its export status, errors and selection;
        /// with true all start fresh. It then loads report data and awaits it.
        /// </summary>
        public async Task LoadDataAsync(Job job, bool resetOldAssemblies)
        {
            // Abort data load in progress.
            await this._loadDataTaskState.CancelAndWait();

            if (ToolAssemblies == null)
                ToolAssemblies = new ObservableCollection<ToolAssemblyViewModel>();

            var origToolAssemblies = new List<ToolAssemblyViewModel>();

            var toolAssembliesById = new Dictionary<int, ToolAssemblyViewModel>();
            foreach (var ta in ToolAssemblies)
            {
                // With duplicate IDs the last view model wins.
                toolAssembliesById[ta.Id] = ta;
            }

            if (resetOldAssemblies)
            {
                toolAssembliesById.Clear();
            }

            // To preserve loading properties from the previous run.
            foreach (var newTa in job.ToolAssemblies)
            {
                var newTaVm = CreateToolAssemblyViewModel(newTa);
                // Writes the view model's unit back onto the domain assembly.
                newTa.DocumentUnit = newTaVm.Unit;
                origToolAssemblies.Add(newTaVm);

                if (toolAssembliesById.TryGetValue(newTa.ID, out var prevTa))
                {
                    newTaVm.ExportStatus = prevTa.ExportStatus;
                    newTaVm.Errors.AddRange(prevTa.Errors);
                    newTaVm.IsSelectedForConversion = prevTa.IsSelectedForConversion;
                }
            }

            // Unsubscribes the old reports before they are dropped, keeping the subscribe and
            // unsubscribe pair balanced.
            ClearToolAssemblies();

            ToolAssemblies = new ObservableCollection<ToolAssemblyViewModel>(origToolAssemblies);
            // Example: after merging into a job whose assemblies were already exported,
            // carried-over statuses keep the column visible.
            IsExportToEspritStatusColumnVisible = origToolAssemblies.Any(taVm => taVm.ExportStatus != JobToAssemblyExportStatus.NotStarted);

            JobName = job.Name;

            // Start data load in progress.
            var newCts = new CancellationTokenSource();
            // Iterates the new ToolAssemblies collection, so it must start after the collection is
            // replaced above.
            var loadDataTask = this.LoadToolAssembliesReportDataAsync(newCts.Token, job.ToolAssemblies);

            // Stored before awaiting so a load started meanwhile can cancel this one.
            this._loadDataTaskState = new TaskStateController(newCts, loadDataTask);

            await loadDataTask;
        }

        /// <summary>
        /// Creates and fills one view model and subscribes to its report's validation changes;
        /// ClearToolAssemblies removes that subscription.
        /// </summary>
        private ToolAssemblyViewModel CreateToolAssemblyViewModel(ToolAssembly toolAssembly)
        {
            // The mcType attribute is passed as null when the assembly has no main tool.
            var toolAssemblyVm = new ToolAssemblyViewModel(
                toolAssembly.ID, toolAssembly.Name, this._documentUnit, toolAssembly.MainTool?.GetAttribute("mcType"), this._etlBuilder, this._gdmlConverterFactory, this._settingsRepository, this._toolTypesForManualImport);

            // Load model.
            toolAssemblyVm.LoadData(toolAssembly);

            toolAssemblyVm.ToolAssemblyReport.PropertyChanged += ValidationOnPropertyChanged;

            return toolAssemblyVm;
        }

        private void ClearToolAssemblies()
        {
            if (ToolAssemblies == null)
                return;

            // Dispose.
            foreach (var toolAssembly in ToolAssemblies)
            {
                toolAssembly.ToolAssemblyReport.PropertyChanged -= ValidationOnPropertyChanged;
            }

            // Clear.
            ToolAssemblies.Clear();
        }

        /// <summary>
        /// Reacts on validated toolAssemblies.
        /// </summary>
        private void ValidationOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Avoids a full recompute when one report cannot change the overall flag. A report
            // gaining issues while the flag is already true, or clearing issues while it is
            // already false, returns early. Any other change recounts all reports.
            if (e.PropertyName == nameof(ToolAssemblyReportViewModel.HasIssues))
            {
                if (sender is ToolAssemblyReportViewModel report)
                {
                    if (report.HasIssues && this.HasValidationIssues == true ||
                        !report.HasIssues && this.HasValidationIssues != true)
                    {
                        return;
                    }

                    this.RefreshValidationIssuesStatus();
                }
            }
        }

        /// <summary>
        /// Loads report data for each view model in turn, marking it InProgress and then restoring
        /// its previous status. Cancellation is checked before each assembly, and the result is
        /// true if any load reported issues.
        /// </summary>
        private async Task<bool> LoadToolAssembliesReportDataAsync(CancellationToken token, IReadOnlyList<ToolAssembly> toolAssemblies)
        {
            if (this.ToolAssemblies == null)
            {
                return false;
            }

            var hasValidationIssues = false;

            foreach (var toolAssemblyViewModel in this.ToolAssemblies)
            {
                token.ThrowIfCancellationRequested();

                // Mark the next as being imported.
                var exportStatus = toolAssemblyViewModel.ExportStatus;
                this.SetConvertingToolAssemblyStatus(toolAssemblyViewModel.Id, JobToAssemblyExportStatus.InProgress);

                // Each view model was built from this same list, so a matching ID exists. With
                // duplicate IDs the first assembly is used.
                var toolAssembly = toolAssemblies.First(ta => ta.ID == toolAssemblyViewModel.Id);

                if (await toolAssemblyViewModel.LoadToolAssemblyReportDataAsync(token, toolAssembly))
                {
                    hasValidationIssues = true;
                }

                // Restores the status captured before loading, so a prior export result is not
                // overwritten by InProgress.
                this.SetConvertingToolAssemblyStatus(toolAssemblyViewModel.Id, exportStatus);
            }

            return hasValidationIssues;
        }

        #endregion

        private Job _job;
        private IEtlBuilder _etlBuilder;
        private IGdmlConverterFactory _gdmlConverterFactory;

        private readonly ISettingsRepository _settingsRepository;

        private readonly ToolAssembly.UnitType _documentUnit;
        private readonly string _espritVersion;
        private readonly IMessageService _messageService;
        private readonly IReadOnlyList<EspritToolType> _toolTypesForManualImport;

        /// <summary>
        /// The list of temporary directories.
        /// </summary>
        private List<TempDirectory> _tempDirectories = new List<TempDirectory>();
    }
}
