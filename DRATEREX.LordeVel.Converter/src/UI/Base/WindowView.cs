/*
 * Wraps a WPF Window behind IWindow, so view models can show and close it without touching WPF
 * types. It remembers whether ShowDialog was used. A modal window is closed by setting
 * DialogResult, which ends ShowDialog with that value, while a modeless window, where setting
 * DialogResult would throw, is closed directly.
 */
using System;
using System.Windows;

namespace DRATEREX.LordeVel.Converter.UI.Base
{
    /// <summary>
    /// A WPF window with its view model as data context and the shared resource dictionary merged.
    /// </summary>
    public class WindowView<TViewModel> : IWindow
        where TViewModel : WindowViewModel
    {
        private readonly Window _window;
        private bool _isDialog;

        public WindowView(Window window, string resourceDictionaryPackUri)
        {
            _window = window;
            // The pack URI must be absolute, or the Uri constructor throws.
            _window.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri(resourceDictionaryPackUri, UriKind.Absolute) });
        }

        public void SetDataContext(TViewModel viewModel)
        {
            _window.DataContext = viewModel;
        }

        public void Show()
        {
            _window.Show();
        }

        public bool? ShowDialog()
        {
            _isDialog = true;
            return _window.ShowDialog();
        }

        public void Activate()
        {
            _window.Activate();
        }

        public void Close(bool success)
        {
            if (_isDialog)
            {
                _window.DialogResult = success;
            }
            else
            {
                _window.Close();
            }
        }
    }
}
