/*
 * Handles the About command. It gathers the product resources, the assembly's major and minor
 * version and the current license text into an AboutSettings object, then shows that object in a
 * modal About window owned by the invoking window.
 */
using LorsaRix.Licensing;
using LorsaRix_Common_WPF;
using ActiveDirectoryPhotoEditor.Properties;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace ActiveDirectoryPhotoEditor.Commands
{
    static class AboutCommand
    {
        /// <summary>
        /// Executed method of the command
        /// </summary>
        /// <param name="sender">Window associated</param>
        /// <param name="e">Event parameters</param>
        public static void Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Version VersionNumber = Assembly.GetExecutingAssembly().GetName().Version;

            AboutWindow newWindow = new AboutWindow(new AboutSettings
            {
                CompanyName = Resources.CompanyName,
                ProgramName = Resources.ProductName,
                Version = $"{Resources.ProductName} {VersionNumber.Major.ToString()}.{VersionNumber.Minor.ToString()}",
                SalesEmail = Resources.SalesEmail,
                SalesPhone = Resources.SalesPhone,
                SupportEmail = Resources.SupportEmail,
                WebSite = Resources.WebSite,
                LicenseStatus = LicenseManager.GetLicenseInfo()
            });
            // The sender is the window whose CommandBindings hold this handler; if it is not a
            // Window, the cast yields null and the dialog opens with no owner.
            newWindow.Owner = sender as Window;
            newWindow.ShowDialog();
        }

        public static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
    }
}
