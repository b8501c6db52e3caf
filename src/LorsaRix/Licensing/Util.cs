/*
 * Helpers for the licensing namespace: a directory path normalized to end in the platform
 * separator, and calls passed straight through to shared file and conversion utilities.
 */
using System;
using System.IO;

namespace LorsaRix.Licensing
{
    /// <summary>
    /// Thin wrappers that route the licensing namespace to the shared LorsaRix.Common helpers, plus
    /// path normalization.
    /// </summary>
    static class Util
    {
        public static string GetCurrentDirectory()
        {
            return PathSlash(AppDomain.CurrentDomain.BaseDirectory);
        }

        /// <summary>
        /// Appends the separator unless the path is empty or already ends with it. On Windows,
        /// C:\App becomes C:\App\, while C:\App\ and an empty string are returned unchanged. A null
        /// path throws when Length is read.
        /// </summary>
        public static string PathSlash(string path)
        {
            string SLASH = Convert.ToString(System.IO.Path.DirectorySeparatorChar);
            if (path.Length == 0)
            {
                return path;
            }
            else if (path.EndsWith(SLASH))
            {
                return path;
            }
            else
            {
                return path + SLASH;
            }            
        }

        public static bool Writable(string path)
        {
            return LorsaRix.Common.FileUtil.Writable(path);
        }

        public static DateTime cDate(object value)
        {
            return LorsaRix.Common.ConvertUtil.cDate(value);
        }

        public static int cInt(object value)
        {
            return LorsaRix.Common.ConvertUtil.cInt(value);
        }

        public static string ExtractPath(string fullPath)
        {
            return LorsaRix.Common.FileUtil.ExtractPath(fullPath);
        }
    }
}
