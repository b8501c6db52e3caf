using System.Diagnostics;

namespace LorsaRix.Common
{
    public static class ProcessUtil
    {
        /// <summary>
        /// Opens the file through the shell, so a document starts in the program registered for it.
        /// </summary>
        public static void Shell(string file, string arguments, ProcessWindowStyle windowStyle, bool wait)
        {
            using (Process process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = true, WindowStyle = windowStyle }))
            {
                if (wait)
                {
                    process?.WaitForExit();
                }
            }
        }
    }
}
