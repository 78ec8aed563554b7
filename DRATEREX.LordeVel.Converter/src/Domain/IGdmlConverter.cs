using DRATEREX.EspritTool.Etl;
using DRATEREX.LordeVel.Errors;
using DRATEREX.LordeVel.MiviNorReader.Output;

namespace DRATEREX.LordeVel.Converter.Domain
{
    public interface IGdmlConverter
    {
        /// <summary>
        /// Writes the holder components together with the ETL tool into one GDML file; false
        /// reports failure, with details in the logger.
        /// </summary>
        bool ConvertToGdml(string gdmlOutputFileName, ToolAssembly toolAssembly, EtlTool etlTool, IErrorLogger errorLogger);

        /// <summary>
        /// Writes the holder geometry alone, for an assembly with no ETL tool.
        /// </summary>
        bool ConvertToGdmlWithNoTool(string gdmlOutputFileName, ToolAssembly toolAssembly, IErrorLogger errorLogger);
    }

    public interface IGdmlConverterFactory
    {
        IGdmlConverter CreateGdmlConverter();
    }

    public interface IFaceMeshConverter
    {
        /// <summary>
        /// Converts a graphic model of a tool item into a face-mesh file.
        /// </summary>
        /// <returns>False when the model cannot be read.</returns>
        bool Convert(string modelPath, string faceMeshOutputPath);
    }
}
