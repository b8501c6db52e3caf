using System.Windows;
using System.Windows.Input;

namespace ActiveDirectoryPhotoEditor.Commands
{
    static class RegisterCommand
    {
        /// <summary>
        /// Executed method of the command
        /// </summary>
        /// <param name="sender">Window associated</param>
        /// <param name="e">Event parameters</param>
        public static void Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The sending window becomes the owner of the registration dialog.
            LicenseManager.Register(sender as Window);
        }

        public static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
    }
}
