using DRATEREX.LordeVel.Errors;
using DPSharedWPF.Common;

namespace DRATEREX.LordeVel.Converter.UI.ViewModels
{
    /// <summary>
    /// An ETL parameter of the validated tool: its value, the ISO parameters it came from, its issues, and the value the user typed over it.
    /// </summary>
    public class ParameterInfoViewModel : ViewModelBase
    {
        private string _userValue;

        public ParameterInfoViewModel(int clCode, string name, string value)
        {
            ClCode = clCode;
            Name = name;
            Value = value;
            // UserValue starts equal to Value, so IsEdited is false until the user types a
            // different value.
            _userValue = value;
        }

        public int ClCode { get; }
        public string Name { get; }
        public string Value { get; }

        public string UserValue
        {
            get => _userValue;
            set
            {
                // IsEdited is derived from _userValue, so its change is raised only when SetField
                // reports that the value actually changed.
                if (SetField(ref _userValue, value))
                {
                    NotifyPropertyChanged(nameof(IsEdited));
                }
            }
        }

        /// <summary>
        /// Ordinal string comparison: putting back the original text clears the edited state.
        /// </summary>
        public bool IsEdited => _userValue != Value;

        public string ParametersUsed { get; set; }
        public string ParametersNotFound { get; set; }
        public string ParametersAlternative { get; set; }
        public string Warnings { get; set; }
        public ErrorLevel? ErrorLevel { get; set; }
    }
}
