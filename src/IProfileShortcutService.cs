/*
 * Declares creating a shortcut for a named profile with an action and icon location, and deleting
 * that profile's shortcut.
 */
using IWshRuntimeLibrary;
using log4net;
using System.IO;
using System.IO.Compression;
using File = System.IO.File;

namespace QuickScanToolServices
{
    public interface IProfileShortcutService
    {
        void CreateShortcut(string profileName, string action, string iconLocation);
        void DeleteShortcut(string profileName);
    }
}
