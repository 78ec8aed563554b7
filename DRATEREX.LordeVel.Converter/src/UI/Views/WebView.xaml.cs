using System;
using System.Data;
using System.Runtime.InteropServices;
using System.Windows;

namespace DRATEREX.LordeVel.Converter.UI.Views
{
    /// <summary>
    ///     Shows the MiviNor feeds and speeds page. The page sends its result grid with
    ///     <c>window.external.SendResultGrid(resultGrid)</c>; the window then closes and hands the grid on as a table.
    /// </summary>
    public partial class WebView : Window
    {
        private DataTable _fnSDataTable;

        public WebView()
        {
            InitializeComponent();
            // WebBrowser accepts as ObjectForScripting only a type visible to COM, hence the
            // attribute on ScriptingObject. It is set here, before any LoadUrl call, so the first
            // page can already reach it.
            Browser.ObjectForScripting = new ScriptingObject(this);
        }

        public event EventHandler WebViewClosed;

        public void LoadUrl(string url)
        {
            Browser.Navigate(url);
        }

        private void ReceiveResultGrid(string resultGrid)
        {
            // The table is kept before Close, because the event is raised from OnClosed.
            new FeedsAndSpeedsHelper().GetFnSDataFromResultGridString(resultGrid, out _fnSDataTable);
            Close();
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // If the window closes without the page having sent a grid, no event is raised.
            if (_fnSDataTable != null)
            {
                WebViewClosed?.Invoke(this, new FnSDataEventArgs(_fnSDataTable));
            }
        }

        public class FnSDataEventArgs : EventArgs
        {
            public FnSDataEventArgs(DataTable fnSDataTable)
            {
                FnSDataTable = fnSDataTable;
            }

            public DataTable FnSDataTable { get; }
        }

        /// <summary>
        /// What the page reaches as <c>window.external</c>.
        /// </summary>
        [ComVisible(true)]
        public class ScriptingObject
        {
            private readonly WebView _webView;

            public ScriptingObject(WebView webView)
            {
                _webView = webView;
            }

            /// <summary>
            /// The page calls this by name through window.external, so renaming it breaks that
            /// call.
            /// </summary>
            public void SendResultGrid(string resultGrid)
            {
                _webView.ReceiveResultGrid(resultGrid);
            }
        }
    }
}
