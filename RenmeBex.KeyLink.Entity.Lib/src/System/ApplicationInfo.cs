/*
 * A list of applications, each with its name, install location, icon path and executable path; the
 * list starts empty rather than null.
 */
using System.Collections.Generic;

namespace RenmeBex.KeyLink.Entity.Lib.System
{
    public class ApplicationData
    {
        public List<ApplicationInfo> List { get; set; } = new List<ApplicationInfo>();
    }

    public class ApplicationInfo
    {
        public string Name { get; set; }
        public string InstallLocation { get; set; }
        public string IconPath { get; set; }
        public string ExePath { get; set; }
    }
}
