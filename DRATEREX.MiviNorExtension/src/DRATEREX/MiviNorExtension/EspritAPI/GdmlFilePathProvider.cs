using System.IO;
using System.Linq;
using DRATEREX.LordeVel.Converter.Domain;

namespace DRATEREX.MiviNorExtension.EspritAPI
{
    /// <summary>
    /// Names the GDML holder model of a tool assembly in the folder that ESPRIT's configuration gives.
    /// </summary>
    public class GdmlFilePathProvider : IGdmlFilePathProvider
    {
        private readonly Esprit.Configuration _configuration;

        public GdmlFilePathProvider(Esprit.Configuration configuration)
        {
            _configuration = configuration;
        }

        public string GetGdmlFilePath(int toolAssemblyId, string toolName)
        {
            // Each character that the platform forbids in file names becomes '_', so "T1:Drill"
            // with id 7 gives "T1_Drill_7.gdml". A null toolName makes Select throw.
            var name = new string(toolName.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c).ToArray());
            // The id suffix keeps the paths of two assemblies apart even when their cleaned names
            // come out the same.
            return Path.Combine(_configuration.GdmlFolder, $"{name}_{toolAssemblyId}.gdml");
        }
    }
}
