/*
 * Turns a loaded tool assembly into view models for display. Each tool item becomes a
 * ToolItemViewModel with its parameters in the flat ToolItems list. The same instances are then
 * linked into a tree under ToolItemsHierarchy by following the assembly's connections from its
 * root, and finally one item is picked as the selection. Neither collection is cleared first, so
 * each load appends to whatever is already there.
 */
using DRATEREX.LordeVel.MiviNorReader.Output;
using DPSharedWPF.Common;
using System.Collections.ObjectModel;
using System.Linq;

namespace DRATEREX.LordeVel.Converter.UI.ViewModels
{
    public class ToolAssemblyDataViewModel : ViewModelBase
    {
        private ToolItemViewModel _selectedItem;

        /// <summary>
        /// Holds only the root item; the rest of the tree hangs off each item's Children
        /// collection.
        /// </summary>
        public ObservableCollection<ToolItemViewModel> ToolItemsHierarchy { get; } = new ObservableCollection<ToolItemViewModel>();

        /// <summary>
        /// The caller's collection is kept as given, so items added here show up wherever that
        /// instance is also referenced.
        /// </summary>
        public ToolAssemblyDataViewModel(ObservableCollection<ToolItemViewModel> toolItems)
        {
            ToolItems = toolItems;
        }

        public ObservableCollection<ToolItemViewModel> ToolItems { get; }

        public ToolItemViewModel SelectedItem
        {
            get => _selectedItem;
            set => SetField(ref _selectedItem, value);
        }

        /// <summary>
        /// Prefers the first item whose product group is ToolItem and falls back to the last item.
        /// An empty list makes the selection null.
        /// </summary>
        public void SelectToolItem()
        {
            ToolItemViewModel selectedItem = ToolItems.FirstOrDefault(ti => ti.ProductGroup == ProductGroupType.ToolItem);
            selectedItem ??= ToolItems.LastOrDefault();
            SelectedItem = selectedItem;
        }

        public void LoadDataFromJobAssembly(ToolAssembly jobAssembly)
        {
            foreach (var item in jobAssembly.ToolItems)
            {
                // The assembly's unit enum is handed to every parameter as its integer value.
                var toolItem = CreateToolItem(item, (int)jobAssembly.DocumentUnit);
                ToolItems.Add(toolItem);
            }

            // Must run after the flat list is filled, because the tree looks up its nodes in
            // ToolItems by Id.
            CreateToolItemsHierarchy(jobAssembly);
            SelectToolItem();
        }

        private void CreateToolItemsHierarchy(ToolAssembly jobAssembly)
        {
            // SingleOrDefault throws if more than one item carries the root Id. With no match, the
            // hierarchy stays empty.
            var root = jobAssembly.ToolItems.SingleOrDefault(x => x.Id == jobAssembly.AssemblyStructure.Root);
            if (root == null)
            {
                return;
            }

            var rootTool = ToolItems.FirstOrDefault(ti => ti.Id == root.Id);
            if (rootTool == null)
            {
                return;
            }

            ToolItemsHierarchy.Add(rootTool);

            RecursiveAddChildToolItems(jobAssembly, rootTool);
        }

        /// <summary>
        /// Depth-first walk. For every connection whose MachineSide equals this item's Id, the item
        /// on the WorkpieceSide is attached as a child and then expanded in turn. Connections that
        /// name an unknown Id are skipped.
        /// </summary>
        private void RecursiveAddChildToolItems(ToolAssembly jobAssembly, ToolItemViewModel toolItemViewModel)
        {
            foreach (var connection in jobAssembly.AssemblyStructure.Connections.Where(x => x.MachineSide == toolItemViewModel.Id))
            {
                var childNode = jobAssembly.ToolItems.FirstOrDefault(x => x.Id == connection.WorkpieceSide);
                if (childNode == null)
                {
                    continue;
                }

                var childTool = ToolItems.FirstOrDefault(ti => ti.Id == childNode.Id);
                if (childTool == null)
                {
                    continue;
                }

                toolItemViewModel.Children.Add(childTool);

                RecursiveAddChildToolItems(jobAssembly, childTool);
            }
        }

        /// <summary>
        /// Copies identifying attributes by name. Category gets the raw productGroup attribute
        /// text, while the typed ProductGroup is passed separately. Every property becomes a
        /// parameter view model carrying both the metric and imperial values along with the
        /// document unit code.
        /// </summary>
        private ToolItemViewModel CreateToolItem(ToolItem toolItem, int unit)
        {
            var id = toolItem.Id;
            var catalogNumber = toolItem.GetAttribute("catalogNumber");
            var isoType = toolItem.GetAttribute("isoType");
            var mcType = toolItem.GetAttribute("mcType");
            var orderNumber = toolItem.GetAttribute("orderNumber");
            var publisher = toolItem.GetAttribute("publisher");

            var toolItemViewModel = new ToolItemViewModel(id, toolItem.GetAttribute("productGroup"), catalogNumber, orderNumber, publisher, mcType, isoType, toolItem.GetDisplayName(), toolItem.ProductGroup);
            foreach (var parameter in toolItem.Properties)
            {
                toolItemViewModel.Parameters.Add(new ToolItemParameterViewModel(parameter.Name, parameter.Description, parameter.Value, parameter.Unit, parameter.ImperialValue, parameter.ImperialUnit, unit));
            }

            return toolItemViewModel;
        }
    }
}
