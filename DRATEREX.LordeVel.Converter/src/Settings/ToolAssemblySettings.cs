namespace DRATEREX.LordeVel.Converter.Settings
{
    /// <summary>
    /// The import options of one tool assembly.
    /// </summary>
    public class ToolAssemblySettings
    {
        /// <summary>
        /// Immutable. To change an option, build a new instance and save it.
        /// </summary>
        public ToolAssemblySettings(int toolId, bool importAsCustom, bool manualImport, string manualImportToolType)
        {
            ToolId = toolId;
            ImportAsCustom = importAsCustom;
            ManualImport = manualImport;
            ManualImportToolType = manualImportToolType;
        }

        public int ToolId { get; }

        public bool ImportAsCustom { get; }

        public bool ManualImport { get; }

        /// <summary>
        /// The name of the ESPRIT tool type that a manual import builds.
        /// </summary>
        public string ManualImportToolType { get; }

        /// <summary>
        /// True for what GetAssemblySetting returns for an assembly that was never saved.
        /// ManualImportToolType plays no part.
        /// </summary>
        public bool IsDefault => !ImportAsCustom && !ManualImport;
    }
}
