namespace DRATEREX.LordeVel.Converter.Settings
{
    public interface ISettingsRepository
    {
        /// <summary>
        /// The import options saved for a tool assembly, or the defaults for one never saved.
        /// </summary>
        ToolAssemblySettings GetAssemblySetting(int toolAssemblyId);

        /// <summary>
        /// Replaces any earlier settings that have the same ToolId.
        /// </summary>
        void SaveAssemblySetting(ToolAssemblySettings settings);
    }
}
