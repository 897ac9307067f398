/*
 * Drives each service once against the scanner described in TWAINCommFunctions' static
 * dictionaries, printing every result. A custom profile gets a free name, is saved, loaded and
 * looked up by Id and back, then gets a desktop shortcut that is removed before the profile is
 * deleted. After that the default scanner is queried, its offered values are read and five
 * settings are written.
 */
using QuickScanToolModels.Profile;
using QuickScanToolModels.Twain;
using QuickScanToolServices;
using System;
using System.IO;
using TWAINCommWrapper;

// The host's part: describe the stand-in scanner, make sure the desktop exists and keep the
// custom profiles in a folder under the system's temporary folder.
TWAINCommFunctions.DeviceName = "Example scanner";
// Driver size numbers: through TOriginalSize these are A4, Letter and A3.
TWAINCommFunctions.Lists[(short)TCapability.SUPPORTEDSIZES] = new[] { 1, 3, 11 };
// SetCapability refuses a capability found in none of Lists, Flags and Ranges, so only what is
// described here can be written later.
TWAINCommFunctions.Flags[(short)TCapability.PAPERCATHEDPAGE] = true;
TWAINCommFunctions.Flags[(short)TCapability.DUPLEXENABLED] = true;
TWAINCommFunctions.Lists[(short)TCapability.ICXRESOLUTION] = new[] { 200, 300, 600 };
TWAINCommFunctions.Lists[(short)TCapability.ICXRESOLUTION_M] = new[] { 200, 300, 600 };
TWAINCommFunctions.Ranges[(short)TCapability.EXPOSURE] = new TWAINCommWrapper.Range { min = -5, max = 5, step = 1 };
TWAINCommFunctions.Ranges[(short)TCapability.CONTRAST] = new TWAINCommWrapper.Range { min = 0, max = 10, step = 1, value = 5 };
Directory.CreateDirectory(Environment.GetEnvironmentVariable("XDG_DESKTOP_DIR") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Desktop"));
// CreateDirectory also succeeds on an existing folder, so profiles left by an earlier run stay,
// and the free-name lookup below steps around them.
string customFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "QuickScanToolExample")).FullName;

var profiles = new ProfilesServices();
// The folder must already exist; SetCustomProfilesLocation throws DirectoryNotFoundException
// otherwise.
profiles.SetCustomProfilesLocation(customFolder);
Console.WriteLine("Default profiles: " + string.Join(", ", profiles.GetDefaultProfilesName()));

string name = profiles.GetNextAvailableProfileName();
profiles.SaveProfile(new Profile { Id = Guid.NewGuid().ToString(), Exposure = Exposure.Auto }, name);
Profile loaded = profiles.LoadProfile(name);
Console.WriteLine($"Saved and loaded '{name}': Id {loaded.Id}, Exposure {loaded.Exposure}");
string id = profiles.GetIdFromProfileName(name);
Console.WriteLine($"Id of '{name}': {id}; name from that Id: {profiles.GetProfileNameFromId(id)}");
Console.WriteLine("Custom profiles: " + string.Join(", ", profiles.GetCustomProfilesName()));

var shortcuts = new ProfileShortcutService(profiles);
// The first shortcut for a profile is named after it. A file of that name already on the desktop
// would send the new shortcut to a " (1)" name, and this path would not be it.
string shortcutFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), name + ".lnk");
shortcuts.CreateShortcut(name, "scan", "scan.ico");
Console.WriteLine($"Shortcut {shortcutFile} created: {File.Exists(shortcutFile)}");
shortcuts.DeleteShortcut(name);
Console.WriteLine($"Shortcut deleted: {!File.Exists(shortcutFile)}");
profiles.DeleteProfile(name);
Console.WriteLine($"Profile deleted: {!profiles.ProfileExists(name)}");

TwainErrorCode code = new TwainConnectionServices().GetDefaultSourceModel(out string device);
Console.WriteLine($"Default scanner: {device} ({code})");

var settings = new TwainSettingsServices();
PossibleValues values = settings.GetPossibleValues();
Console.WriteLine("Sizes: " + string.Join(", ", values.OriginalSizes));
Console.WriteLine("Feed methods: " + string.Join(", ", values.FeedMethods));
Console.WriteLine("Resolutions: " + string.Join(", ", values.Resolutions));
Console.WriteLine($"Exposure {values.ExposureRange.Min}..{values.ExposureRange.Max}, contrast {values.ContrastRange.Min}..{values.ContrastRange.Max}");
Console.WriteLine($"Set size A4: {settings.SetOriginalSizes(OriginalSize.A4)}");
Console.WriteLine($"Set feed Duplex: {settings.SetFeedMethod(FeedMethod.Duplex)}");
Console.WriteLine($"Set resolution 300 dpi: {settings.SetResolution(Resolution.DPI_300)}");
Console.WriteLine($"Set contrast 7: {settings.SetContrast(7)}");
// No ICXPAGESIZE capability is described, so the wrapper refuses this write and the printed code
// is not TWCC_SUCCESS.
Console.WriteLine($"Set sending size A4: {settings.SetSendingSize(SendingSize.A4)}");
