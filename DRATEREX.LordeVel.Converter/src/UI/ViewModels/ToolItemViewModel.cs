/*
 * Holds the display data of one tool item. The identity and catalog fields are fixed at
 * construction. Two collections are filled afterwards by the data view model: the item's
 * parameters and its child items in the assembly tree.
 */
using System.Collections.ObjectModel;
using DRATEREX.LordeVel.MiviNorReader.Output;

namespace DRATEREX.LordeVel.Converter.UI.ViewModels
{
    public class ToolItemViewModel
    {
        public ToolItemViewModel(int id, string category, string catalogNumber, string orderNumber,
            string publisher, string mcType, string isoType, string description, ProductGroupType productGroup)
        {
            Id = id;
            Category = category;
            CatalogNumber = catalogNumber;
            OrderNumber = orderNumber;
            Publisher = publisher;
            McType = mcType;
            IsoType = isoType;
            Description = description;
            ProductGroup = productGroup;
            Children = new ObservableCollection<ToolItemViewModel>();
            Parameters = new ObservableCollection<ToolItemParameterViewModel>();
        }

        /// <summary>
        /// Matched against the connection ends of the assembly when the tree is built.
        /// </summary>
        public int Id { get; }
        /// <summary>
        /// Raw productGroup attribute text, while ProductGroup holds the typed value used to pick
        /// the default selection.
        /// </summary>
        public string Category { get; }
        public string CatalogNumber { get; }
        public string OrderNumber { get; }
        public string Publisher { get; }
        public string McType { get; }
        public string IsoType { get; }
        public string Description { get; }
        public ProductGroupType ProductGroup { get; }
        
        /// <summary>
        /// Starts empty. An item reached through more than one connection is added under each of
        /// its parents, so the same instance can appear in several places.
        /// </summary>
        public ObservableCollection<ToolItemViewModel> Children { get; set; }
        public ObservableCollection<ToolItemParameterViewModel> Parameters { get; }
    }
}
