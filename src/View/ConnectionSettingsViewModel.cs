/*
 * View model for the connection dialog. It loads domain and credential choices from Options, then
 * fills the username and password either from the Windows credential store or from Options,
 * depending on those choices. On OK it writes everything back and closes the window with
 * DialogResult true. The password is never a bound property; it is read from and written to the
 * PasswordBox passed to the constructor.
 */
using System.Windows;
using System.Windows.Controls;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System.Windows.Input;
using ActiveDirectoryPhotoEditor.Utils;
using CredentialManagement;

namespace ActiveDirectoryPhotoEditor.View
{
    /// <summary>
    /// This class contains properties that a View can data bind to.
    /// <para>
    /// You can also use Blend to data bind with the tool's support.
    /// </para>
    /// <para>
    /// See http://www.galasoft.ch/mvvm
    /// </para>
    /// </summary>
    public class ConnectionSettingsViewModel : ViewModelBase
    {
        public ICommand OkCommand { get; set; }
        public ICommand CancelCommand { get; set; }

        private Window window;
        private PasswordBox passwordBox;


        public const string UseCurrentDomainPropertyName = "UseCurrentDomain";
        private bool _useCurrentDomain = true;
        public bool UseCurrentDomain
        {
            get
            {
                return _useCurrentDomain;
            }
            set
            {
                // Equal values return early, so no change notification is raised; the other
                // hand-written setters use the same guard.
                if (_useCurrentDomain == value)
                    return;

                _useCurrentDomain = value;               
                // Update bindings, no broadcast
                RaisePropertyChanged(UseCurrentDomainPropertyName);
            }
        }

        public const string CustomDomainPropertyName = "CustomDomain";
        private string _customDomain = string.Empty;
        public string CustomDomain
        {
            get
            {
                return _customDomain;
            }
            set
            {
                if (_customDomain == value)
                    return;

                _customDomain = value;                
                // Update bindings, no broadcast
                RaisePropertyChanged(CustomDomainPropertyName);
            }
        }

        public const string UseCurrentUserPropertyName = "UseCurrentUser";
        private bool _useCurrentUser = true;
        public bool UseCurrentUser
        {
            get
            {
                return _useCurrentUser;
            }
            set
            {
                if (_useCurrentUser == value)
                    return;

                _useCurrentUser = value;                
                // Update bindings, no broadcast
                RaisePropertyChanged(UseCurrentUserPropertyName);
            }
        }

        public const string UsernamePropertyName = "Username";
        private string _username = string.Empty;
        public string Username
        {
            get
            {
                return _username;
            }
            set
            {
                // Set compares the old and new values and raises PropertyChanged for this property
                // only when they differ, matching the hand-written setters.
                Set<string>(ref _username, value);
            }
        }


        public const string SaveCredentialsPropertyName = "SaveCredentials";
        private bool _saveCredentials = true;
        public bool SaveCredentials
        {
            get
            {
                return _saveCredentials;
            }
            set
            {
                if (_saveCredentials == value)
                    return;

                _saveCredentials = value;
                RaisePropertyChanged(SaveCredentialsPropertyName);
            }
        }


        /// <summary>
        /// Initializes a new instance of the ConnectionSettingsViewModel class.
        /// </summary>
        public ConnectionSettingsViewModel(Window dialog, PasswordBox pb)
        {
            window = dialog;
            passwordBox = pb;

            // OK goes through Save. Cancel sets DialogResult false, which ShowDialog returns to
            // the caller, and stores nothing.
            OkCommand = new RelayCommand(() => Save());
            CancelCommand = new RelayCommand(() =>
            {
                window.DialogResult = false;
                window.Close();
            });


            // CustomDomain is loaded only when the stored choice is not the current domain;
            // otherwise it keeps its empty default, and Save writes that empty value back.
            UseCurrentDomain = Options.UseCurrentDomain;
            if (!UseCurrentDomain)
            {
                CustomDomain = Options.CustomDomain;  
            }
            UseCurrentUser = Options.UseCurrentUser;
            SaveCredentials = Options.UseCredentialManager;
            // There are three cases for credentials. The current user needs none. With the
            // credential manager, the username and password come from the credential stored under
            // the ActiveDirectoryPhotoEditor target. Otherwise they come from the Options values.
            if (UseCurrentUser)
            {
                // nothing to do
            }            
            else if (SaveCredentials)               
            {
                using (var cred = new Credential())
                {
                    cred.Target = "ActiveDirectoryPhotoEditor";
                    // If no stored credential exists, both fields stay empty and only an info log
                    // entry is written.
                    if (cred.Exists())
                    {
                        cred.Load();
                        Username = cred.Username;
                        passwordBox.Password = cred.Password;
                    }
                    else
                    {
                        Logger.WriteInfoLog("Could not find user credentials for ADGroupManager.");
                    }
                }
            }
            else
            {
                Username = Options.AlternativeUsername;
                passwordBox.Password = Options.AlternativePassword;
            }

        }


        /// <summary>
        /// Writes the four choice fields unconditionally. Credentials are written only when the
        /// current user is not used, either to the credential store or to Options depending on
        /// SaveCredentials. Switching to the current user leaves previously saved credentials as
        /// they were.
        /// </summary>
        public void Save()
        {
            Options.UseCurrentDomain = UseCurrentDomain;
            Options.CustomDomain = CustomDomain;
            Options.UseCurrentUser = UseCurrentUser;
            Options.UseCredentialManager = SaveCredentials;
            if (!UseCurrentUser)
            {
                if (SaveCredentials)
                {
                    // Written as a generic credential persisted for the local computer, under the
                    // same target the constructor reads from.
                    using (var cred = new Credential())
                    {
                        cred.Username = Username;
                        cred.Password = passwordBox.Password;
                        cred.Target = "ActiveDirectoryPhotoEditor";
                        cred.Type = CredentialType.Generic;
                        cred.PersistanceType = PersistanceType.LocalComputer;
                        cred.Save();
                    }
                }
                else
                {
                    Options.AlternativeUsername = Username;
                    Options.AlternativePassword = passwordBox.Password;
                }

            }
            window.DialogResult = true;
            window.Close();
        }
    }
}
