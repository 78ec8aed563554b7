using System.ComponentModel;
using System.Windows;

namespace DRATEREX.LordeVel.Converter.UI
{
    /// <summary>
    ///     Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The window stays alive with its job, so that the next "Open Cloud Job" shows it again: closing hides it.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            // A closed WPF window cannot be shown again, so the close is cancelled and the window
            // only hidden.
            e.Cancel = true;
            Hide();
        }
    }
}
