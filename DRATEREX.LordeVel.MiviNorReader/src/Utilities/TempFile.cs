using System;
using System.IO;

namespace DRATEREX.LordeVel.Utilities
{
    /// <summary>
    /// A new temporary file, deleted on Dispose.
    /// </summary>
    public class TempFile : IDisposable
    {
        public TempFile()
        {
            // GetTempFileName creates an empty file at once. Dispose deletes it only if it still
            // exists, so deleting it earlier is harmless.
            FilePath = Path.GetTempFileName();
        }

        public string FilePath { get; }

        public void Dispose()
        {
            if (File.Exists(FilePath))
            {
                File.Delete(FilePath);
            }
        }
    }

    /// <summary>
    /// A new temporary folder, deleted with its content on Dispose.
    /// </summary>
    public class TempDirectory : IDisposable
    {
        public TempDirectory()
        {
            // GetRandomFileName only makes a name, so the folder is created on the next line.
            DirectoryPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(DirectoryPath);
        }

        public string DirectoryPath { get; }

        public void Dispose()
        {
            if (Directory.Exists(DirectoryPath))
            {
                // Recursive, so files and subfolders go too.
                Directory.Delete(DirectoryPath, true);
            }
        }
    }
}
