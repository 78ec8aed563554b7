// Stand-in for the ESPRIT host API: the asynchronous command of ESPRIT.Wpf.Commands (holds no field of a WPF type).
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ESPRIT.Wpf.Commands
{
    public interface IAsyncCommand : ICommand
    {
        Task ExecuteAsync();
    }

    /// <summary>
    /// Runs an asynchronous action; it cannot run again while it runs.
    /// </summary>
    public class AsyncDelegateCommand : IAsyncCommand
    {
        private readonly Func<Task> _execute;
        private readonly Func<bool> _canExecute;
        private bool _isExecuting;
        private EventHandler _canExecuteChanged;

        public AsyncDelegateCommand(Func<Task> execute, Func<bool> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// Raised around its own run, and whenever WPF asks its commands to be queried again.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { _canExecuteChanged += value; CommandManager.RequerySuggested += value; }
            remove { _canExecuteChanged -= value; CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return !_isExecuting && _canExecute();
        }

        public async void Execute(object parameter)
        {
            try
            {
                await ExecuteAsync();
            }
            catch (OperationCanceledException)
            {
            }
        }

        public async Task ExecuteAsync()
        {
            SetExecuting(true);
            try
            {
                await _execute();
            }
            finally
            {
                SetExecuting(false);
            }
        }

        private void SetExecuting(bool isExecuting)
        {
            _isExecuting = isExecuting;
            _canExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
