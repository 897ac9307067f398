using QuickScanToolModels.Profile;
using QuickScanToolServices;
using System;
using System.IO;
using Xunit;

namespace QuickScanToolServices.Tests
{
    public class ProfilesServicesTests : IDisposable
    {
        private readonly string _customFolder = Path.Combine(Path.GetTempPath(), "profiles-" + Guid.NewGuid());
        private readonly ProfilesServices _services = new ProfilesServices();

        public ProfilesServicesTests()
        {
            Directory.CreateDirectory(_customFolder);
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
    }
}
