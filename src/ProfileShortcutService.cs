using IWshRuntimeLibrary;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using File = System.IO.File;

namespace QuickScanToolServices
{
    /// <summary>
    /// Creates and removes desktop shortcuts that start this executable with a profile's ID and an
    /// action as arguments.
    /// </summary>
    public class ProfileShortcutService : IProfileShortcutService
    {
        private IProfilesServices _profilesServices;

        public ProfileShortcutService(IProfilesServices profilesServices)
        {
            _profilesServices = profilesServices;
        }

        public void CreateShortcut(string profileName, string action, string iconLocation)
        {
            string profileID = _profilesServices.GetIdFromProfileName(profileName);
            // The ID is passed through the JSON serializer, so it lands in the arguments wrapped
            // in double quotes; a null ID is written as the word null.
            string[] arguments = new string[] { "-profile", JsonConvert.SerializeObject(profileID), "-action", action };

            // Never overwrites an existing shortcut: a taken name gets a numbered suffix instead.
            string shortcutDesktopLocation = GetNextAvailableDesktopName(profileName);
            WshShell shell = new WshShell();
            IWshShortcut shortcut = (IWshShortcut)shell.CreateShortcut(shortcutDesktopLocation);
            shortcut.Arguments = string.Join(" ", arguments);
            shortcut.IconLocation = iconLocation;
            shortcut.TargetPath = Assembly.GetEntryAssembly().Location;
            shortcut.Save();
        }

        private string GetNextAvailableDesktopName(string profileName)
        {
            string desktopLocation = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            string lnkBaseHolder = Path.Combine(desktopLocation, "{0}.lnk");
            string lnkLocation = string.Format(lnkBaseHolder, profileName);
            int c = 1;
            // Example: with "Scan.lnk" and "Scan (1).lnk" on the desktop, the result is "Scan
            // (2).lnk".
            while (File.Exists(lnkLocation))
            {
                lnkLocation = string.Format(lnkBaseHolder, $"{profileName} ({c})");
                c++;
            }
            return lnkLocation;
        }

        public void DeleteShortcut(string profileName)
        {
            string desktopLocation = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

            // Get the existing files in specified directory
            string[] existingShortcutFiles = Directory.GetFiles(desktopLocation, "*.lnk", SearchOption.AllDirectories);
            WshShell shell = new WshShell();
            string profileID = JsonConvert.SerializeObject(_profilesServices.GetIdFromProfileName(profileName));
            // Subfolders of the desktop are searched as well. The match is a plain substring test
            // on the arguments for the profile's ID as CreateShortcut writes it, and only the first
            // matching shortcut is deleted.
            foreach (string existingShortcut in existingShortcutFiles)
            {
                // For each shortcut we get the properties
                IWshShortcut shortcut = (IWshShortcut)shell.CreateShortcut(existingShortcut);

                // Now based on the shortcut arguments we locate and delete the shortcut
                if (shortcut.Arguments.Contains(profileID))
                {
                    File.Delete(existingShortcut);
                    break;
                }
            }
        }
    }
}
