using System.Windows;

namespace DRATEREX.LordeVel.Converter.UI.Views
{
    /// <summary>
    ///     The disclaimer that the user agrees to before feeds and speeds are fetched from the web.
    /// </summary>
    public partial class DisclaimerDialog : Window
    {
        public DisclaimerDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Whether the dialog is to be shown next time: "Don't show this again" is not checked.
        /// </summary>
        public bool ShouldShowAgain => DontShowAgain.IsChecked != true;

        /// <summary>
        /// Only this button gives a true DialogResult. Closing the window any other way leaves it
        /// not true.
        /// </summary>
        private void Agree_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
