/*
 * Checks the shortcuts ProfileShortcutService writes to a desktop folder made for each test,
 * reading them back through WshShell, which loads the three lines of an existing file. The
 * constructor saves two profiles with known Ids for the arguments to be checked against, and
 * Dispose removes the whole temporary tree.
 */
using IWshRuntimeLibrary;
using QuickScanToolModels.Profile;
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace QuickScanToolServices.Tests
{
    /// <summary>
    /// The desktop is $XDG_DESKTOP_DIR, pointed at a temporary folder; these tests stay in one class
    /// so that none runs beside another.
    /// </summary>
    public class ProfileShortcutServiceTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "shortcuts-" + Guid.NewGuid());
        private readonly string _desktop;
        private readonly ProfileShortcutService _service;

        public ProfileShortcutServiceTests()
        {
            _desktop = Directory.CreateDirectory(Path.Combine(_folder, "Desktop")).FullName;
            // A process-wide setting that points the desktop at this test's folder.
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", _desktop);
            var profiles = new ProfilesServices();
            profiles.SetCustomProfilesLocation(_folder);
            profiles.SaveProfile(new Profile { Id = "id-office" }, "Office");
            profiles.SaveProfile(new Profile { Id = "id-home" }, "Home");
            _service = new ProfileShortcutService(profiles);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private IWshShortcut Shortcut(string fileName)
        {
            // For a missing file the shortcut has three empty fields, so a wrong file name shows
            // up as an empty-string mismatch.
            return new WshShell().CreateShortcut(Path.Combine(_desktop, fileName));
        }

        [Fact]
        public void CreateShortcutStartsTheProgramWithTheProfileIdAndNeverOverwrites()
        {
            _service.CreateShortcut("Office", "scan", "scan.ico");
            // A second shortcut for the same profile goes to "Office (1).lnk", leaving the first
            // one's scan arguments and icon as they were.
            _service.CreateShortcut("Office", "open", "open.ico");

            IWshShortcut first = Shortcut("Office.lnk");
            Assert.Equal(Assembly.GetEntryAssembly().Location, first.TargetPath);
            Assert.Equal("-profile \"id-office\" -action scan", first.Arguments);
            Assert.Equal("scan.ico", first.IconLocation);
            Assert.Equal("-profile \"id-office\" -action open", Shortcut("Office (1).lnk").Arguments);
        }

        [Fact]
        public void DeleteShortcutRemovesOneShortcutOfThatProfileOnly()
        {
            _service.CreateShortcut("Home", "scan", "scan.ico");
            _service.CreateShortcut("Office", "scan", "scan.ico");
            _service.CreateShortcut("Office", "open", "open.ico");

            _service.DeleteShortcut("Office");

            // Three files were made and one removed: Home.lnk stays, so only one of the two Office
            // shortcuts was deleted.
            Assert.Equal(2, Directory.GetFiles(_desktop).Length);
            Assert.True(File.Exists(Path.Combine(_desktop, "Home.lnk")));
        }
    }
}
