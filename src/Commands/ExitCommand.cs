using System.Windows;
using System.Windows.Input;

namespace ActiveDirectoryPhotoEditor.Commands
{
    static class ExitCommand
    {
        /// <summary>
        /// Executed method of the command
        /// </summary>
        /// <param name="sender">Window associated</param>
        /// <param name="e">Event parameters</param>
        public static void Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Shuts down the whole application, not just the sending window.
            Application.Current.Shutdown();
        }

        public static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
    }
}
