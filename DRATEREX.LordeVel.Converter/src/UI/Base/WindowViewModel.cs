/*
 * Base for view models that drive their window through IWindow. Show and ShowDialog display it,
 * and the protected SuccessClose and CancelClose let a subclass end it with true or false. Dispose
 * follows the standard pattern, with the virtual Dispose(bool) as the subclass hook, and does
 * nothing itself.
 */
using System;
using DPSharedWPF.Common;

namespace DRATEREX.LordeVel.Converter.UI.Base
{
    public abstract class WindowViewModel : ViewModelBase, IDisposable
    {
        private readonly IWindow _window;

        protected WindowViewModel(IWindow window)
        {
            _window = window;
        }

        /// <summary>
        /// Shows the window, and brings it to the front when asked.
        /// </summary>
        public void Show(bool activate)
        {
            _window.Show();
            if (activate)
            {
                _window.Activate();
            }
        }

        public bool? ShowDialog()
        {
            return _window.ShowDialog();
        }

        protected void SuccessClose()
        {
            _window.Close(true);
        }

        protected void CancelClose()
        {
            _window.Close(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
