/*
 * States of one tool's export, reported through JobToAssemblyExporter.OnProgress.
 */
namespace DRATEREX.LordeVel.Converter.Assembly
{
    public enum JobToAssemblyExportStatus
    {
        NotStarted,
        InProgress,
        Done,
        Error
    }
}
