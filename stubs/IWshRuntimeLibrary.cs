// Stand-in for Windows Script Host's shortcut objects (IWshRuntimeLibrary), which neither run nor
// are served here. Save writes the shortcut as three plain text lines (description, icon, target)
// in place of the .lnk format.
using System.IO;

namespace IWshRuntimeLibrary
{
    public class WshShell
    {
        public object CreateShortcut(string PathLink)
        {
            return new IWshShortcut(PathLink);
        }
    }

    public class IWshShortcut
    {
        readonly string pathLink;

        internal IWshShortcut(string path)
        {
            pathLink = path;
        }

        public string Description { get; set; }
        public string IconLocation { get; set; }
        public string TargetPath { get; set; }

        public void Save()
        {
            File.WriteAllLines(pathLink, new[] { Description, IconLocation, TargetPath });
        }
    }
}
