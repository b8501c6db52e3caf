/*
 * Wraps the licensing library. Each entry point builds a fresh library object from product
 * resources and the assembly's major version, then queries it or shows licensing UI. A licensed
 * result becomes IsTrialMode = false on the shared ApplicationSettings instance. CheckLicense
 * shows the nag dialog to unlicensed users and stores the resulting license string. Register shows
 * the registration dialog, and GetLicenseInfo supplies the About text.
 */
using LorsaRix.Common;
using LorsaRix.Licensing;
using LorsaRix_Common_WPF;
using ActiveDirectoryPhotoEditor.Properties;
using System;
using System.Reflection;
using System.Windows;

namespace ActiveDirectoryPhotoEditor
{
    static class LicenseManager
    {
        /// <summary>
        /// Stays null until CheckLicense takes its unlicensed branch, so a user already licensed at
        /// startup leaves it null.
        /// </summary>
        private static string _license = null;
        public static string License
        {
            get => _license;
        }

        public static void Register(System.Windows.Window parentWindow)
        {
            RegistrationWindow regWindow = new RegistrationWindow(CreateLicensingLibrary());
            regWindow.Owner = parentWindow;

            var result = regWindow.ShowDialog();
            if (result == true)
            {
                ApplicationSettings.Instance.IsTrialMode = false;
            }
        }

        public static void CheckLicense(System.Windows.Window parentWindow)
        {
            var newLibrary = CreateLicensingLibrary();

            newLibrary.CheckLicense();
            if (newLibrary.LicensedUser)
            {
                ApplicationSettings.Instance.IsTrialMode = false;
            }
            else
            {
                NagWindow nagWindow = new NagWindow(newLibrary, Resources.WebSite);
                nagWindow.Owner = parentWindow;
                nagWindow.ShowDialog();

                // trial expired
                if (!newLibrary.CheckLicense())
                {
                    Application.Current.Shutdown();
                }

                // The nag dialog can change the license state, so LicensedUser is read again after
                // it closes.
                if (newLibrary.LicensedUser)
                {
                    ApplicationSettings.Instance.IsTrialMode = false;
                }

                _license = newLibrary.License;
            }
        }

        public static string GetLicenseInfo()
        {
            var newLibrary = CreateLicensingLibrary();

            newLibrary.CheckLicense();
            return newLibrary.AdditionalInfo;
        }

        private static LicensingLibrary CreateLicensingLibrary()
        {
            Version VersionNumber = Assembly.GetExecutingAssembly().GetName().Version;

            // ProductCode is a format string whose {0} receives the major version, so each major
            // release gets its own code. TrialDays is parsed from resources and throws if it is
            // not an integer.
            var newLibrary = new LicensingLibrary(
                String.Format(Resources.ProductCode, VersionNumber.Major.ToString()), Resources.ProductName, Resources.WebSite, string.Empty, string.Empty)
            {
                TrialDays = Int32.Parse(Resources.TrialDays)
            };
            return newLibrary;
        }
    }
}
