/*
 * Declares the profile storage contract. It covers where default and custom profiles live, and
 * listing, loading, saving and deleting profiles by name. It also maps between profile names and
 * ids, and supplies the option lists (feed methods, formats, resolutions and others) a profile
 * editor can choose from.
 */
using log4net;
using QuickScanToolModels;
using QuickScanToolModels.Profile;
using QuickScanToolModels.Twain;
using System.Collections.Generic;
using TWAINCommWrapper;

namespace QuickScanToolServices
{
    public interface IProfilesServices
    {
        string CustomProfilesLocation { get; set; }
        string DefaultProfilesLocation { get; set; }

        /// <summary>
        /// The profile count limit has both a getter and a setter, so callers can change it at run
        /// time.
        /// </summary>
        int MAXPROFILESCOUNT { get; set; }

        void DeleteProfile(string profileName);
        List<AfterScanEvent> GetAfterScanEvents();
        List<string> GetCustomProfilesName();
        List<string> GetDefaultProfilesName();
        List<FeedMethod> GetFeedMethods();
        List<FileFormat> GetFileFormats();
        string GetNextAvailableProfileName(string bareName = "");
        List<OriginalSize> GetOriginalSizes();
        List<PDFA> GetPDFAs();
        List<Resolution> GetResolutions();
        List<ScanDestination> GetScanDestinations();
        bool IsProfileDefault(string profileName);
        Profile LoadProfile(string profileName);
        bool ProfileExists(string profileName);
        void SaveProfile(Profile profile, string profileName);
        string GetIdFromProfileName(string profileName);
        string GetProfileNameFromId(string id);
        /// <summary>
        /// These setter methods exist alongside the settable location properties, giving two ways
        /// to change each location.
        /// </summary>
        void SetCustomProfilesLocation(string location);
        void SetDefaultProfilesLocation(string location);
    }
}
