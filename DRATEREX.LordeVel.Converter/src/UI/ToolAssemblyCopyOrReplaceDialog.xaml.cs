/*
 * Code-behind for the copy-or-replace dialog window; the constructor only loads the XAML, with no
 * logic of its own.
 */
using System.Windows;

namespace DRATEREX.LordeVel.Converter.UI
{
    /// <summary>
    ///     Interaction logic for ToolAssemblyCopyOrReplaceDialog.xaml
    /// </summary>
    public partial class ToolAssemblyCopyOrReplaceDialog : Window
    {
        public ToolAssemblyCopyOrReplaceDialog()
        {
            InitializeComponent();
        }
    }
}
