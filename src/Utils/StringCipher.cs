/*
 * Password-based string encryption. A key is derived from a pass phrase with PBKDF2 and a random
 * salt, and the text is encrypted with Rijndael using a 256-bit block in CBC mode. Encrypt packs
 * salt, IV and ciphertext into one Base64 string and Decrypt unpacks that same layout, so both
 * must keep identical sizes, iteration count and cipher settings. Null and empty input pass
 * through both methods unchanged.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace ActiveDirectoryPhotoEditor.Utils
{
    public static class StringCipher
    {
        // This constant determines the number of iterations for the password bytes generation function.
        private const int DerivationIterations = 1000;

        // This constant is used to determine the keysize of the encryption algorithm.
        private const int Keysize = 256;

        public static string Encrypt(string plainText, string passPhrase)
        {
            if (string.IsNullOrEmpty(plainText))
            {
                return plainText;
            }

            // Salt and IV are new on every call, so encrypting the same text twice gives different
            // output. The IV is 32 bytes because it must match the 256-bit block size.
            byte[] saltStringBytes = Generate256BitsOfRandomEntropy();
            byte[] ivStringBytes = Generate256BitsOfRandomEntropy();
            byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);

            using (Rfc2898DeriveBytes password = new Rfc2898DeriveBytes(passPhrase, saltStringBytes, DerivationIterations))
            {
                // Keysize / 8 gives a 32-byte key from Rfc2898DeriveBytes, which uses HMAC-SHA1 by
                // default, over 1000 iterations.
                byte[] keyBytes = password.GetBytes(Keysize / 8);

                using (RijndaelManaged symmetricKey = new RijndaelManaged())
                {
                    symmetricKey.BlockSize = 256;
                    symmetricKey.Mode = CipherMode.CBC;
                    symmetricKey.Padding = PaddingMode.PKCS7;

                    using (ICryptoTransform encryptor = symmetricKey.CreateEncryptor(keyBytes, ivStringBytes))
                    {
                        using (MemoryStream memoryStream = new MemoryStream())
                        {
                            using (CryptoStream cryptoStream = new CryptoStream(memoryStream,
                                encryptor,
                                CryptoStreamMode.Write))
                            {
                                cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                                // FlushFinalBlock must run before memoryStream.ToArray, or the
                                // padded last block would be missing from the result.
                                cryptoStream.FlushFinalBlock();

                                // The layout is salt (32 bytes), then IV (32), then ciphertext.
                                // For example, a 5-byte UTF-8 text pads to one 32-byte block,
                                // giving 96 bytes and 128 Base64 characters.
                                byte[] cipherTextBytes = saltStringBytes.Concat(ivStringBytes).Concat(memoryStream.ToArray()).ToArray();

                                memoryStream.Close();
                                cryptoStream.Close();

                                return Convert.ToBase64String(cipherTextBytes);
                            }
                        }
                    }
                }
            }
        }

        public static string Decrypt(string cipherText, string passPhrase)
        {
            if (string.IsNullOrEmpty(cipherText))
            {
                return cipherText;
            }

            byte[] cipherTextBytesWithSaltAndIv = Convert.FromBase64String(cipherText);
            // Splits the decoded bytes at offsets 32 and 64: bytes 0-31 are the salt, 32-63 the
            // IV, and the rest the ciphertext, mirroring Encrypt.
            byte[] saltStringBytes = cipherTextBytesWithSaltAndIv.Take(Keysize / 8).ToArray();
            byte[] ivStringBytes = cipherTextBytesWithSaltAndIv.Skip(Keysize / 8).Take(Keysize / 8).ToArray();
            byte[] cipherTextBytes = cipherTextBytesWithSaltAndIv.Skip(Keysize / 8 * 2).Take(cipherTextBytesWithSaltAndIv.Length - Keysize / 8 * 2).ToArray();

            using (Rfc2898DeriveBytes password = new Rfc2898DeriveBytes(passPhrase, saltStringBytes, DerivationIterations))
            {
                byte[] keyBytes = password.GetBytes(Keysize / 8);
                using (RijndaelManaged symmetricKey = new RijndaelManaged())
                {
                    symmetricKey.BlockSize = 256;
                    symmetricKey.Mode = CipherMode.CBC;
                    symmetricKey.Padding = PaddingMode.PKCS7;
                    using (ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, ivStringBytes))
                    {
                        using (MemoryStream memoryStream = new MemoryStream(cipherTextBytes))
                        {
                            using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                            {
                                // The ciphertext length is an upper bound for the plaintext, since
                                // PKCS7 padding only adds bytes. decryptedByteCount trims the
                                // unused tail.
                                byte[] plainTextBytes = new byte[cipherTextBytes.Length];
                                // A wrong pass phrase or altered data typically fails the padding
                                // check with CryptographicException.
                                int decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);

                                memoryStream.Close();
                                cryptoStream.Close();

                                return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
                            }
                        }
                    }
                }
            }
        }

        private static byte[] Generate256BitsOfRandomEntropy()
        {
            byte[] randomBytes = new byte[32]; // 32 Bytes will give us 256 bits
            using (RNGCryptoServiceProvider rngCsp = new RNGCryptoServiceProvider())
            {
                // Fill the array with cryptographically secure random bytes
                rngCsp.GetBytes(randomBytes);

                return randomBytes;
            }
        }
    }
}
