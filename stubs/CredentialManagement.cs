// Stand-in for the CredentialManagement package (not served here): Windows' credential store is
// replaced by a per-user file store, one file per target, the password protected with DPAPI.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace CredentialManagement
{
    public enum CredentialType
    {
        Generic = 1
    }

    public enum PersistanceType
    {
        Session = 1,
        LocalComputer = 2,
        Enterprise = 3
    }

    public class Credential : IDisposable
    {
        public string Target { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public CredentialType Type { get; set; }
        public PersistanceType PersistanceType { get; set; }

        /// <summary>
        /// This stub keeps each credential in a file under the user's local application data and
        /// ignores Type and PersistanceType, unlike the package, which uses the Windows credential
        /// store.
        /// </summary>
        private string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "CredentialManagement", Uri.EscapeDataString(Target) + ".cred");

        public bool Exists()
        {
            return File.Exists(FilePath);
        }

        public bool Load()
        {
            if (!Exists())
            {
                return false;
            }

            string[] lines = File.ReadAllLines(FilePath);
            Username = lines[0];
            Password = Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(lines[1]), null, DataProtectionScope.CurrentUser));
            return true;
        }

        public bool Save()
        {
            byte[] password = ProtectedData.Protect(Encoding.UTF8.GetBytes(Password ?? string.Empty), null, DataProtectionScope.CurrentUser);
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllLines(FilePath, new[] { Username ?? string.Empty, Convert.ToBase64String(password) });
            return true;
        }

        public void Dispose()
        {
        }
    }
}
