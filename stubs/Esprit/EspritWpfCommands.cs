// Stand-in for the ESPRIT host API: the asynchronous command of ESPRIT.Wpf.Commands (holds no WPF type).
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

        public AsyncDelegateCommand(Func<Task> execute, Func<bool> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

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
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
