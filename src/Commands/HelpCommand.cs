/*
 * Opens the compiled help file in the program's directory, launched maximized through the shell
 * helper.
 */
using LorsaRix.Common;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Input;

namespace ActiveDirectoryPhotoEditor.Commands
{
    static class HelpCommand
    {
        /// <summary>
        /// Executed method of the command
        /// </summary>
        /// <param name="sender">Window associated</param>
        /// <param name="e">Event parameters</param>
        public static void Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var helpFile = Path.Combine(FileUtil.GetCurrentDirectory(), @"LorsaRix-Help.chm");
            // Any exception from launching the help file is swallowed, so the command ends
            // silently.
            try
            {
                ProcessUtil.Shell(helpFile, string.Empty, ProcessWindowStyle.Maximized, false);
            }
            catch { }
        }

        public static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
    }
}
