/*
 * Finds the test data files in the data folder beside the test binaries, loads the shared
 * Report.xml job, and writes inline XML jobs into new temporary folders so that tests do not share
 * files.
 */
using System;
using System.IO;
using DRATEREX.LordeVel.MiviNorReader;
using DRATEREX.LordeVel.MiviNorReader.Output;

namespace DRATEREX.Tests
{
    internal static class TestData
    {
        public static string PathOf(params string[] parts)
        {
            // The path is built from the application base directory, not the working directory.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", Path.Combine(parts));
        }

        public static string JobFile => PathOf("job", "Report.xml");

        /// <summary>
        /// Loads in metric unless a test asks for another unit.
        /// </summary>
        public static Job LoadJob(ToolAssembly.UnitType unit = ToolAssembly.UnitType.Metric)
        {
            var job = new Job();
            job.LoadFromXML(JobFile, unit);
            return job;
        }

        /// <summary>
        /// Writes a job file holding the given XML into a new temporary folder.
        /// </summary>
        public static string WriteJob(string xml)
        {
            // A "N" format GUID is 32 hex digits with no dashes, giving a new folder on each call;
            // the file in it is always Report.xml.
            var directory = Path.Combine(Path.GetTempPath(), "DRATEREX.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            var file = Path.Combine(directory, "Report.xml");
            File.WriteAllText(file, xml);
            return file;
        }
    }
}
