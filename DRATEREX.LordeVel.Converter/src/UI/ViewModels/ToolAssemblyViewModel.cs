/*
 * Represents one tool assembly in the conversion list. It owns three child view models, all built
 * in the constructor from the same settings repository: data (the item tree and parameters),
 * report (validation) and options (import settings keyed by the assembly id). LoadData fills the
 * image, the performance table and the item data synchronously. The report is loaded separately
 * through LoadToolAssemblyReportDataAsync, which returns whether validation found issues. It also
 * carries the conversion selection, the export status and a list of errors added from outside.
 */
using DRATEREX.LordeVel.Converter.Assembly;
using DRATEREX.LordeVel.Converter.Domain;
using DRATEREX.LordeVel.Converter.Errors;
using DRATEREX.LordeVel.Converter.Settings;
using DRATEREX.LordeVel.MiviNorReader.Output;
using DPSharedWPF.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ToolAssembly = DRATEREX.LordeVel.MiviNorReader.Output.ToolAssembly;

namespace DRATEREX.LordeVel.Converter.UI.ViewModels
{
    public class ToolAssemblyViewModel : ViewModelBase
    {
        private JobToAssemblyExportStatus _exportStatus;
        private bool _isSelectedForConversion;
		private ISettingsRepository _settingsRepository;

		/// <summary>
		/// A plain List raises no collection events, so views learn of changes only through the
		/// Errors property notification that AddErrors and CleanErrors raise.
		/// </summary>
		public List<LogMessage> Errors { get; } = new List<LogMessage>();
        public ObservableCollection<PerformanceParameterViewModel> PerformanceParameters { get; } = new ObservableCollection<PerformanceParameterViewModel>();

        public ToolAssemblyViewModel(int id, string name, ToolAssembly.UnitType unit, string mainToolMcType, IEtlBuilder etlBuilder, IGdmlConverterFactory gdmlConverterFactory, ISettingsRepository settingsRepository, IEnumerable<EspritToolType> toolTypesForManualImport)
        {
            Id = id;
            Name = name;
            Unit = unit;
            MainToolMcType = mainToolMcType;
			_settingsRepository = settingsRepository;

            ToolAssemblyData = new ToolAssemblyDataViewModel(new ObservableCollection<ToolItemViewModel>());
            ToolAssemblyReport = new ToolAssemblyReportViewModel(etlBuilder, gdmlConverterFactory, settingsRepository);
            Options = new ToolAssemblyOptionsViewModel(id, settingsRepository, toolTypesForManualImport);

            // A new assembly starts selected for conversion, with its export not started.
            IsSelectedForConversion = true;
            ExportStatus = JobToAssemblyExportStatus.NotStarted;
        }

        public bool IsSelectedForConversion
        {
            get => _isSelectedForConversion;
            set => SetField(ref _isSelectedForConversion, value);
        }

        public JobToAssemblyExportStatus ExportStatus
        {
            get => _exportStatus;
            set => SetField(ref _exportStatus, value);
        }

        public int Id { get; }
        public string Name { get; }
        public ToolAssembly.UnitType Unit { get; }
        public string MainToolMcType { get; }

        /// <summary>
        /// LoadData sets this only when an image file could be read and decoded.
        /// </summary>
        public ImageSource Image { get; set; }
        public ToolAssemblyDataViewModel ToolAssemblyData { get; }
        public ToolAssemblyReportViewModel ToolAssemblyReport { get; }
        public ToolAssemblyOptionsViewModel Options { get; }

        public void LoadData(ToolAssembly toolAssembly)
        {
            LoadToolAssemblyImage(toolAssembly);
			LoadPerformanceDataFromJobAssembly(toolAssembly);
			ToolAssemblyData.LoadDataFromJobAssembly(toolAssembly);
        }

        /// <summary>
        /// Returns the report's HasIssues after validation completes. If the run is cancelled or
        /// fails, the exception propagates and nothing is returned.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> LoadToolAssemblyReportDataAsync(System.Threading.CancellationToken token, ToolAssembly toolAssembly)
        {
            await ToolAssemblyReport.LoadDataAsync(token, toolAssembly);

			return ToolAssemblyReport.HasIssues;
        }

        /// <summary>
        /// Rebuilds the performance table from scratch. A symbol attribute is appended to the name,
        /// so Diameter with symbol D becomes "Diameter D".
        /// </summary>
        public void LoadPerformanceDataFromJobAssembly(ToolAssembly jobAssembly)
        {
			PerformanceParameters.Clear();

            foreach (var performance in jobAssembly.Performances)
            {
                var symbol = performance.FindAttributeStringValue("symbol");
                var name = string.IsNullOrWhiteSpace(symbol) ? performance.Name : performance.Name + " " + symbol;
                var unit = performance.Unit;
                var value = performance.Value;

                // Uses the unit fixed at construction, not the DocumentUnit of the assembly passed
                // in. The imperial pair replaces the metric one only when both its unit and its
                // value are present.
                if (Unit == ToolAssembly.UnitType.Inch && performance.ImperialUnit != null && performance.ImperialValue != null)
                {
                    unit = performance.ImperialUnit;
                    value = performance.ImperialValue;
                }

                PerformanceParameters.Add(new PerformanceParameterViewModel(name, unit, value));
            }
        }

        public void AddErrors(LogMessage logMessage)
        {
            Errors.Add(logMessage);
            NotifyPropertyChanged(nameof(Errors));
        }

        public void CleanErrors()
        {
            Errors.Clear();
            NotifyPropertyChanged(nameof(Errors));
        }

        /// <summary>
        /// Reads the whole file into memory and gives the bitmap a MemoryStream, so the file itself
        /// is not held open. An empty path, a missing file, or any read or decode failure leaves
        /// Image at its previous value.
        /// </summary>
        private void LoadToolAssemblyImage(ToolAssembly jobAssembly)
        {
            var imagePath = jobAssembly.GetImageFullPath();

            try
            {
                if (!string.IsNullOrEmpty(imagePath) && File.Exists(imagePath))
                {
                    var imageBytes = File.ReadAllBytes(imagePath);
                    var imageStream = new MemoryStream(imageBytes);

                    var image = new BitmapImage();
                    image.BeginInit();
                    image.StreamSource = imageStream;
                    image.EndInit();

                    Image = image;
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

		
		/// <summary>
		/// Immutable row of the performance table. Its unit and value are already chosen for the
		/// assembly's unit system.
		/// </summary>
		public class PerformanceParameterViewModel
		{
			public PerformanceParameterViewModel(string name, string unit, string value)
			{
				Name = name;
				Unit = unit;
				Value = value;
			}

			public string Name { get; }
			public string Unit { get; }
			public string Value { get; }
		}

		
	}
}
