/*
 * Holds the settings for reaching a directory, meaning which domain and which credentials, and
 * turns them into DirectoryContext objects for System.DirectoryServices.ActiveDirectory. The two
 * flags choose one of four branches in GetContext and GetForestContext. DomainName, Username and
 * Password are read only in the branches that need them. The password sits in its field only in
 * StringCipher form and is decrypted on every read.
 */
using ActiveDirectoryPhotoEditor.Utils;
using GalaSoft.MvvmLight;
using System.DirectoryServices.ActiveDirectory;
using System.Net;
using System.Windows;

namespace ActiveDirectoryPhotoEditor.Model
{
    public class Connection : ObservableObject
    {
        public const string DomainNamePropertyName = "DomainName";
        private string _domainName = string.Empty;

        public string DomainName 
        {
            get
            {
                return _domainName;
            }

            set
            {
                Set(DomainNamePropertyName, ref _domainName, value);
            }
        }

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
                Set(UseCurrentDomainPropertyName, ref _useCurrentDomain, value);
            }
        }

        public const string UseCurrentCredentialsPropertyName = "UseCurrentCredentials";
        private bool _useCurrentCredentials = true;
        public bool UseCurrentCredentials
        {
            get
            {
                return _useCurrentCredentials;
            }

            set
            {
                Set(UseCurrentCredentialsPropertyName, ref _useCurrentCredentials, value);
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
                Set(UsernamePropertyName, ref _username, value);
            }
        }

        public const string PasswordPropertyName = "Password";
        private string _password = string.Empty;
        /// <summary>
        /// Set compares the encrypted forms, and StringCipher uses a fresh random salt and IV on
        /// each call. Re-assigning the same non-empty password therefore still raises
        /// PropertyChanged, while an empty password is stored as is.
        /// </summary>
        public string Password
        {
            get
            {
                return StringCipher.Decrypt(_password, "SyveRio");
            }

            set
            {
                Set(PasswordPropertyName, ref _password, StringCipher.Encrypt(value, "SyveRio"));
            }
        }

        /// <summary>
        /// Assigns through the property setters, so the password passes through encryption here as
        /// well.
        /// </summary>
        public Connection(bool use_current_domain, string domain_name, bool use_current_credentials, string username, string password)
        {
            UseCurrentDomain = use_current_domain;
            DomainName = domain_name;
            UseCurrentCredentials = use_current_credentials;
            Username = username;
            Password = password;
        }

        public DirectoryContext GetContext()
        {
            IPAddress IP;
            // Neither current domain nor current credentials. A DomainName that parses as an IP
            // address names a single server, anything else names a domain, and the stored username
            // and password are passed explicitly.
            if ((!UseCurrentCredentials) && (!UseCurrentDomain))
            {
                if (IPAddress.TryParse(DomainName, out IP))
                {
                    return new DirectoryContext(DirectoryContextType.DirectoryServer, DomainName, Username, Password);
                }
                else
                {
                    return new DirectoryContext(DirectoryContextType.Domain, DomainName, Username, Password);
                }
            }
            else if ((!UseCurrentDomain) && (UseCurrentCredentials))
            {
                // Another domain with the logged-on user's credentials. This uses the same IP test
                // but passes no explicit credentials.
                if (IPAddress.TryParse(DomainName, out IP))
                {
                    return new DirectoryContext(DirectoryContextType.DirectoryServer, DomainName);
                }
                else
                {
                    return new DirectoryContext(DirectoryContextType.Domain, DomainName);
                }
                
            }
            else if ((UseCurrentDomain) && (!UseCurrentCredentials))
            {
                // Current domain with explicit credentials. This overload takes no name, so
                // DomainName is ignored.
                return new DirectoryContext(DirectoryContextType.Domain, Username, Password);
            }
            else
            {
                // Both flags set: the current domain and the current user, so none of the text
                // properties are used.
                return new DirectoryContext(DirectoryContextType.Domain);
            }
        }

        /// <summary>
        /// Mirrors GetContext's four branches for a Forest context. It names the forest with
        /// forestName instead of DomainName and applies no IP test, and when UseCurrentDomain is
        /// true, forestName is ignored.
        /// </summary>
        public DirectoryContext GetForestContext(string forestName)
        {
            if ((!UseCurrentCredentials) && (!UseCurrentDomain))
            {
                return new DirectoryContext(DirectoryContextType.Forest, forestName, Username, Password);
            }
            else if ((!UseCurrentDomain) && (UseCurrentCredentials))
            {
                return new DirectoryContext(DirectoryContextType.Forest, forestName);
            }
            else if ((UseCurrentDomain) && (!UseCurrentCredentials))
            {
                return new DirectoryContext(DirectoryContextType.Forest, Username, Password);
            }
            else
            {
                return new DirectoryContext(DirectoryContextType.Forest);
            }
        }
    }
}
