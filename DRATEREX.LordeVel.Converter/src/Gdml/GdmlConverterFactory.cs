/*
 * Returns a new GdmlConverter on each CreateGdmlConverter call, and every converter shares the one
 * face mesh converter given to the factory.
 */
using System;
using DRATEREX.LordeVel.Converter.Domain;

namespace DRATEREX.LordeVel.Converter.Gdml
{
    public class GdmlConverterFactory : IGdmlConverterFactory
    {
        private readonly IFaceMeshConverter _faceMeshConverter;
        
        public GdmlConverterFactory(IFaceMeshConverter faceMeshConverter)
        {
            _faceMeshConverter = faceMeshConverter;
        }

        public IGdmlConverter CreateGdmlConverter()
        {
            return new GdmlConverter(_faceMeshConverter);
        }
    }
}
