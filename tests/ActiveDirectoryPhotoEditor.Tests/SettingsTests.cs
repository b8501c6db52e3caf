/*
 * Tests how Options stores settings under the current user's REG_PATH registry key: defaults when
 * unset, values read back after a write, and the password and product key kept encrypted with
 * Crypto. It also checks that an alternative password written with StringCipher and a fixed
 * passphrase still reads back through Options. The StringCipher and Crypto helpers are tested
 * directly: both round-trip values, StringCipher needs the right passphrase and salts every call,
 * and both pass empty input through. The constructor and Dispose delete the key so every test
 * starts from defaults.
 */
using ActiveDirectoryPhotoEditor.Utils;
using Microsoft.Win32;
using System;
using System.Security.Cryptography;
using Xunit;

namespace ActiveDirectoryPhotoEditor.Tests
{
    public class SettingsTests : IDisposable
    {
        public SettingsTests()
        {
            Registry.CurrentUser.DeleteSubKeyTree(Options.REG_PATH, false);
        }

        public void Dispose()
        {
            Registry.CurrentUser.DeleteSubKeyTree(Options.REG_PATH, false);
        }

        /// <summary>
        /// Reads the stored string directly from the registry, bypassing Options, so tests can
        /// check what is actually written.
        /// </summary>
        private static string RawValue(string name)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(Options.REG_PATH))
            {
                return (string)key.GetValue(name);
            }
        }

        [Fact]
        public void UnsetOptionsHaveTheirDefaultsAndStoredOnesReadBack()
        {
            Assert.True(Options.UseCurrentDomain);
            Assert.True(Options.UseCurrentUser);
            Assert.True(Options.UseCredentialManager);
            Assert.Equal(100, Options.PhotoSizeLimit);
            Assert.Equal(string.Empty, Options.CustomDomain);
            // IsFirstStart is true while no product key is stored. The product key test shows it
            // turning false once one is set.
            Assert.True(Options.IsFirstStart);

            Options.UseCurrentDomain = false;
            Options.PhotoSizeLimit = 250;
            Assert.False(Options.UseCurrentDomain);
            Assert.Equal(250, Options.PhotoSizeLimit);
        }

        [Fact]
        public void AlternativePasswordIsStoredUnderDataProtectionAndEarlierValuesStillRead()
        {
            Options.AlternativePassword = "Secret1!";

            // The registry holds Crypto ciphertext, not the plain password, and the Options getter
            // decrypts it again.
            Assert.Equal("Secret1!", Crypto.Decrypt(RawValue("Pwd")));
            Assert.Equal("Secret1!", Options.AlternativePassword);

            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Options.REG_PATH))
            {
                // A value written with StringCipher and its passphrase must still be readable
                // through the same getter.
                key.SetValue("Pwd", StringCipher.Encrypt("Earlier1!", "SyveRio"));
            }
            Assert.Equal("Earlier1!", Options.AlternativePassword);
        }

        [Fact]
        public void ProductKeyIsStoredUnderDataProtection()
        {
            Options.ProductKey = "KEY-123";

            Assert.Equal("KEY-123", Crypto.Decrypt(RawValue("ProductKey")));
            Assert.Equal("KEY-123", Options.ProductKey);
            Assert.False(Options.IsFirstStart);
        }

        [Fact]
        public void UniqueIdIsMadeOnceAndKept()
        {
            string id = Options.UserID;

            // The ID is 32 lowercase hex digits. A second read returns the same value, so it is
            // stored once and not regenerated.
            Assert.Matches("^[0-9a-f]{32}$", id);
            Assert.Equal(id, Options.UserID);
        }

        [Fact]
        public void StringCipherSaltsEachEncryptionAndNeedsThePassPhrase()
        {
            string first = StringCipher.Encrypt("Pässword", "SyveRio");
            string second = StringCipher.Encrypt("Pässword", "SyveRio");

            // The same input gives different ciphertexts on each call, yet both decrypt. A wrong
            // passphrase throws CryptographicException.
            Assert.NotEqual(first, second);
            Assert.Equal("Pässword", StringCipher.Decrypt(first, "SyveRio"));
            Assert.Equal("Pässword", StringCipher.Decrypt(second, "SyveRio"));
            Assert.ThrowsAny<CryptographicException>(() => StringCipher.Decrypt(first, "Other"));
            // Encrypting an empty string returns an empty string instead of a salted ciphertext.
            Assert.Equal(string.Empty, StringCipher.Encrypt(string.Empty, "SyveRio"));
        }

        [Fact]
        public void CryptoRoundTripsAndPassesEmptyValuesThrough()
        {
            string cipher = Crypto.Encrypt("clear text");

            Assert.NotEqual("clear text", cipher);
            Assert.Equal("clear text", Crypto.Decrypt(cipher));
            // Null stays null on encryption and an empty string stays empty on decryption.
            Assert.Null(Crypto.Encrypt(null));
            Assert.Equal(string.Empty, Crypto.Decrypt(string.Empty));
        }
    }
}
