/*
 * Converts a tool assembly to GDML by building a fresh GdmlSimpleConverter on every call and
 * returning its success flag. Each of those converters gets the caller's error logger and the face
 * mesh converter held since construction.
 */
using System;
using DRATEREX.EspritTool.Etl;
using DRATEREX.LordeVel.Converter.Domain;
using DRATEREX.LordeVel.Errors;
using DRATEREX.LordeVel.MiviNorReader.Output;

namespace DRATEREX.LordeVel.Converter.Gdml
{
    public class GdmlConverter : IGdmlConverter, IDisposable
    {
        private IFaceMeshConverter _faceMeshConverter;
        
        public GdmlConverter(IFaceMeshConverter faceMeshConverter)
        {
            _faceMeshConverter = faceMeshConverter;
        }
        
        public bool ConvertToGdml(string gdmlOutputFileName, ToolAssembly toolAssembly, EtlTool etlTool, IErrorLogger errorLogger)
        {
            var converter = new GdmlSimpleConverter(errorLogger, _faceMeshConverter);
            return converter.ConvertToGdml(gdmlOutputFileName, toolAssembly, etlTool);
        }

        public bool ConvertToGdmlWithNoTool(string gdmlOutputFileName, ToolAssembly toolAssembly, IErrorLogger errorLogger)
        {
            var converter = new GdmlSimpleConverter(errorLogger, _faceMeshConverter);
            // Passing null for the tool is the only difference from ConvertToGdml.
            return converter.ConvertToGdml(gdmlOutputFileName, toolAssembly, null);
        }

        /// <summary>
        /// Nothing is held that needs releasing, so disposing does nothing.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
