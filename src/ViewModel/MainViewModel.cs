/*
 * View model of the main window: its commands open dialogs for connection settings, containers and
 * custom search attributes, check a published version file for updates, and import photo files
 * into directory accounts. An import goes from a file picker through a confirmation list and drops
 * files over the size limit. For each remaining file it then searches the kept containers, or the
 * whole domain, for an account whose selected search attribute equals the file's name, and writes
 * the file's bytes to the chosen photo attribute. CreateConnection supplies the credentials for
 * both the container dialog and the import. SelectedLocations is shared state: the container
 * dialog sets it, new connection settings clear it, and the import reads it.
 */
using ActiveDirectoryPhotoEditor.Model;
using ActiveDirectoryPhotoEditor.Utils;
using ActiveDirectoryPhotoEditor.View;
using CredentialManagement;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace ActiveDirectoryPhotoEditor.ViewModel
{
    public class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Filled by ParseVersionInfo from the downloaded text and passed to UpdateWindow; Version
        /// must parse as System.Version, or IsNewer throws.
        /// </summary>
        public class NewVersionInfo
        {
            public string Version { get; set; }
            public string Changelog { get; set; }
        }

        /// <summary>
        /// Lies beside the installers that UpdateWindow downloads: the version on its first line, then
        /// the change log.
        /// </summary>
        private const string VersionFileUrl = "https://lorsarix.com/download/ActiveDirectoryPhotoEditor.txt";

        /// <summary>
        /// Bound from the window and built in the constructor around the private handlers below.
        /// </summary>
        public ICommand ConnectionSettingsCommand { get; set; }
        public ICommand ContainersCommand { get; set; }
        public ICommand CustomAttributesCommand { get; set; }
        public ICommand ImportCommand { get; set; }
        public ICommand CheckForUpdatesCommand { get; set; }

        public const string IsTrialModePropertyName = "IsTrialMode";
        /// <summary>
        /// Starts true until CheckLicence copies ApplicationSettings.Instance.IsTrialMode.
        /// </summary>
        private bool _isTrialMode = true;
        public bool IsTrialMode
        {
            get
            {
                return _isTrialMode;
            }

            set
            {
                // MvvmLight's Set stores the value and raises PropertyChanged under the given name
                // only when the value differs from the old one.
                Set(IsTrialModePropertyName, ref _isTrialMode, value);
            }
        }

        /// <summary>
        /// The containers kept from SelectContainerDialog; none means the whole domain.
        /// </summary>
        public ObservableCollection<LocationItem> SelectedLocations { get; set; } = new ObservableCollection<LocationItem>();

        /// <summary>
        /// Get-only and refilled in place by LoadSearchAttributes, so bound controls see Clear and
        /// Add on the same collection rather than a new one.
        /// </summary>
        public ObservableCollection<SearchAttribute> SearchAttributes { get; } = new ObservableCollection<SearchAttribute>();

        public const string SelectedSearchAttributePropertyName = "SelectedSearchAttribute";
        private SearchAttribute _selectedSearchAttribute;
        public SearchAttribute SelectedSearchAttribute
        {
            get
            {
                return _selectedSearchAttribute;
            }

            set
            {
                Set(SelectedSearchAttributePropertyName, ref _selectedSearchAttribute, value);
            }
        }

        public const string AccountTypePropertyName = "AccountType";
        /// <summary>
        /// Selects the object classes in CreateAccountFilter: Contacts searches contact objects,
        /// and any other value searches user persons.
        /// </summary>
        private AccountType _accountType = AccountType.Users;
        public AccountType AccountType
        {
            get
            {
                return _accountType;
            }

            set
            {
                Set(AccountTypePropertyName, ref _accountType, value);
            }
        }

        public const string PhotoAttributePropertyName = "PhotoAttribute";
        /// <summary>
        /// WritePhoto uses the enum member's name as the directory attribute to write, so each name
        /// must match an attribute exactly.
        /// </summary>
        private PhotoADAttribute _photoAttribute = PhotoADAttribute.thumbnailPhoto;
        public PhotoADAttribute PhotoAttribute
        {
            get
            {
                return _photoAttribute;
            }

            set
            {
                Set(PhotoAttributePropertyName, ref _photoAttribute, value);
            }
        }

        public MainViewModel()
        {
            ConnectionSettingsCommand = new RelayCommand(EditConnectionSettings);
            ContainersCommand = new RelayCommand(SelectContainers);
            CustomAttributesCommand = new RelayCommand(EditCustomAttributes);
            ImportCommand = new RelayCommand(Import);
            CheckForUpdatesCommand = new RelayCommand(CheckForUpdates);
            // Fills the list so that SelectedSearchAttribute is set before any import reads its
            // AttributeName.
            LoadSearchAttributes();
            // A change to any ApplicationSettings property re-reads the trial state, whichever
            // property it was.
            ApplicationSettings.Instance.PropertyChanged += (sender, e) => CheckLicence();
        }

        /// <summary>
        /// Takes the trial state that LicenseManager has settled, at start and after a registration.
        /// </summary>
        public void CheckLicence()
        {
            IsTrialMode = ApplicationSettings.Instance.IsTrialMode;
        }

        /// <summary>
        /// The built-in attributes, then the custom ones; the selected attribute stays selected when it
        /// is still in the list.
        /// </summary>
        public void LoadSearchAttributes()
        {
            // Matched by name because the list is rebuilt from new SearchAttribute objects, so the
            // old reference would never be found; on the first load this is null.
            string selected = SelectedSearchAttribute?.AttributeName;
            SearchAttributes.Clear();
            foreach (SearchAttribute.BuiltInAttributes attribute in Enum.GetValues(typeof(SearchAttribute.BuiltInAttributes)))
            {
                SearchAttributes.Add(new SearchAttribute(attribute));
            }

            string custom = Options.CustomADAttributes;
            if (!string.IsNullOrEmpty(custom))
            {
                // Entries are taken as written: "a, b" yields "a" and " b" with its space, and
                // "a,,b" yields an empty name between them.
                foreach (string name in custom.Split(','))
                {
                    SearchAttributes.Add(new SearchAttribute(name));
                }
            }
            // Example: a custom "department" was selected and has since been removed from the
            // options, so no entry matches and the first built-in attribute is selected.
            SelectedSearchAttribute = SearchAttributes.FirstOrDefault(a => a.AttributeName == selected) ?? SearchAttributes[0];
        }

        /// <summary>
        /// The connection saved by ConnectionSettings, with the credentials from where it keeps them.
        /// </summary>
        public Connection CreateConnection()
        {
            // Both stay empty for the current user, and also when the credential store has no
            // entry under the target below.
            string username = string.Empty;
            string password = string.Empty;
            if (!Options.UseCurrentUser)
            {
                if (Options.UseCredentialManager)
                {
                    using (var cred = new Credential())
                    {
                        // Must match the target the credentials were saved under, or Exists finds
                        // nothing and both values stay empty.
                        cred.Target = "ActiveDirectoryPhotoEditor";
                        if (cred.Exists())
                        {
                            cred.Load();
                            username = cred.Username;
                            password = cred.Password;
                        }
                    }
                }
                else
                {
                    username = Options.AlternativeUsername;
                    password = Options.AlternativePassword;
                }
            }
            return new Connection(Options.UseCurrentDomain, Options.CustomDomain, Options.UseCurrentUser, username, password);
        }

        /// <summary>
        /// The kept containers belong to the domain they were chosen in, so new settings clear them.
        /// </summary>
        private void EditConnectionSettings()
        {
            // Only a confirmed dialog clears the containers; cancelling keeps them.
            if (new ConnectionSettings { Owner = Application.Current.MainWindow }.ShowDialog() == true)
            {
                SelectedLocations.Clear();
            }
        }

        private void SelectContainers()
        {
            // Setup runs before ShowDialog so that a domain that can't be read is reported without
            // showing the dialog, which is then closed without ever being shown.
            var dialog = new SelectContainerDialog(CreateConnection()) { Owner = Application.Current.MainWindow };
            try
            {
                dialog.Setup();
            }
            catch (Exception ex)
            {
                dialog.Close();
                ex.Log("Cannot read the domain's containers").DisplaySorry(false);
                return;
            }

            if (dialog.ShowDialog() == true)
            {
                // The dialog's collection replaces the kept one; a cancelled dialog leaves the
                // kept containers as they were.
                SelectedLocations = dialog.SelectedLocations;
            }
        }

        private void EditCustomAttributes()
        {
            if (new CustomAttributeDialog { Owner = Application.Current.MainWindow }.ShowDialog() == true)
            {
                LoadSearchAttributes();
            }
        }

        private void Import()
        {
            var fileDialog = new OpenFileDialog
            {
                Multiselect = true,
                Filter = "Images (*.jpg;*.jpeg;*.png;*.bmp;*.gif)|*.jpg;*.jpeg;*.png;*.bmp;*.gif|All files (*.*)|*.*"
            };
            // ShowDialog returns a nullable bool, and comparing with true treats a cancel and a
            // null alike.
            if (fileDialog.ShowDialog(Application.Current.MainWindow) != true)
            {
                return;
            }

            // The confirmation window gets the file-to-account links before it is shown, and its
            // ImportList, as the dialog leaves it, is what gets imported.
            var confirmation = new ImportConfirmationWindow
            {
                Owner = Application.Current.MainWindow,
                ImportList = CreateImportList(fileDialog.FileNames)
            };
            if (confirmation.ShowDialog() != true)
            {
                return;
            }

            try
            {
                // The total counts the confirmed list, so files too large and names with no
                // account make up the difference: 10 confirmed, 2 too large and 1 unmatched show
                // "7 of 10". An exception on any photo stops the rest, but accounts already
                // committed keep their new photo.
                int written = WritePhotos(SkipLargePhotos(confirmation.ImportList));
                MessageBox.Show($"{written} of {confirmation.ImportList.Count} photos written.", "Import");
            }
            catch (Exception ex)
            {
                ex.Log("Import failed").DisplaySorry(false);
            }
        }

        /// <summary>
        /// Each file is linked to the account whose link attribute equals its name without extension.
        /// </summary>
        public static List<AccountImageLinkItem> CreateImportList(IEnumerable<string> files)
        {
            // Example: C:\Photos\j.smith.png gives LinkName "j.smith" and FileName "j.smith.png",
            // because only the last extension is removed.
            return files.Select(file => new AccountImageLinkItem
            {
                LinkName = Path.GetFileNameWithoutExtension(file),
                FileName = Path.GetFileName(file),
                FullFileName = file
            }).ToList();
        }

        public static List<AccountImageLinkItem> SkipLargePhotos(IEnumerable<AccountImageLinkItem> items)
        {
            // The limit is in kilobytes. It is compared in bytes, and the 1024L keeps the product
            // from overflowing int: with a limit of 100, a 102,401-byte file is skipped and a
            // 102,400-byte file is kept.
            int limit = Options.PhotoSizeLimit;
            var photos = new List<AccountImageLinkItem>();
            foreach (AccountImageLinkItem item in items)
            {
                // A file removed since it was picked makes Length throw, and the exception ends
                // the import in Import's catch.
                if (new FileInfo(item.FullFileName).Length > limit * 1024L)
                {
                    Logger.WriteInfoLog($"Skipped {item.FileName}: larger than {limit} KB.");
                }
                else
                {
                    photos.Add(item);
                }
            }
            return photos;
        }

        /// <summary>
        /// Searches each kept container, or the whole domain, bound as SelectContainerDialog binds.
        /// </summary>
        private int WritePhotos(List<AccountImageLinkItem> photos)
        {
            // The domain and one of its controllers are found once, so every photo goes through
            // the same server name.
            Connection connection = CreateConnection();
            Domain domain = Domain.GetDomain(connection.GetContext());
            string server;
            using (DomainController controller = domain.FindDomainController())
            {
                server = controller.Name;
            }
            // Kept containers are searched in the order held. With none, the domain's own root
            // distinguished name, such as DC=corp,DC=local, stands for the whole domain.
            List<string> containers = SelectedLocations.Select(location => location.DistinguishedName).ToList();
            if (containers.Count == 0)
            {
                using (DirectoryEntry root = domain.GetDirectoryEntry())
                {
                    containers.Add(Convert.ToString(root.Properties["distinguishedName"].Value));
                }
            }
            domain.Dispose();

            int written = 0;
            foreach (AccountImageLinkItem photo in photos)
            {
                // False means no container held a matching account; directory errors throw instead
                // and stop the loop.
                if (WritePhoto(connection, server, containers, photo))
                {
                    written++;
                }
                else
                {
                    Logger.WriteInfoLog($"Skipped {photo.FileName}: no account with {SelectedSearchAttribute.AttributeName} {photo.LinkName}.");
                }
            }
            return written;
        }

        private bool WritePhoto(Connection connection, string server, List<string> containers, AccountImageLinkItem photo)
        {
            // Built once per photo and reused for every container.
            string filter = CreateAccountFilter(AccountType, SelectedSearchAttribute.AttributeName, photo.LinkName);
            foreach (string container in containers)
            {
                using (DirectoryEntry entry = new DirectoryEntry("LDAP://" + server + "/" + container))
                {
                    // With no user name set, a secure bind uses the running account; a non-blank
                    // user name from the connection is sent with its password instead.
                    entry.AuthenticationType = AuthenticationTypes.Secure;
                    if (!string.IsNullOrWhiteSpace(connection.Username))
                    {
                        entry.Username = connection.Username;
                        entry.Password = connection.Password;
                    }

                    using (DirectorySearcher searcher = new DirectorySearcher(entry, filter))
                    {
                        // FindOne returns the first match in the searcher's default subtree scope,
                        // so a value shared by two accounts updates only one. The first container
                        // holding a match wins, and later containers are not searched.
                        SearchResult result = searcher.FindOne();
                        if (result != null)
                        {
                            using (DirectoryEntry account = result.GetDirectoryEntry())
                            {
                                // The file's bytes replace the attribute value as they are, with
                                // no conversion or resizing, and CommitChanges sends the change to
                                // the server.
                                account.Properties[PhotoAttribute.ToString()].Value = File.ReadAllBytes(photo.FullFileName);
                                account.CommitChanges();
                            }
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The value is escaped, so a name such as "Smith (2)" matches as it is written.
        /// </summary>
        public static string CreateAccountFilter(AccountType accountType, string attributeName, string value)
        {
            // Example: Users, sAMAccountName and jsmith give
            // (&(objectCategory=person)(objectClass=user)(sAMAccountName=jsmith)).
            string accounts = accountType == AccountType.Contacts ? "(objectClass=contact)" : "(objectCategory=person)(objectClass=user)";
            // Backslash, star, parentheses and NUL become a backslash and two hex digits, as LDAP
            // filter syntax requires: "Smith (2)" becomes "Smith \282\29". The attribute name is
            // inserted as it is.
            string escaped = string.Concat(value.Select(c => "\\*()\0".IndexOf(c) >= 0 ? $"\\{(int)c:x2}" : c.ToString()));
            return $"(&{accounts}({attributeName}={escaped}))";
        }

        private void CheckForUpdates()
        {
            try
            {
                NewVersionInfo info;
                using (var client = new WebClient())
                {
                    // Any failure in this block, whether in the download, in parsing, or in a
                    // version that System.Version can't read in IsNewer, ends in the catch below.
                    info = ParseVersionInfo(client.DownloadString(VersionFileUrl));
                }

                if (IsNewer(info))
                {
                    new UpdateWindow(info) { Owner = Application.Current.MainWindow }.ShowDialog();
                }
                else
                {
                    MessageBox.Show("You are using the latest version.", "Check for updates");
                }
            }
            catch (Exception ex)
            {
                ex.Log("Cannot check for updates").DisplaySorry(false);
            }
        }

        public static NewVersionInfo ParseVersionInfo(string text)
        {
            // Only the first line break splits the text: "2.1.0\r\nFixed import" gives Version
            // "2.1.0", with Trim removing the \r, and Changelog "Fixed import". Text with no break
            // is taken as the version, with an empty change log.
            int end = text.IndexOf('\n');
            return new NewVersionInfo
            {
                Version = (end < 0 ? text : text.Substring(0, end)).Trim(),
                Changelog = end < 0 ? string.Empty : text.Substring(end + 1).Trim()
            };
        }

        public static bool IsNewer(NewVersionInfo info)
        {
            // Versions compare by number, not as text, so 1.10 is newer than 1.9. Unset parts
            // count as -1, so a published "2.1" is older than an assembly version of 2.1.0.0.
            return new Version(info.Version) > Assembly.GetExecutingAssembly().GetName().Version;
        }
    }
}
