using System.IO;

namespace DRATEREX.LordeVel.Common.Helpers
{
    public static class DirectoryHelper
    {
        /// <summary>
        /// The folder the add-in is installed in, which holds its common files (for example Help/&lt;lcid&gt;/MiviNorTooltips.xml).
        /// </summary>
        public static string GetCommonDirectory()
        {
            // Resolved from this assembly's file, not from the current working directory.
            return Path.GetDirectoryName(typeof(DirectoryHelper).Assembly.Location);
        }
    }
}
