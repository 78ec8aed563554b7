/*
 * Contract for writing a list of features, together with their job, to a named file.
 */
using System.Collections.Generic;
using Esprit.MiviNor;
using DRATEREX.LordeVel.MiviNorReader;

namespace DRATEREX.MiviNorExtension.Features
{
    public interface ICloudExporter
    {
        void Export(List<EspritFeature> features, Job job, string filename);
    }
}
