/*
 * Passes the view model the window, so it can close it with a result, and the PasswordBox, whose
 * password it reads and writes directly.
 */
using System.Windows;
using System.Windows.Controls;


namespace ActiveDirectoryPhotoEditor.View
{
    /// <summary>
    /// Interaction logic for ConnectionSettings.xaml
    /// </summary>
    public partial class ConnectionSettings : Window
    {
        public ConnectionSettings()
        {
            InitializeComponent();
            this.DataContext = new ConnectionSettingsViewModel(this, passwordBox);

        }

    }
}
