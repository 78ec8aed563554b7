using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Mcl = DRATEREX.LordeVel.Converter.Properties.Resources;

namespace DRATEREX.LordeVel.Converter.UI.Views
{
    /// <summary>
    ///     Asks which pass of the operation the feeds and speeds are for.
    /// </summary>
    public partial class FnSStrategySelector : Window
    {
        public FnSStrategySelector()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The passes to choose from ("Rough", "Wall", "Finish").
        /// </summary>
        public List<string> ComboBoxItems { get; set; } = new List<string>();

        /// <summary>
        /// The chosen pass, as given in <see cref="ComboBoxItems"/>.
        /// </summary>
        public string SelectedPass => (Passes.SelectedItem as ComboBoxItem)?.Tag as string;

        /// <summary>
        /// This must be called after ComboBoxItems is set, because the items are built from that
        /// list. It rebuilds them on each call and selects the first. With an empty list nothing is
        /// selected and SelectedPass is null.
        /// </summary>
        public void InitializeComboBox()
        {
            Passes.Items.Clear();
            foreach (var pass in ComboBoxItems)
            {
                Passes.Items.Add(new ComboBoxItem { Tag = pass, Content = GetPassText(pass) });
            }

            Passes.SelectedIndex = 0;
        }

        /// <summary>
        /// "Finish" and "Floor" share the floor finish text. Any other pass is shown as its own
        /// text. SelectedPass always returns the tag, never this display text.
        /// </summary>
        private static string GetPassText(string pass)
        {
            switch (pass)
            {
                case "Rough":
                    return Mcl.RoughPass;
                case "Wall":
                    return Mcl.WallFinishPass;
                case "Finish":
                case "Floor":
                    return Mcl.FloorFinishPass;
                default:
                    return pass;
            }
        }

        private void Ok_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
