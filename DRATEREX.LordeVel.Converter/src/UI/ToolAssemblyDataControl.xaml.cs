/*
 * Code-behind for a tree grid of tool items: it expands every record on load and on each data
 * source change, then sets the current item. When the data context is a ToolAssemblyViewModel,
 * that view model chooses the item. Otherwise the first item is selected.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using DRATEREX.LordeVel.Converter.UI.ViewModels;
using Infragistics.Windows.DataPresenter;

namespace DRATEREX.LordeVel.Converter.UI
{
    /// <summary>
    ///     Interaction logic for ToolAssemblyDataControl.xaml
    /// </summary>
    public partial class ToolAssemblyDataControl
    {
        #region Constructors

        public ToolAssemblyDataControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Event Handling

        private void XamTreeGrid_OnLoaded(object sender, RoutedEventArgs e)
        {
            (sender as XamTreeGrid)?.Records.ExpandAll(true);
        }

        private void XamTreeGrid_OnDataSourceChanged(object sender,
                                                     RoutedPropertyChangedEventArgs<IEnumerable> e)
        {
            var treeGrid = sender as XamTreeGrid;
            if (treeGrid is null)
            {
                return;
            }

            // Expansion happens before the type check, so any non-null grid is expanded even when
            // the new source is not a tool item collection.
            treeGrid.Records.ExpandAll(true);

            // A null or differently typed source ends here and leaves the selection unchanged.
            if (!(e.NewValue is ObservableCollection<ToolItemViewModel> items))
            {
                return;
            }

            if (DataContext is ToolAssemblyViewModel vm)
            {
                // This call must come first so that SelectedItem holds the item to make active.
                vm.ToolAssemblyData.SelectToolItem();

                treeGrid.ActiveDataItem = vm.ToolAssemblyData.SelectedItem;
            }
            else
            {
                // An empty collection gives null here, which clears the selection.
                treeGrid.SelectedDataItem = items.FirstOrDefault();
            }
        }

        #endregion
    }
}
