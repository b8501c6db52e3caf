using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace LorsaRix.Licensing
{
    /// <summary>
    /// Trial and licence state of one product. The trial's first day and a registered key are kept in
    /// an encrypted licence file; a key counts only while the maker's licence server confirms it.
    /// </summary>
    public class LicensingLibrary
    {
        private const EncryptionProvider FileEncryption = EncryptionProvider.Rijndael;

        private readonly string _productCode;
        private readonly string _productName;
        private readonly string _webSite;
        private readonly string _userId;
        private readonly string _licenseFile;

        public int TrialDays { get; set; }
        public bool LicensedUser { get; private set; }
        public string License { get; private set; }
        public string AdditionalInfo { get; private set; }

        /// <param name="licenseFolder">Where the licence file is kept; empty: the program's folder when
        /// it is writable, else the user's local application data.</param>
        /// <param name="userId">Whom the licence server registers a key to; empty: the user's name.</param>
        public LicensingLibrary(string productCode, string productName, string webSite, string licenseFolder, string userId)
        {
            _productCode = productCode;
            _productName = productName;
            _webSite = webSite;
            _userId = string.IsNullOrEmpty(userId) ? Environment.UserName : userId;

            if (string.IsNullOrEmpty(licenseFolder))
            {
                licenseFolder = Util.GetCurrentDirectory();
                if (!Util.Writable(licenseFolder))
                {
                    licenseFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), productName);
                }
            }
            _licenseFile = Path.Combine(licenseFolder, productCode + ".lic");
        }

        /// <summary>
        /// True while licensed or while trial days remain; AdditionalInfo then tells which.
        /// </summary>
        public bool CheckLicense()
        {
            LicensedUser = false;
            License = null;

            DateTime firstDay;
            string key;
            try
            {
                ReadLicenseFile(out firstDay, out key);
            }
            catch (Exception)
            {
                AdditionalInfo = "The licence file cannot be read.";
                return false;
            }

            if (!string.IsNullOrEmpty(key) && LicenseServer.Confirm(_productCode, key, _userId))
            {
                return SetLicensed(key);
            }

            int daysLeft = TrialDays - (DateTime.Today - firstDay).Days;
            if (daysLeft > 0)
            {
                AdditionalInfo = $"Trial version: {daysLeft} days left.";
                return true;
            }

            AdditionalInfo = $"The trial period has expired. Visit {_webSite} to buy a licence.";
            return false;
        }

        /// <summary>
        /// Keeps the key only when the licence server accepts it.
        /// </summary>
        public bool Register(string licenseKey)
        {
            if (!LicenseServer.Confirm(_productCode, licenseKey, _userId))
            {
                return false;
            }

            ReadLicenseFile(out DateTime firstDay, out string _);
            WriteLicenseFile(firstDay, licenseKey);
            return SetLicensed(licenseKey);
        }

        private bool SetLicensed(string key)
        {
            LicensedUser = true;
            License = key;
            AdditionalInfo = $"Licensed to {_userId}.";
            return true;
        }

        /// <summary>
        /// A missing file starts the trial today. The file holds the number of the algorithm, then the
        /// encrypted first day and key.
        /// </summary>
        private void ReadLicenseFile(out DateTime firstDay, out string key)
        {
            if (!File.Exists(_licenseFile))
            {
                WriteLicenseFile(DateTime.Today, string.Empty);
            }

            string[] lines = File.ReadAllLines(_licenseFile);
            using (SymmetricAlgorithm algorithm = CreateAlgorithm((EncryptionProvider)Util.cInt(lines[0])))
            using (ICryptoTransform decryptor = algorithm.CreateDecryptor())
            {
                byte[] cipher = Convert.FromBase64String(lines[1]);
                string[] fields = Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length)).Split('\n');
                firstDay = Util.cDate(fields[0]);
                key = fields[1];
            }
        }

        private void WriteLicenseFile(DateTime firstDay, string key)
        {
            using (SymmetricAlgorithm algorithm = CreateAlgorithm(FileEncryption))
            using (ICryptoTransform encryptor = algorithm.CreateEncryptor())
            {
                byte[] plain = Encoding.UTF8.GetBytes(firstDay.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "\n" + key);
                Directory.CreateDirectory(Util.ExtractPath(_licenseFile));
                File.WriteAllLines(_licenseFile, new[]
                {
                    ((int)FileEncryption).ToString(CultureInfo.InvariantCulture),
                    Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length))
                });
            }
        }

        private SymmetricAlgorithm CreateAlgorithm(EncryptionProvider provider)
        {
            if (provider != FileEncryption)
            {
                throw new NotSupportedException($"Licence files encrypted with {provider} are not read.");
            }

            SymmetricAlgorithm algorithm = Rijndael.Create();
            using (Rfc2898DeriveBytes derived = new Rfc2898DeriveBytes(_productCode, Encoding.UTF8.GetBytes(_productName), 1000))
            {
                algorithm.Key = derived.GetBytes(32);
                algorithm.IV = derived.GetBytes(16);
            }
            return algorithm;
        }
    }
}
