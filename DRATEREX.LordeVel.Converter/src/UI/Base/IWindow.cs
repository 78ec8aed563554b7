namespace DRATEREX.LordeVel.Converter.UI.Base
{
    /// <summary>
    /// The window that hosts a <see cref="WindowViewModel"/>.
    /// </summary>
    public interface IWindow
    {
        /// <summary>
        /// Show returns at once; ShowDialog blocks until the window closes.
        /// </summary>
        void Show();

        bool? ShowDialog();

        void Activate();

        /// <summary>
        /// Closes the window; a dialog returns the given result.
        /// </summary>
        void Close(bool success);
    }
}
