namespace DRATEREX.LordeVel.Converter.Domain
{
    /// <summary>
    /// The tool assemblies of the host document.
    /// </summary>
    public interface IEspritToolAssemblies
    {
        /// <summary>
        /// Whether the document holds a tool assembly imported from this MiviNor tool assembly.
        /// </summary>
        bool Contains(int miviNorAssemblyId);

        /// <summary>
        /// Imports an ETL tool with its GDML holder model as a new tool assembly.
        /// </summary>
        void Add(string etlText, string gdmlFile, bool select, bool mountOnFirstAvailable);

        /// <summary>
        /// Puts an ETL tool with its GDML holder model in place of the tool assembly imported from this MiviNor tool assembly.
        /// </summary>
        void Replace(int miviNorAssemblyId, string etlText, string gdmlFile, bool select, bool mountOnFirstAvailable);
    }

    /// <summary>
    /// Where the host keeps the GDML holder models.
    /// </summary>
    public interface IGdmlFilePathProvider
    {
        /// <summary>
        /// The host chooses where the GDML holder model lives from both the tool assembly id and
        /// the tool name.
        /// </summary>
        string GetGdmlFilePath(int toolAssemblyId, string toolName);
    }
}
