using log4net;
using Newtonsoft.Json;
using QuickScanToolModels.Profile;
using QuickScanToolResources.ProfilesDataAccess;
using QuickScanToolResources.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace QuickScanToolServices
{
    /// <summary>
    /// Profiles are stored one XML file each, and the file name without extension is the profile
    /// name. Default profiles are read from the application folder and custom ones from the common
    /// application data folder.
    /// </summary>
    public sealed class ProfilesServices : IProfilesServices
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Upper bound on how many custom profile files GetCustomProfilesName reads.
        /// </summary>
        public int MAXPROFILESCOUNT { get; set; } = 15;

        public string DefaultProfilesLocation { get; set; }
        public string CustomProfilesLocation { get; set; }

        public ProfilesServices()
        {
            log.Debug("Initializing ProfilesServices");
            // Default
            DefaultProfilesLocation = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "Profiles", "Default");

            // Custom
            CustomProfilesLocation = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Jalrovik", "Quick Scan", "Profiles", "Custom");
            log.Debug("ProfilesServices finished initializing");
        }

        /// <summary>
        /// Allow to override the default location of custom profiles
        /// </summary>
        /// <param name="location"></param>
        public void SetCustomProfilesLocation(string location)
        {
            if (!Directory.Exists(location))
            {
                throw new DirectoryNotFoundException();
            }
            this.CustomProfilesLocation = location;
        }

        /// <summary>
        /// Returns all the saved custom profile names
        /// </summary>
        /// <returns></returns>
        public List<string> GetCustomProfilesName()
        {
            log.Debug("Retrieving custom profile names");
            List<string> profilePaths = new List<string>();
            try
            {
                // A file name validation is done to allow the max amount of files to be 15
                profilePaths = Directory.EnumerateFiles(this.CustomProfilesLocation, "*.xml").Take(MAXPROFILESCOUNT).ToList();

                // Remove path and extension to only convert to json the filename without extension, and only return the name of the profile
                profilePaths = profilePaths.Select(profile => Path.GetFileNameWithoutExtension(profile)).ToList();

                // Custom files named like a default profile are not listed as custom, because
                // LoadProfile would resolve those names to the default folder.
                if (profilePaths.Contains(Resource.SCAN_TO_PDF, StringComparer.OrdinalIgnoreCase))
                {
                    profilePaths.RemoveAll(p => p.Equals(Resource.SCAN_TO_PDF, StringComparison.OrdinalIgnoreCase));
                }
                if (profilePaths.Contains(Resource.SCAN_TO_FOLDER, StringComparer.OrdinalIgnoreCase))
                {
                    profilePaths.RemoveAll(p => p.Equals(Resource.SCAN_TO_FOLDER, StringComparison.OrdinalIgnoreCase));
                }
                if (profilePaths.Contains(Resource.SCAN_TO_EMAIL, StringComparer.OrdinalIgnoreCase))
                {
                    profilePaths.RemoveAll(p => p.Equals(Resource.SCAN_TO_EMAIL, StringComparison.OrdinalIgnoreCase));
                }
                log.Debug("Finished retrieving custom profile names");
                return profilePaths;
            }
            catch (DirectoryNotFoundException ex)
            {
                log.Error("Custom Profiles Directory does not exist", ex);
            }
            catch (Exception ex)
            {
                log.Error("Problem retrieving custom profile list", ex);
            }
            // A missing folder or any other error returns an empty list rather than throwing.
            return profilePaths;
        }

        /// <summary>
        /// Allow to overwrite the default location of default profiles
        /// </summary>
        /// <param name="location"></param>
        public void SetDefaultProfilesLocation(string location)
        {
            if (!Directory.Exists(location))
            {
                throw new DirectoryNotFoundException();
            }
            this.DefaultProfilesLocation = location;
        }

        /// <summary>
        /// Returns all the names of the default profiles
        /// </summary>
        /// <returns></returns>
        public List<string> GetDefaultProfilesName()
        {
            List<string> profilePaths = new List<string>();
            try
            {
                profilePaths = Directory.EnumerateFiles(DefaultProfilesLocation, "*.xml").ToList();

                // Remove path and extension to only convert to json the filename without extension, and only return the name of the profile
                List<string> profileNames = profilePaths.Select(profile => Path.GetFileName(profile).Split('.')[0]).ToList();

                // Put Scan to PDF first, then Scan to Folder
                List<string> orderedNames = profileNames.OrderBy(p => !p.Equals(Resource.SCAN_TO_PDF, StringComparison.OrdinalIgnoreCase))
                    .ThenBy(p => !p.Equals(Resource.SCAN_TO_FOLDER, StringComparison.OrdinalIgnoreCase)).ToList();

                // If directory is empty, we add the 3 known default profiles so the software wont crash
                if (orderedNames.Count == 0)
                {
                    return new List<string>() { Resource.SCAN_TO_PDF, Resource.SCAN_TO_FOLDER, Resource.SCAN_TO_EMAIL };
                }
                return orderedNames;
            }
            catch (DirectoryNotFoundException ex)
            {
                log.Error("Default Profiles Directory does not exist", ex);
            }
            catch (Exception ex)
            {
                log.Error("Problem retrieving default profile list", ex);
            }
            return profilePaths;
        }

        /// <summary>
        /// Simple check if the profile name provided is a default profile
        /// </summary>
        /// <param name="profileName"></param>
        /// <returns></returns>
        public bool IsProfileDefault(string profileName)
        {
            try
            {
                // The default folder is re-read on every call and compared case-insensitively.
                return GetDefaultProfilesName().Any(p => p.Equals(profileName, StringComparison.OrdinalIgnoreCase));
            }
            catch (Exception ex)
            {
                log.Error("Problem checking if profile is default", ex);
            }
            return false;
        }

        /// <summary>
        /// Saves a profile to the Custom Profiles Folder
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="profileName"></param>
        public void SaveProfile(Profile profile, string profileName)
        {
            // Only spaces are trimmed, matching ProfileExists, so "Scan " and "Scan" name the same
            // file.
            profileName = profileName.Trim(' ');
            try
            {
                ProfileListEnclosure profileEnclosure = new ProfileListEnclosure { Profiles = new ProfileHolder { Profile = profile } };
                string jsonContent = JsonConvert.SerializeObject(profileEnclosure);
                // The profile goes through JSON to XML so the file gets the ProfileListEnclosure
                // layout that LoadProfile maps back.
                XmlDocument resultedXML = JsonConvert.DeserializeXmlNode(jsonContent);
                XmlDeclaration declaration = resultedXML.CreateXmlDeclaration("1.0", "utf-16", null);
                // LoadProfile removes the first node, so the declaration has to stay first in the
                // file.
                resultedXML.PrependChild(declaration);

                if (!Directory.Exists(this.CustomProfilesLocation))
                {
                    Directory.CreateDirectory(this.CustomProfilesLocation);
                }

                // Saving under an existing name overwrites that file.
                string profileLocationAndName = Path.Combine(this.CustomProfilesLocation, profileName + ".xml");
                resultedXML.Save(profileLocationAndName);
            }
            catch (Exception ex)
            {
                // Failures are logged and passed on, so the caller knows that nothing was written.
                log.Error("Problem saving the profile", ex);
                throw;
            }
        }

        /// <summary>
        /// Loads a profile from the Default or Custom profile folders
        /// </summary>
        /// <param name="profileName"></param>
        /// <returns></returns>
        public Profile LoadProfile(string profileName)
        {

            if (string.IsNullOrEmpty(profileName))
            {
                return null;
            }
            try
            {
                string profileLocationAndName = Path.Combine(CustomProfilesLocation, profileName + ".xml");

                // A default profile name takes precedence over a custom file with the same name.
                bool profileIsDefault = IsProfileDefault(profileName);
                if (profileIsDefault)
                {
                    profileLocationAndName = Path.Combine(DefaultProfilesLocation, profileName + ".xml");
                }
                XmlDocument doc = new XmlDocument();
                doc.Load(profileLocationAndName);
                // Assumes the first node is the declaration; in a file without one, the root
                // element would be removed instead.
                doc.RemoveChild(doc.FirstChild);  // Czech Mate! to prevent Newtonsoft Error 'There was an error deserializing the object of type System.String. '?' is an unexpected token. Path '', line 2, position 9.'.    https://stackoverflow.com/questions/2766555/json-net-jsonconvert-deserializexmlnode-how-to-set-xml-version-to-1-0
                var jsonContent = JsonConvert.SerializeXmlNode(doc, Newtonsoft.Json.Formatting.None, false);
                // With Ignore, null values in the file leave the model's default values in place.
                var profileEnclosure = JsonConvert.DeserializeObject<ProfileListEnclosure>(jsonContent, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                if (profileIsDefault)
                {
                    // Default profiles always load with normal exposure, whatever their file says.
                    profileEnclosure.Profiles.Profile.Exposure = Exposure.Normal;
                }

                return profileEnclosure.Profiles.Profile;
            }
            catch (Exception ex)
            {
                log.Error("Problem loading the profile", ex);
            }
            // Any load or mapping failure returns null, the same result as an empty name.
            return null;
        }

        /// <summary>
        /// Deletes a profile given name
        /// </summary>
        /// <param name="profileName"></param>
        public void DeleteProfile(string profileName)
        {
            try
            {
                // Deletes from the custom folder only; File.Delete does not throw when the file is
                // absent.
                string profileLocationAndName = Path.Combine(this.CustomProfilesLocation, profileName + ".xml");
                File.Delete(profileLocationAndName);
            }
            catch (Exception ex)
            {
                log.Error("Problem deleting the profile", ex);
            }
        }

        /// <summary>
        /// Checks if profile name already exists as a file
        /// </summary>
        /// <param name="profileName"></param>
        /// <returns></returns>
        public bool ProfileExists(string profileName)
        {
            // The custom folder is checked before the default folder, and either one counts as a
            // clash.
            profileName = profileName.Trim(' ');
            try
            {
                string profileLocationAndName = Path.Combine(this.CustomProfilesLocation, profileName + ".xml");
                if (File.Exists(profileLocationAndName))
                {
                    return true;
                }

                profileLocationAndName = Path.Combine(this.DefaultProfilesLocation, profileName + ".xml");
                return File.Exists(profileLocationAndName);
            }
            catch (Exception ex)
            {
                log.Error("Problem verifying if the profile exists", ex);
            }
            return false;
        }

        /// <summary>
        /// Retrieves the next available profile that doesn't conflict with existing profiles
        /// If "ScanToFile", it returns "ScanToFile", if exists, it returns "ScanToFile (1)" if that also exists returns "ScanToFile (2)" etc.
        /// </summary>
        /// <param name="bareName"></param>
        /// <returns></returns>
        public string GetNextAvailableProfileName(string bareName = "")
        {
            try
            {
                // Checks if the profile name isn't empty, if it is, use the new profile name as default name
                if (bareName == null || bareName.Trim().Length == 0)
                {
                    bareName = Resource.NEW_PROFILENAME;
                }

                int c = 1;
                string currentProfileNameAttempt = bareName;
                // Example: if "New" and "New (1)" exist in either folder, the result is "New (2)".
                // An empty or whitespace-only name starts from the resource default name.
                while (ProfileExists(currentProfileNameAttempt))
                {
                    currentProfileNameAttempt = string.Format("{0} ({1})", bareName, c);
                    c++;
                }
                return currentProfileNameAttempt;
            }
            catch (Exception ex)
            {
                log.Error("Problem retrieving next profile name", ex);
            }
            // An empty string here means the lookup failed, not that a name was found.
            return "";
        }

        /// <summary>
        /// This method loads the profile given, and retrieves its id as an attribute to the profile for preservation
        /// </summary>
        /// <param name="profileName"></param>
        /// <returns></returns>
        public string GetIdFromProfileName(string profileName)
        {
            try
            {
                // If loading fails, LoadProfile returns null, the Id access throws, and the catch
                // returns null.
                Profile profile = LoadProfile(profileName);
                return profile.Id;
            }
            catch (Exception ex)
            {
                log.Error("Problem retrieving Id of the profile", ex);
            }
            return null;
        }

        /// <summary>
        /// This method gets the profile id as string and retrieves the profile name
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetProfileNameFromId(string id)
        {
            string result = null;
            // Only custom profiles are searched, and only within the MAXPROFILESCOUNT cap. The ID
            // comparison is ordinal and case-sensitive.
            List<string> profileNames = GetCustomProfilesName();

            foreach (string name in profileNames)
            {
                Profile profile = LoadProfile(name);
                if (profile != null && profile.Id != null && profile.Id.Equals(id))
                {
                    result = name;
                    return result;
                }
            }

            if (string.IsNullOrEmpty(result))
            {
                Exception ex = new Exception("Profile not found");
                log.Error(ex);
                // A missing ID is logged and then thrown, unlike the other lookups, which return
                // null.
                throw ex;
            }

            return result;
        }

        /// <summary>
        /// Returns list of know scan destinations
        /// </summary>
        /// <returns></returns>
        public List<ScanDestination> GetScanDestinations()
        {
            // These lists give the choices offered for a profile, in the order shown.
            return new List<ScanDestination>() { ScanDestination.AsEMail, ScanDestination.ToFile, ScanDestination.ToFolder };
        }

        /// <summary>
        /// Returns list of know file formats
        /// </summary>
        /// <returns></returns>
        public List<FileFormat> GetFileFormats()
        {
            return new List<FileFormat>() { FileFormat.BMP, FileFormat.JPEG, FileFormat.PDF, FileFormat.PNG, FileFormat.Multi_TIFF, FileFormat.XPS };
        }

        /// <summary>
        /// Returns the list of know PDFAs
        /// </summary>
        /// <returns></returns>
        public List<PDFA> GetPDFAs()
        {
            return new List<PDFA>() { PDFA.NonApplicable, PDFA.PDFA1b, PDFA.PDFA2b };
        }

        /// <summary>
        /// Returns the list of know after scan events
        /// </summary>
        /// <returns></returns>
        public List<AfterScanEvent> GetAfterScanEvents()
        {
            return new List<AfterScanEvent>() { AfterScanEvent.None, AfterScanEvent.DisplayIndicator, AfterScanEvent.OpenPreview };
        }

        /// <summary>
        /// Returns the list of known original sizes
        /// </summary>
        /// <returns></returns>
        public List<OriginalSize> GetOriginalSizes()
        {
            return new List<OriginalSize>() { OriginalSize.Letter, OriginalSize.Legal, OriginalSize.Ledger, OriginalSize.A3, OriginalSize.A4, OriginalSize.A5, OriginalSize.B4JIS, OriginalSize.Executive };
        }

        /// <summary>
        /// Returns the list of known feed methods
        /// </summary>
        /// <returns></returns>
        public List<FeedMethod> GetFeedMethods()
        {
            return new List<FeedMethod>() { FeedMethod.ADF, FeedMethod.FlatBed };
        }

        /// <summary>
        /// Returns the list of known resolutions
        /// </summary>
        /// <returns></returns>
        public List<Resolution> GetResolutions()
        {
            return new List<Resolution>() { Resolution.DPI_150, Resolution.DPI_200, Resolution.DPI_300, Resolution.DPI_400, Resolution.DPI_600, Resolution.DPI_800, Resolution.DPI_1200, Resolution.DPI_100 };
        }
    }
}
