using ActiveDirectoryPhotoEditor.View;
using GalaSoft.MvvmLight.CommandWpf;
using LorsaRix.Licensing;
using System;
using System.Windows;

namespace LorsaRix_Common_WPF
{
    /// <summary>
    /// The Pro-only dialog without its Pro-only line, telling the licence status at start and
    /// offering to register a key on the library that is checked after it closes.
    /// </summary>
    public class NagWindow : ProOnlyDialog
    {
        public NagWindow(LicensingLibrary library, string webSite) : base(true, library.AdditionalInfo)
        {
            webSiteLink.NavigateUri = new Uri(webSite);
            registerButton.Command = new RelayCommand(() => Register(library));
            registerButton.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Closes the nag only when the library has accepted the key.
        /// </summary>
        private void Register(LicensingLibrary library)
        {
            if (new RegistrationWindow(library) { Owner = this }.ShowDialog() == true)
            {
                DialogResult = true;
            }
        }
    }
}
