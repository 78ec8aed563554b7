using System.Windows.Threading;

namespace DRATEREX.LordeVel.Converter.Utilities
{
    public static class UIProcessingHelper
    {
        /// <summary>
        /// Lets the dispatcher of the UI thread run what is queued, so that the window shows changes made during a long operation.
        /// </summary>
        public static void ProcessUITasks()
        {
            var frame = new DispatcherFrame();
            // At Background priority the callback runs after the work already queued at higher
            // priority, including rendering. PushFrame blocks until the callback ends the frame.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(f =>
            {
                ((DispatcherFrame)f).Continue = false;
                return null;
            }), frame);
            Dispatcher.PushFrame(frame);
        }
    }
}
