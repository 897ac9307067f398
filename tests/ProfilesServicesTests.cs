/*
 * Exercises ProfilesServices with a fresh custom folder per test, while the default names and
 * files come from the shipped profiles named in Resource. Covers saving and loading, name
 * handling, the cap on listed custom profiles, free-name generation, Id lookups, location
 * overrides and the fixed option lists. Each test builds its own ProfilesServices, so properties
 * changed during one test do not carry over.
 */
using QuickScanToolModels.Profile;
using QuickScanToolResources.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace QuickScanToolServices.Tests
{
    public class ProfilesServicesTests : IDisposable
    {
        /// <summary>
        /// A GUID in the folder name keeps test runs from sharing files.
        /// </summary>
        private readonly string _customFolder = Path.Combine(Path.GetTempPath(), "profiles-" + Guid.NewGuid());
        private readonly ProfilesServices _services = new ProfilesServices();

        public ProfilesServicesTests()
        {
            Directory.CreateDirectory(_customFolder);
            // Done after the folder exists, since SetCustomProfilesLocation rejects a missing
            // folder.
            _services.SetCustomProfilesLocation(_customFolder);
        }

        public void Dispose()
        {
            Directory.Delete(_customFolder, true);
        }

        [Fact]
        public void SavedProfileLoadsBack()
        {
            _services.SaveProfile(new Profile { Id = "id-1", Exposure = Exposure.Manual }, "Office");

            Profile loaded = _services.LoadProfile("Office");

            Assert.Equal("id-1", loaded.Id);
            Assert.Equal(Exposure.Manual, loaded.Exposure);
        }

        [Fact]
        public void ShippedDefaultProfilesComeFirstAndLoadWithNormalExposure()
        {
            List<string> names = _services.GetDefaultProfilesName();

            // Only the first two names have a fixed order; SCAN_TO_EMAIL may come anywhere in the
            // list of three.
            Assert.Equal(new[] { Resource.SCAN_TO_PDF, Resource.SCAN_TO_FOLDER }, names.GetRange(0, 2));
            Assert.Contains(Resource.SCAN_TO_EMAIL, names);
            Assert.Equal(3, names.Count);
            // The upper-cased name still counts as default, so the check ignores case.
            Assert.True(_services.IsProfileDefault(Resource.SCAN_TO_PDF.ToUpperInvariant()));
            Assert.False(_services.IsProfileDefault("Office"));
            // The shipped Scan to PDF file says Auto.
            Profile profile = _services.LoadProfile(Resource.SCAN_TO_PDF);
            Assert.Equal("scan-to-pdf", profile.Id);
            Assert.Equal(Exposure.Normal, profile.Exposure);
        }

        [Fact]
        public void SaveCreatesTheFolderTrimsTheNameOverwritesAndDeleteRemoves()
        {
            // Set through the property, which, unlike SetCustomProfilesLocation, takes a missing
            // folder; SaveProfile is expected to create it.
            _services.CustomProfilesLocation = Path.Combine(_customFolder, "missing");

            // The padded name and the plain one map to the same "Office.xml", so the second save
            // overwrites the first.
            _services.SaveProfile(new Profile { Id = "first" }, " Office ");
            _services.SaveProfile(new Profile { Id = "second" }, "Office");

            Assert.Equal(new[] { "Office.xml" }, Directory.GetFiles(_services.CustomProfilesLocation).Select(Path.GetFileName));
            Assert.Equal("second", _services.LoadProfile("Office").Id);
            _services.DeleteProfile("Office");
            Assert.Empty(Directory.GetFiles(_services.CustomProfilesLocation));
            Assert.Null(_services.LoadProfile("Office"));
            Assert.Null(_services.LoadProfile(""));

            // A folder that cannot be made is reported to the caller.
            _services.CustomProfilesLocation = Path.Combine(_customFolder, "file");
            // A file now stands where the folder should be, so creating the folder fails with an
            // IOException.
            File.WriteAllText(_services.CustomProfilesLocation, "");
            Assert.ThrowsAny<IOException>(() => _services.SaveProfile(new Profile(), "Office"));
        }

        [Fact]
        public void CustomProfileNamesAreCappedAndLeaveOutDefaultNames()
        {
            // A custom profile under a default name is on disk but is kept out of the custom
            // names.
            _services.SaveProfile(new Profile { Id = "pdf" }, Resource.SCAN_TO_PDF);
            _services.SaveProfile(new Profile { Id = "a" }, "A");
            _services.SaveProfile(new Profile { Id = "b" }, "B");
            _services.SaveProfile(new Profile { Id = "c" }, "C");
            Assert.Equal(new[] { "A", "B", "C" }, _services.GetCustomProfilesName().OrderBy(n => n));

            _services.DeleteProfile(Resource.SCAN_TO_PDF);
            // Three custom profiles remain, so a cap of 2 cuts the list to two.
            _services.MAXPROFILESCOUNT = 2;
            Assert.Equal(2, _services.GetCustomProfilesName().Count);

            _services.CustomProfilesLocation = Path.Combine(_customFolder, "missing");
            // A missing folder yields an empty list rather than an exception.
            Assert.Empty(_services.GetCustomProfilesName());
        }

        [Fact]
        public void NextAvailableNameCountsUpPastNamesTakenInEitherFolder()
        {
            Assert.Equal("Office", _services.GetNextAvailableProfileName("Office"));
            _services.SaveProfile(new Profile(), "Office");
            _services.SaveProfile(new Profile(), "Office (1)");
            // Each taken " (n)" suffix is skipped: Office and Office (1) exist, so Office (2)
            // comes back.
            Assert.Equal("Office (2)", _services.GetNextAvailableProfileName("Office"));

            Assert.True(_services.ProfileExists(Resource.SCAN_TO_FOLDER));
            Assert.Equal(Resource.SCAN_TO_FOLDER + " (1)", _services.GetNextAvailableProfileName(Resource.SCAN_TO_FOLDER));
            // A blank base name falls back to Resource.NEW_PROFILENAME.
            Assert.Equal(Resource.NEW_PROFILENAME, _services.GetNextAvailableProfileName("  "));
        }

        [Fact]
        public void IdAndNameConvertBothWays()
        {
            _services.SaveProfile(new Profile { Id = "id-7" }, "Office");
            // A profile with no Id and a file that does not load are passed over.
            _services.SaveProfile(new Profile(), "No Id");
            File.WriteAllText(Path.Combine(_customFolder, "Broken.xml"), "");

            Assert.Equal("id-7", _services.GetIdFromProfileName("Office"));
            Assert.Null(_services.GetIdFromProfileName("Unknown"));
            Assert.Equal("Office", _services.GetProfileNameFromId("id-7"));
            // An unknown Id throws a plain Exception, while an unknown name gives null.
            Assert.Throws<Exception>(() => _services.GetProfileNameFromId("id-8"));
        }

        [Fact]
        public void LocationOverridesTakeOnlyAnExistingFolder()
        {
            string missing = Path.Combine(_customFolder, "missing");

            // Any existing folder is accepted as the default location, here the custom one.
            _services.SetDefaultProfilesLocation(_customFolder);
            Assert.Equal(_customFolder, _services.DefaultProfilesLocation);
            Assert.Throws<DirectoryNotFoundException>(() => _services.SetCustomProfilesLocation(missing));
            Assert.Throws<DirectoryNotFoundException>(() => _services.SetDefaultProfilesLocation(missing));
            // The failed call leaves the custom location as it was.
            Assert.Equal(_customFolder, _services.CustomProfilesLocation);
        }

        [Fact]
        public void OptionListsGiveTheirChoicesInOrder()
        {
            Assert.Equal(new[] { ScanDestination.AsEMail, ScanDestination.ToFile, ScanDestination.ToFolder }, _services.GetScanDestinations());
            Assert.Equal(new[] { FileFormat.BMP, FileFormat.JPEG, FileFormat.PDF, FileFormat.PNG, FileFormat.Multi_TIFF, FileFormat.XPS }, _services.GetFileFormats());
            Assert.Equal(new[] { PDFA.NonApplicable, PDFA.PDFA1b, PDFA.PDFA2b }, _services.GetPDFAs());
            Assert.Equal(new[] { AfterScanEvent.None, AfterScanEvent.DisplayIndicator, AfterScanEvent.OpenPreview }, _services.GetAfterScanEvents());
            Assert.Equal(new[] { OriginalSize.Letter, OriginalSize.Legal, OriginalSize.Ledger, OriginalSize.A3, OriginalSize.A4, OriginalSize.A5, OriginalSize.B4JIS, OriginalSize.Executive }, _services.GetOriginalSizes());
            // Of FeedMethod's six members, only ADF and FlatBed are offered.
            Assert.Equal(new[] { FeedMethod.ADF, FeedMethod.FlatBed }, _services.GetFeedMethods());
            // Not in numeric order: DPI_100 comes last and MAX is left out.
            Assert.Equal(new[] { Resolution.DPI_150, Resolution.DPI_200, Resolution.DPI_300, Resolution.DPI_400, Resolution.DPI_600, Resolution.DPI_800, Resolution.DPI_1200, Resolution.DPI_100 }, _services.GetResolutions());
        }
    }
}
