/*
 * Tests the static Logger, enum description lookup and LocationItem's path escaping. The Logger is
 * static, so the test saves its AppDataPath at construction. Dispose restores that path and turns
 * logging off again, so other tests are not affected.
 */
using ActiveDirectoryPhotoEditor.Model;
using ActiveDirectoryPhotoEditor.Utils;
using System;
using System.IO;
using Xunit;

namespace ActiveDirectoryPhotoEditor.Tests
{
    public class UtilsTests : IDisposable
    {
        /// <summary>
        /// This runs when each test instance is created, before any test changes the path.
        /// </summary>
        private readonly string _savedPath = Logger.AppDataPath;
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Logger.LoggerEnabled = false;
            Logger.AppDataPath = _savedPath;
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }

        [Fact]
        public void LoggerWritesOnlyWhenEnabledAndKeepsTheWholeExceptionChain()
        {
            Logger.AppDataPath = _folder;
            string log = Path.Combine(_folder, "ActiveDirectoryPhotoEditor.log");

            // While logging is disabled, no log file is created at all.
            Logger.WriteInfoLog("hidden");
            Assert.False(File.Exists(log));

            Logger.LoggerEnabled = true;
            Logger.WriteInfoLog("Started");
            // The Log extension method writes the context text and every message down the
            // InnerException chain.
            new Exception("outer", new Exception("inner", new Exception("root"))).Log("Import failed");

            string[] lines = File.ReadAllLines(log);
            // The whole exception chain is written on a single line, so the file has exactly two
            // lines.
            Assert.Equal(2, lines.Length);
            Assert.EndsWith("INFO: Started", lines[0]);
            Assert.Contains("Import failed;Message = outer", lines[1]);
            Assert.Contains("InnerException = inner", lines[1]);
            Assert.Contains("InnerException = root", lines[1]);
        }

        [Fact]
        public void EnumDescriptionsFallBackToTheMemberName()
        {
            Assert.Equal("Users", AccountType.Users.GetDescription());
            // A member with no description falls back to its own name.
            Assert.Equal("jpegPhoto", PhotoADAttribute.jpegPhoto.GetDescription());
            // The converter returns the description text for the member, not the member name.
            Assert.Equal("Only with a photo", new EnumDescriptionTypeConverter(typeof(PhotoOptions)).ConvertTo(PhotoOptions.WithPhoto, typeof(string)));
        }

        [Fact]
        public void LocationItemEscapesSlashesForTheDirectoryPath()
        {
            var item = new LocationItem("A/B", "OU=A/B,DC=example,DC=test");

            // A slash inside the name is escaped with a backslash in DistinguishedName.
            // RawDistinguishedName keeps the text unchanged.
            Assert.Equal(@"OU=A\/B,DC=example,DC=test", item.DistinguishedName);
            Assert.Equal("OU=A/B,DC=example,DC=test", item.RawDistinguishedName);
        }
    }
}
