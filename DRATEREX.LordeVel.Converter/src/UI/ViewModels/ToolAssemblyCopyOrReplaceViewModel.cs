/*
 * Builds one ToolChoice per tool name, each starting on Replace, and turns them into a
 * ToolUpdateRequestResult. Result starts as the cancel result, so Cancel or closing the window
 * returns it unchanged. Only OK replaces it with a map from name to action, leaving out skipped
 * tools, and closes with success.
 */
using System.Collections.Generic;
using System.Linq;
using DPSharedWPF.Common;
using DRATEREX.LordeVel.Converter.Domain;
using DRATEREX.LordeVel.Converter.Properties;
using DRATEREX.LordeVel.Converter.UI.Base;

namespace DRATEREX.LordeVel.Converter.UI.ViewModels
{
    /// <summary>
    /// Asks, for each tool assembly that the document already holds, whether to duplicate, replace or skip it.
    /// </summary>
    public class ToolAssemblyCopyOrReplaceViewModel : WindowViewModel
    {
        public ToolAssemblyCopyOrReplaceViewModel(IWindow window, IEnumerable<string> toolNames)
            : base(window)
        {
            // ToList builds the choices once; a lazy Select would create new ToolChoice objects on
            // each enumeration and lose what the user set.
            Tools = toolNames.Select(name => new ToolChoice(name)).ToList();
            OkCommand = new RelayCommand(o => Accept());
            CancelCommand = new RelayCommand(o => CancelClose());
        }

        public string Title => Resources.ReplaceOrDuplicate;

        public string Hint => Resources.ThereAreSameToolsAlreadyInDocument;

        public IReadOnlyList<ToolChoice> Tools { get; }

        public RelayCommand OkCommand { get; }

        public RelayCommand CancelCommand { get; }

        public ToolUpdateRequestResult Result { get; private set; } = ToolUpdateRequestResult.CancelResult();

        private void Accept()
        {
            // ToDictionary throws on a repeated name, so names among the tools not skipped must be
            // distinct. Skip is checked first, then Duplicate, and anything else becomes Replace.
            Result = new ToolUpdateRequestResult
            {
                IsCancelled = false,
                ToolActions = Tools.Where(t => !t.Skip).ToDictionary(t => t.Name,
                    t => t.Duplicate ? ToolUpdateRequestResult.ActionType.Duplicate : ToolUpdateRequestResult.ActionType.Replace)
            };
            SuccessClose();
        }

        public class ToolChoice : ViewModelBase
        {
            /// <summary>
            /// The three flags are separate fields, so Accept ranks them Skip, then Duplicate, then
            /// Replace.
            /// </summary>
            private bool _duplicate;
            private bool _replace = true;
            private bool _skip;

            public ToolChoice(string name)
            {
                Name = name;
            }

            public string Name { get; }

            public string Caption => string.Format(Resources.ImportToolAssemblyAs, Name);

            public bool Duplicate
            {
                get => _duplicate;
                set => SetField(ref _duplicate, value);
            }

            public bool Replace
            {
                get => _replace;
                set => SetField(ref _replace, value);
            }

            public bool Skip
            {
                get => _skip;
                set => SetField(ref _skip, value);
            }
        }
    }
}
