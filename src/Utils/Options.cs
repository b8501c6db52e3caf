/*
 * Stores the application's settings as named values under one registry key, mostly in the current
 * user's hive, with one setting mirrored under the local machine hive. Every property reads or
 * writes the registry directly on each access, and nothing is cached. ReadValue turns a missing
 * key or value into an empty string, and each getter maps empty to its own default. Any registry
 * failure is logged and rethrown as ApplicationException. ProductKey and AlternativePassword are
 * DPAPI-encrypted before writing and decrypted after reading.
 */
using System;
using System.Linq;
using System.Security.Cryptography;

namespace ActiveDirectoryPhotoEditor.Utils
{
    public class Options
    {
        public const string REG_PATH = "Software\\SyveRio\\ActiveDirectoryPhotoEditor";

        /// <summary>
        /// Registry value names. Each property below reads and writes the value named by one of
        /// these.
        /// </summary>
        private static string CUSTOM_ATTRIBUTES = "CustomAttributes";
        private static string PRODUCT_KEY = "ProductKey";
        private static string PRODUCT_KEY_CLEAN = "ProductKeyClean";
        private static string USER_ID = "UniqueID";
        

        private static string ALT_USER = "AlternativeUsername";
        private static string ALT_PASS = "AlternativePassword";
        private static string SIZE_LIMIT = "PhotoSizeLimit";

        private static string USE_CURRENT_DOMAIN = "UseCurrentDomain";
        private static string CUSTOM_DOMAIN = "CustomDomain";
        private static string USE_CURRENT_USER = "UseCurrentUser";
        private static string SAVE_CREDENTIALS = "UseCredentialManager";
        private static string USERNAME = "Username";
        private static string PASSWORD = "Pwd";

        public static string AlternativeUsername
        {
            get
            {
                // Reads the value named by USERNAME; a missing value gives an empty string.
                return ReadValue(USERNAME);
            }
            set
            {
                WriteValue(USERNAME, value);
            }
        }
        
        /// <summary>
        /// Protected with DPAPI for the current user, like ProductKey; a value stored earlier with
        /// StringCipher still reads back. An empty registry value reads back as empty without
        /// being decrypted.
        /// </summary>
        public static string AlternativePassword 
        { 
            get
            {
                string s = ReadValue(PASSWORD);
                // StringCipher output is valid Base64, so Crypto.Decrypt gets as far as DPAPI.
                // DPAPI's CryptographicException then triggers the fallback below.
                if (!string.IsNullOrEmpty(s))
                {
                    try
                    {
                        s = Crypto.Decrypt(s);
                    }
                    catch (CryptographicException)
                    {
                        s = StringCipher.Decrypt(s, "SyveRio");
                    }
                }
                return s;
            }
            set
            {
                // An empty password is written as an empty string without encryption.
                WriteValue(PASSWORD, Crypto.Encrypt(value));
            }
        }

        public static bool UseCredentialManager
        {
            get
            {
                // Missing or empty means true. Otherwise the text must be one bool.Parse accepts,
                // such as the "True"/"False" that bool.ToString writes, or this getter throws
                // FormatException.
                string s = ReadValue(SAVE_CREDENTIALS);
                if (!string.IsNullOrEmpty(s))
                {
                    return bool.Parse(s);
                }

                return true;
            }
            set
            {
                WriteValue(SAVE_CREDENTIALS, value.ToString());
            }
        }

        public static bool UseCurrentUser
        {
            get
            {
                // Same rule as UseCredentialManager: missing or empty means true.
                string s = ReadValue(USE_CURRENT_USER);
                if (!string.IsNullOrEmpty(s))
                {
                    return bool.Parse(s);
                }

                return true;
            }
            set
            {
                WriteValue(USE_CURRENT_USER, value.ToString());
            }
        }

        public static string CustomDomain 
        {
            get
            {
                return ReadValue(CUSTOM_DOMAIN);
            }
            set
            {
                WriteValue(CUSTOM_DOMAIN, value);
            }
        }

        public static bool UseCurrentDomain 
        { 
            get
            {
                // Same rule as UseCredentialManager: missing or empty means true.
                string s = ReadValue(USE_CURRENT_DOMAIN);
                if (!string.IsNullOrEmpty(s))
                {
                    return bool.Parse(s);
                }

                return true;
            }
            set
            {
                WriteValue(USE_CURRENT_DOMAIN, value.ToString());
            }
        }

        public static int PhotoSizeLimit
        {
            get
            {
                // Defaults to 100 when missing. The setter stores a DWord, which GetValue returns
                // as a boxed int, so ToString gives digits that int.Parse reads back.
                string s = ReadValue(SIZE_LIMIT);
                if (string.IsNullOrEmpty(s))
                {
                    return 100;
                }

                return int.Parse(s);
            }
            set
            {
                WriteValue(SIZE_LIMIT, value);
            }
        }

        public static string UserID 
        { 
            get
            {
                // Created on first use. The first read with no stored value makes a 32-hex-digit
                // GUID without hyphens ("N" format) and saves it, and later reads return that same
                // value.
                string s = ReadValue(USER_ID);
                if (string.IsNullOrEmpty(s))
                {
                    s = Guid.NewGuid().ToString("N");
                    WriteValue(USER_ID, s);
                }

                return s;
            }
        }

        public static bool IsFirstStart 
        { 
            get 
            { 
                // True until a non-empty ProductKey has been written. The value is neither
                // decrypted nor checked here.
                return string.IsNullOrEmpty(ReadValue(PRODUCT_KEY));
            }
        }

