using System;
using System.IO;
using DRATEREX.GdmlBuilder.Assembly;
using DRATEREX.LordeVel.Converter.Domain;

namespace DRATEREX.LordeVel.Converter.Gdml
{
    /// <summary>
    /// Turns an FCT model (an ASCII STL triangle list) into the face-mesh file that the GDML writer reads.
    /// </summary>
    public class FaceMeshConverter : IFaceMeshConverter
    {
        /// <summary>
        /// Only IO and invalid-data errors become false; any other exception reaches the caller.
        /// </summary>
        public bool Convert(string modelPath, string faceMeshOutputPath)
        {
            try
            {
                // The mesh is named after the model file, with no folder and no extension.
                FaceMesh.Write(faceMeshOutputPath, Path.GetFileNameWithoutExtension(modelPath), FaceMesh.ReadTriangles(modelPath));
                return true;
            }
            catch (Exception e) when (e is IOException || e is InvalidDataException)
            {
                return false;
            }
        }
    }
}
