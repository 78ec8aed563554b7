using System;
using System.Threading;
using System.Threading.Tasks;

namespace DRATEREX.LordeVel.Converter.Utilities
{
    /// <summary>
    /// A running task with the source that cancels it.
    /// </summary>
    public class TaskStateController
    {
        private readonly CancellationTokenSource _cancellationTokenSource;
        private readonly Task _task;

        /// <summary>
        /// With no task, CancelAndWait returns at once.
        /// </summary>
        public TaskStateController()
        {
        }

        public TaskStateController(CancellationTokenSource cancellationTokenSource, Task task)
        {
            _cancellationTokenSource = cancellationTokenSource;
            _task = task;
        }

        /// <summary>
        /// Cancels the task and waits until it has ended; its cancellation or failure is not passed on.
        /// </summary>
        public async Task CancelAndWait()
        {
            if (_task == null)
            {
                return;
            }

            // Cancel comes before the await; awaiting first would wait for the task to end on its
            // own. With no source the task is only awaited.
            _cancellationTokenSource?.Cancel();
            try
            {
                await _task;
            }
            catch (Exception)
            {
            }
        }
    }
}
