/*
 * Keeps the import options of one assembly in step with a settings repository. The constructor
 * reads the stored settings for the tool id and writes them straight into the backing fields, so
 * loading never triggers a save. After that, each change to ImportAsCustomTool, IsManualImport or
 * the chosen tool type builds a fresh settings object from all three fields, saves it and
 * refreshes IsDifferentFromDefault.
 */
using DRATEREX.LordeVel.Converter.Domain;
using DRATEREX.LordeVel.Converter.Settings;
using DPSharedWPF.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace DRATEREX.LordeVel.Converter.UI.ViewModels
{
    public class ToolAssemblyOptionsViewModel : ViewModelBase
    {
        private readonly ISettingsRepository _settingsRepository;

        private bool _importAsCustomTool;
        private bool _isManualImport;
        private readonly int _toolId;
        private bool _isDifferentFromDefault;
        private EspritToolType _selectedManualImportToolType;

        public ToolAssemblyOptionsViewModel(int toolId, ISettingsRepository settingsRepository, IEnumerable<EspritToolType> toolTypesForManualImport)
        {
            _toolId = toolId;
            _settingsRepository = settingsRepository;
            // Must be filled before ApplySettingsToUI, which looks up the stored tool type in this
            // list.
            ToolTypes = new ObservableCollection<EspritToolType>(toolTypesForManualImport);

			var assemblySettings = _settingsRepository.GetAssemblySetting(toolId);
            ApplySettingsToUI(assemblySettings);
        }

        public bool ImportAsCustomTool
        {
            get => _importAsCustomTool;
            set
			{
				// The save happens only when SetField reports a change, so assigning the current
				// value again writes nothing.
				if (SetField(ref _importAsCustomTool, value))
				{
					UpdateSettingsInRepository();
				}
            }
        }

        public bool IsDifferentFromDefault
        {
            get => _isDifferentFromDefault;
            set => SetField(ref _isDifferentFromDefault, value);
        }

        public bool IsManualImport
        {
            get => _isManualImport;
            set
			{
				if (SetField(ref _isManualImport, value))
				{
					UpdateSettingsInRepository();
				}
            }
        }

        public ObservableCollection<EspritToolType> ToolTypes { get; }

        public EspritToolType SelectedManualImportToolType
        {
            get => _selectedManualImportToolType;
            set
			{
				if (SetField(ref _selectedManualImportToolType, value))
				{
					UpdateSettingsInRepository();
				}
            }
        }

        private ToolAssemblySettings GetSettingsFromUI()
        {
            // A null selection stores a null tool type name; otherwise the enum value's name is
            // stored as a string.
            return new ToolAssemblySettings(_toolId, _importAsCustomTool, _isManualImport, SelectedManualImportToolType?.EspritType.ToString());
        }

        private void ApplySettingsToUI(ToolAssemblySettings settings)
        {
            _importAsCustomTool = settings.ImportAsCustom;
            _isManualImport = settings.ManualImport;
            // Compares the stored name with each tool type's enum name, ignoring case. Null is
            // treated as empty, and a missing or unknown name leaves the selection null.
            _selectedManualImportToolType = ToolTypes.FirstOrDefault(t => String.Compare(t.EspritType.ToString(), settings.ManualImportToolType ?? String.Empty, StringComparison.InvariantCultureIgnoreCase) == 0);
            IsDifferentFromDefault = !settings.IsDefault;
        }

        private void UpdateSettingsInRepository()
        {
			var settings = GetSettingsFromUI();
			_settingsRepository.SaveAssemblySetting(settings);
			// The flag follows the settings object that was just saved, not a fresh read from the
			// repository.
			IsDifferentFromDefault = !settings.IsDefault;
        }
    }
}
