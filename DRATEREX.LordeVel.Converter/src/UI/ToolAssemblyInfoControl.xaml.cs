/*
 * Code-behind for a user control that only loads its XAML content and adds no logic of its own.
 */
using System.Windows.Controls;

namespace DRATEREX.LordeVel.Converter.UI
{
    /// <summary>
    ///     Interaction logic for ToolAssemblyInfoControl.xaml
    /// </summary>
    public partial class ToolAssemblyInfoControl : UserControl
    {
        public ToolAssemblyInfoControl()
        {
            InitializeComponent();
        }
    }
}
