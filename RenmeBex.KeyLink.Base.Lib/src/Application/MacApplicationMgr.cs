/*
 * Finds macOS application bundles, keeps the saved list of known apps in
 * Global.ApplicationInfoList, and turns foreground-app reports into profile switches.
 * LoadApplication loads the saved list and merges in new bundles from GetInstalledApplications. It
 * then drops entries that no longer pass IsApp, renders each icon to a PNG in the workspace icon
 * directory, and saves the list. CheckAndGetApplication and AddApplication handle one bundle path
 * and reuse a saved entry whose ExePath matches. CheckTopApp reads the foreground app as JSON and
 * sends SwitchProfile only when the app name differs from the last one seen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Claunia.PropertyList;
using RenmeBex.Log.Lib;
using RenmeBex.Com.Lib;
using RenmeBex.KeyLink.Entity.Lib;
using RenmeBex.KeyLink.Entity.Lib.Define;
using RenmeBex.KeyLink.Entity.Lib.System;
using RenmeBex.Mac.Lib;
using EVT_Com = RenmeBex.KeyLink.Entity.Lib.EVT_Def.EVT_Com;

namespace RenmeBex.KeyLink.Base.Lib.Application
{
    public class MacApplicationMgr : ApplicationMgr
    {
        /// <summary>
        /// Name of the last foreground app that CheckTopApp handled; it is cleared on failure so
        /// the next report is processed again.
        /// </summary>
        string lastSoftwareName = string.Empty;
        /// <summary>
        /// Reads each bundle's Contents/Info.plist and skips bundles without one; an exception
        /// while parsing a bundle skips only that bundle. ExePath is the .app directory itself, and
        /// IconPath is the raw .icns path under Resources or empty.
        /// </summary>
        public static List<ApplicationInfo> GetInstalledApplications()
        {
            List<ApplicationInfo> apps = new List<ApplicationInfo>();

            foreach (var baseDir in AppDirectories)
            {
                if (!Directory.Exists(baseDir))
                    continue;

                // Matches only top-level *.app directories in each base directory; nested bundles
                // are not searched.
                foreach (var appDir in Directory.GetDirectories(baseDir, "*.app"))
                {
                    try
                    {
                        string plistPath = Path.Combine(appDir, "Contents", "Info.plist");
                        if (!File.Exists(plistPath))
                            continue;
                        var dict = (NSDictionary)PropertyListParser.Parse(plistPath);
                        // The name falls back from CFBundleDisplayName to CFBundleName to the
                        // folder name, so "/Applications/Foo.app" with neither key gives "Foo".
                        string name = dict.ContainsKey("CFBundleDisplayName") ?
                                     dict.ObjectForKey("CFBundleDisplayName").ToString() :
                                     dict.ObjectForKey("CFBundleName")?.ToString() ?? Path.GetFileNameWithoutExtension(appDir);

                        string executable = dict.ObjectForKey("CFBundleExecutable")?.ToString();
                        string icon = dict.ObjectForKey("CFBundleIconFile")?.ToString();
                        // CFBundleIconFile may omit the extension, so "AppIcon" becomes
                        // "AppIcon.icns".
                        if (!string.IsNullOrEmpty(icon) && !icon.EndsWith(".icns"))
                            icon += ".icns";
                        string iconPath = icon != null ? Path.Combine(appDir, "Contents", "Resources", icon) : "";

                        // File.Exists is false for a directory, so an empty icon name, which
                        // combines to the Resources folder, ends as an empty IconPath.
                        apps.Add(new ApplicationInfo
                        {
                            Name = name,
                            InstallLocation = appDir,
                            ExePath = appDir,
                            IconPath = File.Exists(iconPath) ? iconPath : ""
                        });
                    }
                    catch
                    {
                        // ignore malformed apps
                    }
                }
            }
            return apps;
        }
        /// <summary>
        /// A saved entry is returned when its ExePath matches exactly (ordinal, case-sensitive).
        /// Otherwise a new entry is built but not added to the global list. A missing Info.plist
        /// gives an empty ApplicationInfo rather than null, and parse errors propagate to the
        /// caller.
        /// </summary>
        public override ApplicationInfo CheckAndGetApplication(string appPath)
        {
            var savedInfo = Global.ApplicationInfoList.FirstOrDefault(x => string.Equals(x.ExePath, appPath));
            if (savedInfo.IsNotNull()) return savedInfo;

            var info = new ApplicationInfo();
            string plistPath = Path.Combine(appPath, "Contents", "Info.plist");
            if (!File.Exists(plistPath))
                return info;
            var dict = (NSDictionary)PropertyListParser.Parse(plistPath);
            string name = dict.ContainsKey("CFBundleDisplayName") ?
                         dict.ObjectForKey("CFBundleDisplayName").ToString() :
                         dict.ObjectForKey("CFBundleName")?.ToString() ?? Path.GetFileNameWithoutExtension(appPath);

            string icon = dict.ObjectForKey("CFBundleIconFile")?.ToString();
            if (!string.IsNullOrEmpty(icon) && !icon.EndsWith(".icns"))
                icon += ".icns";
            string iconPath = icon != null ? Path.Combine(appPath, "Contents", "Resources", icon) : "";

            // The PNG is named after the app name, so two apps with the same name write to the
            // same file.
            string outPngPath = Path.Combine(WorkspacePath.ApplicationIconDir, name + ".png");

            // An empty source is passed when the .icns file is absent, and a false result leaves
            // IconPath empty.
            if(ProgramUtil.GenAppIcon(File.Exists(iconPath) ? iconPath : "", outPngPath))
            {
                info.IconPath = outPngPath;
            }
            else
            {
                info.IconPath = string.Empty;
            }
            info.Name = name;
            info.InstallLocation = appPath;
            info.ExePath = appPath;
            return info;
        }


        public override void LoadApplication()
        {
            try
            {
                // The icon directory must exist before GenAppIcon writes PNGs into it further
                // down.
                if (!Directory.Exists(WorkspacePath.ApplicationIconDir))
                {
                    Directory.CreateDirectory(WorkspacePath.ApplicationIconDir);
                }
                // A null result from loading the saved list is replaced by an empty list so the
                // merge below can run.
                Global.ApplicationInfoList = SerializeUtil.LoadTXTConfig<List<ApplicationInfo>>(WorkspacePath.ApplicationFilePath);
                if (Global.ApplicationInfoList.IsNull())
                {
                    Global.ApplicationInfoList = new List<ApplicationInfo>();
                }

                foreach (var info in GetInstalledApplications())
                {
                    // Only bundles whose ExePath is not already saved are added, so saved entries
                    // keep their stored fields.
                    if (!Global.ApplicationInfoList.Any(x => string.Equals(x.ExePath, info.ExePath)))
                    {
                        // Bundles whose name starts with "KeyLink" are left out of the list.
                        if (info.Name.IsNullOrEmpty() || !info.Name.StartsWith("KeyLink"))
                        {
                            Global.ApplicationInfoList.Add(info);
                        }

                    }
                }

                // Removes entries whose path no longer passes IsApp, including entries added
                // earlier through AddApplication.
                Global.ApplicationInfoList.RemoveAll(x => !IsApp(x.ExePath));

                // Icons for every entry are regenerated on each load, and a failed conversion
                // clears IconPath.
                foreach (var app in Global.ApplicationInfoList)
                {
                    string outPngPath = Path.Combine(WorkspacePath.ApplicationIconDir, app.Name + ".png");
                    if(ProgramUtil.GenAppIcon(app.IconPath, outPngPath))
                    {
                        app.IconPath = outPngPath;
                    }
                    else
                    {
                        app.IconPath = string.Empty;
                    }
                }
                // Writes the merged list back so the next load starts from it.
                SerializeUtil.SaveTXTConfig(Global.ApplicationInfoList, WorkspacePath.ApplicationFilePath);
            }
            catch (Exception e)
            {
                // Any failure is logged; the global list may be left partly updated.
                ZLog.Exception(e);
            }
        }
        /// <summary>
        /// Repeated reports of the same name are ignored. "electron" and "KeyLink" count as this
        /// program and send an empty profile id; other apps send their BundleId. For example,
        /// Safari then Safari sends nothing, and Safari then KeyLink sends SwitchProfile with "".
        /// </summary>
        public override void CheckTopApp(string str)
        {
            try
            {
                var item = str.JsonDeserialize<TopAppInfo>();
                if (item.IsNull()) return;
                // 如果等于原来的就不处理了
                if (string.Equals(item.Name, lastSoftwareName)) return;
                // The name is recorded before the event is sent; if sending throws, the catch
                // clears it.
                lastSoftwareName = item.Name;
                List<string>keyLinkList = new List<string>()
                {
                    "electron",
                    "KeyLink",
                };

                if (keyLinkList.Contains(item.Name))
                {
                    EventSystem.SendEvent(EVT_Com.SwitchProfile, string.Empty);
                }
                else
                {
                    EventSystem.SendEvent(EVT_Com.SwitchProfile, item.BundleId);
                }
            }
            catch(Exception e)
            {
                ZLog.Exception(e);
                // Clearing the name lets the same app be handled again on its next report.
                lastSoftwareName = string.Empty;
            }
        }
        /// <summary>
        /// Resolves the path through ApplicationMgr.Instance and saves the list at once, but only
        /// when no entry has the same ExePath.
        /// </summary>
        public override void AddApplication(string exePath)
        {
            var info = ApplicationMgr.Instance.CheckAndGetApplication(exePath);
            if (info.IsNull()) return;

            if (!Global.ApplicationInfoList.Any(x => string.Equals(x.ExePath, info.ExePath)))
            {
                Global.ApplicationInfoList.Add(info);
                SerializeUtil.SaveTXTConfig(Global.ApplicationInfoList, WorkspacePath.ApplicationFilePath);
            }
        }

        /// <summary>
        /// The per-user path assumes the home directory is under /Users and is built once when the
        /// class is initialized.
        /// </summary>
        private static readonly string[] AppDirectories =
        {
            "/Applications",
            "/System/Applications",
            "/Users/" + Environment.UserName + "/Applications"
        };

        /// <summary>
        /// Needs an existing directory ending in ".app" (case-insensitive) with at least one
        /// non-empty file directly in Contents/MacOS; subfolders of MacOS are not checked.
        /// </summary>
        public override bool IsApp(string path)
        {
            if (string.IsNullOrEmpty(path)) return false;

            // 应用必须是目录，且以.app结尾
            if (!Directory.Exists(path) ||
                !path.EndsWith(".app", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            // 检查MacOS目录下是否有可执行文件
            var macosDir = Path.Combine(path, "Contents", "MacOS");
            if (!Directory.Exists(macosDir)) return false;

            foreach (var file in Directory.GetFiles(macosDir))
            {
                var info = new FileInfo(file);
                if (info.Length > 0)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Accepts any existing file, but a directory only if it ends in ".app", and does not look
        /// inside the bundle. An existing "/tmp/a.txt" gives true, and "/tmp" gives false.
        /// </summary>
        public override bool IsFile(string path)
        {
            if (string.IsNullOrEmpty(path)) return false;

            // 应用必须是目录，且以.app结尾
            if (Directory.Exists(path))
            {
                if (!path.EndsWith(".app", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }
            else if(!File.Exists(path))
            {
                return false;
            }

            return true;
        }

    }
}
