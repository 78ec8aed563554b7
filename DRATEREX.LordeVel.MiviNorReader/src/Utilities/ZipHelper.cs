/*
 * Extracts every entry of a zip archive into a folder through ZipFile.ExtractToDirectory.
 */
using System.IO.Compression;

namespace DRATEREX.LordeVel.Utilities
{
    public static class ZipHelper
    {
        public static void UnZip(string zipFile, string targetFolder)
        {
            ZipFile.ExtractToDirectory(zipFile, targetFolder);
        }
    }
}
