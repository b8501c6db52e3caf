/*
 * Protects strings with Windows DPAPI in the current-user scope and carries the result as Base64,
 * so only the same Windows user can turn it back. Null and empty strings pass through both
 * directions untouched.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace ActiveDirectoryPhotoEditor.Utils
{
    public class Crypto
    {
        public static string Encrypt(string clearText)
        {
            if (string.IsNullOrEmpty(clearText))
            {
                return clearText;
            }

            byte[] _toEncryptArray = Encoding.UTF8.GetBytes(clearText);
            byte[] _resultArray = ProtectedData.Protect(_toEncryptArray, null, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(_resultArray, 0, _resultArray.Length);
        }

        public static string Decrypt(string cipher)
        {
            if (string.IsNullOrEmpty(cipher))
            {
                return cipher;
            }

            // Throws FormatException for text that isn't Base64, and Unprotect throws
            // CryptographicException for data this user didn't protect.
            byte[] _toDecryptArray = Convert.FromBase64String(cipher);
            byte[] _resultArray = ProtectedData.Unprotect(_toDecryptArray, null, DataProtectionScope.CurrentUser);
            return Encoding.UTF8.GetString(_resultArray);
        }
    }
}
