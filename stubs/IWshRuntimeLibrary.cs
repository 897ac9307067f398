// Stand-in for Windows Script Host's shortcut objects (IWshRuntimeLibrary), which need COM. A
// shortcut is kept as a plain text file of three lines: TargetPath, Arguments, IconLocation. It is
// not the real .lnk format.
using System.IO;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string Arguments { get; set; }
        string IconLocation { get; set; }
        string TargetPath { get; set; }
        void Save();
    }

    public class WshShell
    {
        /// <summary>
        /// Gives the shortcut at path, holding what the file there holds when one exists.
        /// </summary>
        public IWshShortcut CreateShortcut(string path)
        {
            return new WshShortcut(path);
        }

        private class WshShortcut : IWshShortcut
        {
            private readonly string _path;

            public WshShortcut(string path)
            {
                _path = path;
                string[] lines = File.Exists(path) ? File.ReadAllLines(path) : new string[] { "", "", "" };
                TargetPath = lines[0];
                Arguments = lines[1];
                IconLocation = lines[2];
            }

            public string Arguments { get; set; }
            public string IconLocation { get; set; }
            public string TargetPath { get; set; }

            public void Save()
            {
                File.WriteAllLines(_path, new string[] { TargetPath, Arguments, IconLocation });
            }
        }
    }
}
