using System.Collections.Generic;
using DRATEREX.LordeVel.Converter.Domain;
using DRATEREX.LordeVel.Converter.UI.Base;
using DRATEREX.LordeVel.Converter.UI.ViewModels;

namespace DRATEREX.LordeVel.Converter.UI
{
    /// <summary>
    /// Each call must return a new window, because a closed WPF window cannot be shown again.
    /// </summary>
    public interface IToolAssemblyCopyOrReplaceDialogFactory
    {
        WindowView<ToolAssemblyCopyOrReplaceViewModel> CreateDialog();
    }

    /// <summary>
    /// Asks the user what to do with the tool assemblies that the document already holds.
    /// </summary>
    public class ToolUpdateRequest
    {
        private readonly IToolAssemblyCopyOrReplaceDialogFactory _dialogFactory;

        public ToolUpdateRequest(IToolAssemblyCopyOrReplaceDialogFactory dialogFactory)
        {
            _dialogFactory = dialogFactory;
        }

        /// <returns>The action for each tool name; a skipped tool has none.</returns>
        public virtual ToolUpdateRequestResult Request(IEnumerable<string> toolNames)
        {
            var dialog = _dialogFactory.CreateDialog();
            var viewModel = new ToolAssemblyCopyOrReplaceViewModel(dialog, toolNames);
            // The data context must be set before ShowDialog, which blocks until the dialog
            // closes.
            dialog.SetDataContext(viewModel);
            viewModel.ShowDialog();
            // Result is read only after the dialog has closed, whichever way it was closed.
            return viewModel.Result;
        }
    }
}
