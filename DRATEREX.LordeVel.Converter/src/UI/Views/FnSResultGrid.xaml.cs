/*
 * Lets the user paste a grid from the clipboard and shows it. Once the window closes after OK, it
 * raises FnSResultGridViewClosed with the table. The event fires from OnClosed only when
 * DialogResult is true, so any other close sends nothing.
 */
using System;
using System.Data;
using System.Windows;

namespace DRATEREX.LordeVel.Converter.UI.Views
{
    /// <summary>
    ///     Takes the feeds and speeds result grid that the user copied from MiviNor, and hands it on as a table when accepted.
    /// </summary>
    public partial class FnSResultGrid : Window
    {
        /// <summary>
        /// Starts as an empty table, so OK without a paste hands on an empty DataTable.
        /// </summary>
        private DataTable _resultDataTable = new DataTable();

        public FnSResultGrid()
        {
            InitializeComponent();
        }

        public event EventHandler FnSResultGridViewClosed;

        private void Paste_OnClick(object sender, RoutedEventArgs e)
        {
            // The out argument overwrites the field, so each paste replaces the previous table.
            new FeedsAndSpeedsHelper().GetFnSDataFromResultGridString(Clipboard.GetText(), out _resultDataTable);
            ResultGrid.ItemsSource = _resultDataTable.DefaultView;
        }

        private void Ok_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            if (DialogResult == true)
            {
                FnSResultGridViewClosed?.Invoke(this, new FnSResultGridDataEventArgs(_resultDataTable));
            }
        }

        public class FnSResultGridDataEventArgs : EventArgs
        {
            public FnSResultGridDataEventArgs(DataTable resultDataTable)
            {
                ResultDataTable = resultDataTable;
            }

            public DataTable ResultDataTable { get; }
        }
    }
}
