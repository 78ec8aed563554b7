using DRATEREX.EspritTool.Etl.EspritEnums;

namespace DRATEREX.LordeVel.Converter.Domain
{
    /// <summary>
    /// The tool types the host offers, with their names.
    /// </summary>
    public interface IEspritToolTypes
    {
        /// <summary>
        /// Maps a technology type to the host's tool type, which carries the name shown for it.
        /// </summary>
        EspritToolType GetEspritToolType(ToolTechnologyType toolType);
    }

    public interface IMessageService
    {
        bool? ShowQuestion(string caption, string message, bool hasCancel = false);

        void ShowError(string caption, string error);

        void ShowWarning(string caption, string error);
    }
}