        public static string ProductKey 
        { 
            get
            {
                string s = ReadValue(PRODUCT_KEY);
                if (!string.IsNullOrEmpty(s))
                {
                    // Unlike AlternativePassword there is no StringCipher fallback, so a value
                    // DPAPI can't unprotect makes this getter throw.
                    s = Crypto.Decrypt(s);
                }

                return s;
            }
            set
            {
                WriteValue(PRODUCT_KEY, Crypto.Encrypt(value));
            }
        }

        public static string ProductKeyClean
        {
            get
            {
                return ReadValue(PRODUCT_KEY_CLEAN);
            }
            set
            {
                WriteValue(PRODUCT_KEY_CLEAN, value);
            }
        }

        /// <summary>
        /// Same value name as ProductKeyClean, but under the local machine hive, where writing
        /// generally needs administrative rights. A denied write surfaces as ApplicationException.
        /// </summary>
        public static string ProductKeyCleanLocalMachine
        {
            get
            {
                return ReadValueLocalMachine(PRODUCT_KEY_CLEAN);
            }
            set
            {
                WriteValueLocalMachine(PRODUCT_KEY_CLEAN, value);
            }
        }

        public static string CustomADAttributes
        {
            get
            {
                return ReadValue(CUSTOM_ATTRIBUTES);
            }
            set
            {
                WriteValue(CUSTOM_ATTRIBUTES, value);
            }
        }

        /// <summary>
        /// The two overloads choose the registry kind from the value's type: strings are stored as
        /// REG_SZ and ints as DWORD.
        /// </summary>
        private static void WriteValue(string ValueName, string Value)
        {
            WriteValue(ValueName, Value, Microsoft.Win32.RegistryValueKind.String);
        }

        private static void WriteValue(string ValueName, int Value)
        {
            WriteValue(ValueName, Value, Microsoft.Win32.RegistryValueKind.DWord);
        }

        private static void WriteValueLocalMachine(string ValueName, string Value)
        {
            WriteValueLocalMachine(ValueName, Value, Microsoft.Win32.RegistryValueKind.String);
        }

        private static string ReadValue(string ValueName)
        {
            Microsoft.Win32.RegistryKey objSubKey = null;
            string retval = string.Empty;

            try
            {
                objSubKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_PATH);
                if (objSubKey != null)
                {
                    // Checking the name list first keeps a missing value at string.Empty. A value
                    // stored with another kind is returned through its ToString.
                    if (objSubKey.GetValueNames().Contains(ValueName))
                    {
                        return objSubKey.GetValue(ValueName, string.Empty).ToString();
                    }
                    else
                    {
                        return retval;
                    }
                }
                else
                {
                    return retval;
                }
            }
            catch (Exception ex)
            {
                ex.Log($"Error reading {ValueName} setting from registry");
                // The original exception is logged and kept as InnerException, so callers see one
                // exception type for every read failure.
                throw new ApplicationException($"Error reading {ValueName} setting from registry.", ex);
            }
            finally
            {
                // Runs on the return paths and on the throw path, closing the key whenever it was
                // opened.
                objSubKey?.Close();
            }
        }

        /// <summary>
        /// Mirror of ReadValue against the local machine hive, with the same empty-string and
        /// exception rules.
        /// </summary>
        private static string ReadValueLocalMachine(string ValueName)
        {
            Microsoft.Win32.RegistryKey objSubKey = null;
            string retval = string.Empty;

            try
            {
                objSubKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(REG_PATH);
                if (objSubKey != null)
                {
                    if (objSubKey.GetValueNames().Contains(ValueName))
                    {
                        return objSubKey.GetValue(ValueName, string.Empty).ToString();
                    }
                    else
                    {
                        return retval;
                    }
                }
                else
                {
                    return retval;
                }
            }
            catch (Exception ex)
            {
                ex.Log($"Error reading {ValueName} setting from registry");
                throw new ApplicationException($"Error reading {ValueName} setting from registry.", ex);
            }
            finally
            {
                objSubKey?.Close();
            }
        }

        /// <summary>
        /// Shared by all current-user writes. Value must fit RegType, and a failed write is logged
        /// and rethrown as ApplicationException.
        /// </summary>
        private static void WriteValue(string ValueName, object Value, Microsoft.Win32.RegistryValueKind RegType)
        {
            Microsoft.Win32.RegistryKey objSubKey = null;

            try
            {
                // CreateSubKey opens the key after creating it and any missing parents, so the
                // first write also works on a fresh profile.
                objSubKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_PATH);
                objSubKey.SetValue(ValueName, Value, RegType);
            }
            catch (Exception ex)
            {
                ex.Log("Error writing to registry");
                throw new ApplicationException("Error writing to registry.", ex);
            }
            finally
            {
                objSubKey?.Close();
            }
        }

        private static void WriteValueLocalMachine(string ValueName, object Value, Microsoft.Win32.RegistryValueKind RegType)
        {
            Microsoft.Win32.RegistryKey objSubKey = null;

            try
            {
                objSubKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(REG_PATH);
                objSubKey.SetValue(ValueName, Value, RegType);
            }
            catch (Exception ex)
            {
                ex.Log("Error writing to registry");
                throw new ApplicationException("Error writing to registry.", ex);
            }
            finally
            {
                objSubKey?.Close();
            }
        }
    }
}
