/*
 * Tests the main view model: its trial flag, its search attributes, how it builds a connection,
 * the import list and size filter, the account filter and the version-file checks. The constructor
 * and Dispose delete the Options registry key under the current user, so every test starts from
 * default settings. Dispose also deletes the ActiveDirectoryPhotoEditor.cred file in the
 * CredentialManagement folder under local application data, and the test's temporary folder. Most
 * checks call static helpers or a fresh MainViewModel. The trial test uses the locator's shared
 * instance instead.
 */
using ActiveDirectoryPhotoEditor.Model;
using ActiveDirectoryPhotoEditor.Utils;
using ActiveDirectoryPhotoEditor.ViewModel;
using CredentialManagement;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace ActiveDirectoryPhotoEditor.Tests
{
    public class MainViewModelTests : IDisposable
    {
        /// <summary>
        /// The locator is static, so every test in this class shares it and its single MainVM.
        /// </summary>
        private static readonly ViewModelLocator Locator = new ViewModelLocator();
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public MainViewModelTests()
        {
            Registry.CurrentUser.DeleteSubKeyTree(Options.REG_PATH, false);
        }

        public void Dispose()
        {
            Registry.CurrentUser.DeleteSubKeyTree(Options.REG_PATH, false);
            File.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CredentialManagement", "ActiveDirectoryPhotoEditor.cred"));
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }

        [Fact]
        public void TrialStatusFollowsTheStateThatLicenseManagerSets()
        {
            MainViewModel main = Locator.MainVM;
            var changed = new List<string>();
            // The test records each property name raised, to check that a change in the shared
            // settings reaches the view model as a notification.
            main.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            // ApplicationSettings.Instance is a singleton. Changing it here must show up in
            // main.IsTrialMode and raise IsTrialModePropertyName.
            ApplicationSettings.Instance.IsTrialMode = false;
            try
            {
                Assert.False(main.IsTrialMode);
                Assert.Contains(MainViewModel.IsTrialModePropertyName, changed);
            }
            finally
            {
                // The finally block puts the shared flag back to true even when an assert fails,
                // so later tests see trial mode on.
                ApplicationSettings.Instance.IsTrialMode = true;
            }
            // MainVM keeps giving the same instance after the state change.
            Assert.Same(main, Locator.MainVM);
        }

        [Fact]
        public void LinkAttributesAreTheBuiltInOnesThenTheCustomOnesKeepingTheSelection()
        {
            // Custom attributes are a comma-separated string. They are appended after the five
            // built-in ones in the order given, so index 5 is extensionAttribute1 and index 6 is
            // departmentNumber.
            Options.CustomADAttributes = "extensionAttribute1,departmentNumber";
            var main = new MainViewModel();

            Assert.Equal(new[] { "cn", "sAMAccountName", "anr", "mail", "employeeID", "extensionAttribute1", "departmentNumber" },
                main.SearchAttributes.Select(a => a.AttributeName));
            Assert.False(main.SearchAttributes[6].IsBuiltInAttribute);
            Assert.Equal("cn", main.SelectedSearchAttribute.AttributeName);

            // When the list is reloaded, the selection is matched by attribute name, so
            // departmentNumber stays selected even though it moves from index 6 to index 5.
            main.SelectedSearchAttribute = main.SearchAttributes[6];
            Options.CustomADAttributes = "departmentNumber";
            main.LoadSearchAttributes();
            Assert.Equal("departmentNumber", main.SelectedSearchAttribute.AttributeName);

            // With no custom attributes only the 5 built-ins remain, and a selection that no
            // longer exists falls back to cn.
            Options.CustomADAttributes = string.Empty;
            main.LoadSearchAttributes();
            Assert.Equal(5, main.SearchAttributes.Count);
            Assert.Equal("cn", main.SelectedSearchAttribute.AttributeName);
        }

        [Fact]
        public void ConnectionTakesTheSavedSettingsAndCredentialsFromWhereTheyAreKept()
        {
            var main = new MainViewModel();
            Options.UseCurrentDomain = false;
            Options.CustomDomain = "example.test";
            Options.UseCurrentUser = false;
            Options.UseCredentialManager = false;
            Options.AlternativeUsername = "alternative";
            Options.AlternativePassword = "Secret1!";
            // The credential is saved under the target "ActiveDirectoryPhotoEditor". The using
            // block disposes the object after Save.
            using (var cred = new Credential { Target = "ActiveDirectoryPhotoEditor", Username = "stored", Password = "Stored2!" })
            {
                cred.Save();
            }

            // With the credential manager off, the username and password come from the alternative
            // values stored in Options.
            Connection connection = main.CreateConnection();
            Assert.False(connection.UseCurrentDomain);
            Assert.Equal("example.test", connection.DomainName);
            Assert.False(connection.UseCurrentCredentials);
            Assert.Equal("alternative", connection.Username);
            Assert.Equal("Secret1!", connection.Password);

            // With the credential manager on, the stored credential replaces the alternative
            // values in Options.
            Options.UseCredentialManager = true;
            connection = main.CreateConnection();
            Assert.Equal("stored", connection.Username);
            Assert.Equal("Stored2!", connection.Password);

            // Using the current user takes priority over both sources and leaves Username empty.
            Options.UseCurrentUser = true;
            connection = main.CreateConnection();
            Assert.True(connection.UseCurrentCredentials);
            Assert.Equal(string.Empty, connection.Username);
        }

        [Fact]
        public void ImportLinksEachFileByItsNameAndSkipsPhotosOverTheSizeLimit()
        {
            Directory.CreateDirectory(_folder);
            string small = Path.Combine(_folder, "jdoe.jpg");
            string large = Path.Combine(_folder, "Smith (2).png");
            // The limit counts 1024-byte units. A limit of 2 allows exactly 2048 bytes, so the
            // 2048-byte file passes and the 2049-byte file is skipped.
            File.WriteAllBytes(small, new byte[2048]);
            File.WriteAllBytes(large, new byte[2049]);
            Options.PhotoSizeLimit = 2;

            List<AccountImageLinkItem> items = MainViewModel.CreateImportList(new[] { small, large });
            // LinkName is the file name without its extension, with spaces and parentheses kept.
            // FileName keeps the extension, and FullFileName keeps the whole path.
            Assert.Equal("Smith (2)", items[1].LinkName);
            Assert.Equal("Smith (2).png", items[1].FileName);
            Assert.Equal(large, items[1].FullFileName);

            Assert.Equal(new[] { small }, MainViewModel.SkipLargePhotos(items).Select(item => item.FullFileName));
        }

        [Fact]
        public void AccountFilterMatchesTheAccountTypeAndEscapesTheLinkName()
        {
            // For users the filter requires both objectCategory=person and objectClass=user, and
            // for contacts only objectClass=contact. The LDAP special characters in the value are
            // escaped as hex: "(" becomes \28, ")" becomes \29, "*" becomes \2a and "\" becomes
            // \5c.
            Assert.Equal(@"(&(objectCategory=person)(objectClass=user)(employeeID=Smith \282\29\2a\5c))",
                MainViewModel.CreateAccountFilter(AccountType.Users, "employeeID", @"Smith (2)*\"));
            Assert.Equal("(&(objectClass=contact)(mail=jdoe@example.test))",
                MainViewModel.CreateAccountFilter(AccountType.Contacts, "mail", "jdoe@example.test"));
        }

        [Fact]
        public void VersionFileGivesTheVersionAndChangeLogAndOnlyANewerVersionIsOffered()
        {
            // The first line is the version and the remaining lines are the changelog, with the
            // trailing line break trimmed.
            MainViewModel.NewVersionInfo info = MainViewModel.ParseVersionInfo("7.8.0\r\n- Import of contacts\r\n- Fixes\r\n");

            Assert.Equal("7.8.0", info.Version);
            Assert.Equal("- Import of contacts\r\n- Fixes", info.Changelog);
            // 7.8.0 counts as newer than the running program and 7.7.777 does not. Text that is
            // not a version, such as an HTML page, makes the call throw.
            Assert.True(MainViewModel.IsNewer(info));
            Assert.False(MainViewModel.IsNewer(MainViewModel.ParseVersionInfo("7.7.777")));
            Assert.ThrowsAny<Exception>(() => MainViewModel.IsNewer(MainViewModel.ParseVersionInfo("<html>")));
        }
    }
}
