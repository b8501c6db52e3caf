/*
 * Small file-system helpers: the folder the program runs from, whether a folder accepts new files,
 * and the folder part of a path.
 */
using System;
using System.IO;

namespace LorsaRix.Common
{
    public static class FileUtil
    {
        public static string GetCurrentDirectory()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }

        /// <summary>
        /// True when a file can be created in the folder.
        /// </summary>
        public static bool Writable(string path)
        {
            try
            {
                // The random name keeps the probe from overwriting an existing file, and any
                // failure, such as a missing folder or denied access, gives false.
                string probe = Path.Combine(path, Guid.NewGuid().ToString("N") + ".tmp");
                File.WriteAllText(probe, string.Empty);
                File.Delete(probe);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static string ExtractPath(string fullPath)
        {
            return Path.GetDirectoryName(fullPath);
        }
    }
}
