/*
 * Tests the licensing library's trial check, its refused registration, the About text and the
 * licence file on disk, plus one path helper. Each test uses its own temporary folder for the
 * library's licence file. The program's own licence file in the current directory is deleted both
 * before and after each test, so that file always starts a trial on the day of the run. The
 * assembly attribute turns off parallel tests for the whole test assembly, because these tests and
 * the other classes share that file, one registry key and static settings.
 */
using LorsaRix.Licensing;
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ActiveDirectoryPhotoEditor.Tests
{
    public class LicensingTests : IDisposable
    {
        /// <summary>
        /// This is the file that LicenseManager.GetLicenseInfo creates in the current directory.
        /// </summary>
        private readonly string _programLicense = Path.Combine(Util.GetCurrentDirectory(), "APE.lic");
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets a fresh, unused folder
        /// name.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public LicensingTests()
        {
            // Without this delete, a trial started on an earlier day would report fewer than 30
            // days and break the About test.
            File.Delete(_programLicense);
        }

        public void Dispose()
        {
            File.Delete(_programLicense);
            if (Directory.Exists(_folder))
            {
                // The delete is recursive because the library writes APE.lic inside the folder.
                Directory.Delete(_folder, true);
            }
        }

        private LicensingLibrary CreateLibrary(int trialDays)
        {
            // The library keeps its licence file in _folder. TrialDays is set through the
            // initializer, so each call can test a different trial length.
            return new LicensingLibrary("APE", "ActiveDirectory Photo Editor", "http://lorsarix.com", _folder, string.Empty) { TrialDays = trialDays };
        }

        [Fact]
        public void StartupCheckRunsTheTrialFromTheFirstDayAndEndsItWhenNoDaysAreLeft()
        {
            var library = CreateLibrary(30);

            // The first check creates APE.lic and starts the trial. On its first day a 30-day
            // trial still has all 30 days.
            Assert.True(library.CheckLicense());
            Assert.False(library.LicensedUser);
            Assert.Equal("Trial version: 30 days left.", library.AdditionalInfo);
            Assert.True(File.Exists(Path.Combine(_folder, "APE.lic")));

            // This reuses the same folder and file. With 0 trial days, no day is left on day one,
            // so the check fails.
            var expired = CreateLibrary(0);
            Assert.False(expired.CheckLicense());
            Assert.StartsWith("The trial period has expired.", expired.AdditionalInfo);
        }

        [Fact]
        public void RegisterIsRefusedAndLeavesNoLicence()
        {
            var library = CreateLibrary(30);

            // The key is refused. The trial that follows proves that the refusal wrote no licence:
            // LicensedUser stays false and License stays null.
            Assert.False(library.Register("ABCD-EFGH-IJKL"));

            Assert.True(library.CheckLicense());
            Assert.False(library.LicensedUser);
            Assert.Null(library.License);
        }

        [Fact]
        public void AboutShowsTheLicenceStatusOfTheProgramsOwnLicenceFile()
        {
            // The static call reads or creates the program's own licence file, not the one in
            // _folder.
            Assert.Equal("Trial version: 30 days left.", LicenseManager.GetLicenseInfo());
            Assert.True(File.Exists(_programLicense));
        }

        [Fact]
        public void LicenceFileIsEncryptedAndAnUnreadableOneEndsTheTrial()
        {
            CreateLibrary(30).CheckLicense();
            string file = Path.Combine(_folder, "APE.lic");
            string[] lines = File.ReadAllLines(file);
            // The first line is expected to be the literal "2". Today's date must not appear in
            // plain form on the second line, which shows the body is stored encrypted.
            Assert.Equal("2", lines[0]);
            Assert.DoesNotContain(DateTime.Today.ToString("yyyy-MM-dd"), lines[1]);

            // This keeps the first line but replaces the body with text that cannot be decrypted.
            // The check then returns false with a message instead of throwing.
            File.WriteAllLines(file, new[] { "2", "not the licence" });
            var library = CreateLibrary(30);
            Assert.False(library.CheckLicense());
            Assert.Equal("The licence file cannot be read.", library.AdditionalInfo);
        }

        [Fact]
        public void PathSlashEndsAFolderWithOneSeparator()
        {
            string slash = Path.DirectorySeparatorChar.ToString();
            // PathSlash adds a separator only when one is missing. For example, "app" and "app\"
            // both become "app\" on Windows, and an empty string stays empty.
            Assert.Equal("app" + slash, Util.PathSlash("app"));
            Assert.Equal("app" + slash, Util.PathSlash("app" + slash));
            Assert.Equal(string.Empty, Util.PathSlash(string.Empty));
        }
    }
}
