/*
 * Holds the reading-mode settings: an on/off flag, a mode number and lists of apps, each entry a
 * display name plus a package name or path. All of it is kept in memory and persisted as one XML
 * file under the user's roaming application-data folder. The constructor fixes the file path,
 * applies defaults, then tries to load the file. If loading fails, it writes the current state
 * back so a file exists afterwards. Callers change the lists through the Add/Remove/Clear methods,
 * and changes reach disk only when they call Save, which rewrites the whole file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace ReadingMode
{
    public class ReadingModeUISettings
    {
        /// <summary>
        /// One list entry. Name is only stored and written back. Path is the identity used for
        /// duplicate checks and removal.
        /// </summary>
        private class AppInfo
        {
            public string Name;
            public string Path;
        }

        /// <summary>
        /// Full path of setting.xml. It is set once in the constructor before any load or save.
        /// </summary>
        private string _settingPath;

        private bool _readingModeEnable;
        public bool ReadingModeEnable
        {
            get
            {
                return this._readingModeEnable;
            }
            set
            {
                this._readingModeEnable = value;
            }
        }
        private int _mode;
        public int Mode
        {
            get
            {
                return this._mode;
            }
            set
            {
                this._mode = value;
            }
        }

        /// <summary>
        /// Package-name and path lists edited by callers. The two recommand lists below are only
        /// written out by Save. LoadSettings never fills them.
        /// </summary>
        private List<AppInfo> _metroAppInfo = new List<AppInfo>();
        private List<AppInfo> _desktopAppInfo = new List<AppInfo>();
        private List<AppInfo> _recommandMetroAppInfo = new List<AppInfo>();
        private List<AppInfo> _recommandDesktopAppInfo = new List<AppInfo>();

        /// <summary>
        /// Order matters: the folder must exist before Save can write into it, and SetInitial runs
        /// before LoadSettings so that attributes absent from the file keep their defaults.
        /// </summary>
        public ReadingModeUISettings()
        {
            string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            path = path + "\\ReadingModeUISetting\\";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            this._settingPath = path + "setting.xml";

            this.SetInitial();
            // A false result covers both a missing file and any parse error. In the error case,
            // entries already added before the failure stay in the lists and are written out by
            // this Save.
            if (!this.LoadSettings())
            {
                this.Save();
            }
        }

        private void SetInitial()
        {
            this._readingModeEnable = true;
            this._mode = 0;
        }

        /// <summary>
        /// Both the stored path and the argument are lower-cased before the compare, so the
        /// duplicate check ignores case.
        /// </summary>
        public void AddMetroApp(string name, string packageName)
        {
            bool exist = false;
            foreach (AppInfo info in this._metroAppInfo)
            {
                if (info.Path.ToLowerInvariant() == packageName.ToLowerInvariant())
                {
                    exist = true;
                    break;
                }
            }
            if (!exist)
            {
                AppInfo info = new AppInfo();
                info.Name = name;
                info.Path = packageName;
                this._metroAppInfo.Add(info);
            }
        }

        /// <summary>
        /// Only packageName is compared, case-insensitively, and name is not consulted. Just the
        /// first match is removed.
        /// </summary>
        public void RemoveMetroApp(string name, string packageName)
        {
            foreach (AppInfo info in this._metroAppInfo)
            {
                if (info.Path.ToLowerInvariant() == packageName.ToLowerInvariant())
                {
                    // The break right after Remove stops the foreach before it advances over the
                    // list it has just changed.
                    this._metroAppInfo.Remove(info);
                    break;
                }
            }
        }

        public void ClearMetroAppList()
        {
            this._metroAppInfo.Clear();
        }

        /// <summary>
        /// Returns lower-cased copies, so callers can compare them against lower-cased package
        /// names. The desktop list below returns paths as stored.
        /// </summary>
        public List<string> GetMetroAppPackageList()
        {
            List<string> stringList = new List<string>();
            foreach (AppInfo info in this._metroAppInfo)
            {
                stringList.Add(info.Path.ToLowerInvariant());
            }
            return stringList;
        }

        /// <summary>
        /// Same case-insensitive duplicate rule as AddMetroApp, applied to desktop paths. Adding
        /// "C:\A.exe" when "c:\a.exe" is stored does nothing.
        /// </summary>
        public void AddDesktopApp(string name, string path)
        {
            bool exist = false;
            foreach (AppInfo info in this._desktopAppInfo)
            {
                if (info.Path.ToLowerInvariant() == path.ToLowerInvariant())
                {
                    exist = true;
                    break;
                }
            }
            if (!exist)
            {
                AppInfo info = new AppInfo();
                info.Name = name;
                info.Path = path;
                this._desktopAppInfo.Add(info);
            }
        }

        /// <summary>
        /// Matches on path alone, ignoring case, and removes at most one entry before leaving the
        /// loop.
        /// </summary>
        public void RemoveDesktopApp(string name, string path)
        {
            foreach (AppInfo info in this._desktopAppInfo)
            {
                if (info.Path.ToLowerInvariant() == path.ToLowerInvariant())
                {
                    this._desktopAppInfo.Remove(info);
                    break;
                }
            }
        }

        public List<string> GetDesktopAppPackageList()
        {
            List<string> stringList = new List<string>();
            foreach (AppInfo info in this._desktopAppInfo)
            {
                stringList.Add(info.Path);
            }
            return stringList;
        }

        public void ClearDesktopAppList()
        {
            this._desktopAppInfo.Clear();
        }

        /// <summary>
        /// Rebuilds the whole document from memory each time, so the file always mirrors the
        /// current fields and lists. Its layout is a setting root with enable and mode attributes,
        /// then metro, desktop and a recommand section holding its own metro and desktop lists.
        /// Each app is stored with the name attribute and the path as text.
        /// </summary>
        public void Save()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement setting = doc.CreateElement("setting");
            setting.SetAttribute("version", "1.0.0");
            // bool.ToString writes "True" or "False". LoadSettings reads this back with
            // bool.Parse, which accepts either case.
            setting.SetAttribute("enable", this._readingModeEnable.ToString());
            setting.SetAttribute("mode", this._mode.ToString());
            XmlElement metroElement = doc.CreateElement("metro");
            foreach (AppInfo info in this._metroAppInfo)
            {
                XmlElement appElement = doc.CreateElement("app");
                appElement.SetAttribute("name", info.Name);
                appElement.InnerText = info.Path;
                metroElement.AppendChild(appElement);
            }
            setting.AppendChild(metroElement);

            XmlElement desktopElement = doc.CreateElement("desktop");
            foreach (AppInfo info in this._desktopAppInfo)
            {
                XmlElement appElement = doc.CreateElement("app");
                appElement.SetAttribute("name", info.Name);
                appElement.InnerText = info.Path;
                desktopElement.AppendChild(appElement);
            }
            setting.AppendChild(desktopElement);

            XmlElement recommandElement = doc.CreateElement("recommand");
            XmlElement recommandMetroElement = doc.CreateElement("metro");
            foreach (AppInfo info in this._recommandMetroAppInfo)
            {
                XmlElement appElement = doc.CreateElement("app");
                appElement.SetAttribute("name", info.Name);
                appElement.InnerText = info.Path;
                recommandMetroElement.AppendChild(appElement);
            }
            recommandElement.AppendChild(recommandMetroElement);
            XmlElement recommandDesktopElement = doc.CreateElement("desktop");
            foreach (AppInfo info in this._recommandDesktopAppInfo)
            {
                XmlElement appElement = doc.CreateElement("app");
                appElement.SetAttribute("name", info.Name);
                appElement.InnerText = info.Path;
                recommandDesktopElement.AppendChild(appElement);
            }
            recommandElement.AppendChild(recommandDesktopElement);
            setting.AppendChild(recommandElement);

            doc.AppendChild(setting);
            // Overwrites any existing file at _settingPath.
            doc.Save(this._settingPath);
        }

        /// <summary>
        /// Fills the fields and the metro and desktop lists from the file and returns true only
        /// when every step succeeded. Any exception, such as malformed XML, a missing setting,
        /// metro or desktop element, or an unparsable enable or mode value, is swallowed and gives
        /// false. The lists are appended to, not cleared, so this relies on being called once on
        /// empty lists.
        /// </summary>
        private bool LoadSettings()
        {
            bool loaded = false;
            try
            {
                if (File.Exists(_settingPath))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(this._settingPath);
                    XmlNode setting = doc.SelectSingleNode("/setting");
                    // Unknown attributes such as version are ignored, and an absent enable or mode
                    // leaves the value set by SetInitial.
                    foreach (System.Xml.XmlAttribute att in setting.Attributes)
                    {
                        string value = att.InnerText;
                        switch (att.Name)
                        {
                            case "enable":
                                this._readingModeEnable = bool.Parse(value);
                                break;
                            case "mode":
                                this._mode = int.Parse(value);
                                break;
                            default:
                                break;
                        }
                    }

                    XmlNode metro = doc.SelectSingleNode("/setting/metro");
                    foreach (XmlNode node in metro.ChildNodes)
                    {
                        string value = node.InnerText;
                        AppInfo info = new AppInfo();
                        // An app element without a name attribute still loads, with Name left
                        // null.
                        if (node.Attributes["name"] != null)
                        {
                            info.Name = node.Attributes["name"].InnerText;
                        }
                        info.Path = value;
                        this._metroAppInfo.Add(info);
                    }

                    XmlNode desktop = doc.SelectSingleNode("/setting/desktop");
                    foreach (XmlNode node in desktop.ChildNodes)
                    {
                        string value = node.InnerText;
                        AppInfo info = new AppInfo();
                        if (node.Attributes["name"] != null)
                        {
                            info.Name = node.Attributes["name"].InnerText;
                        }
                        info.Path = value;
                        this._desktopAppInfo.Add(info);
                    }

                    loaded = true;
                }
            }
            catch
            { }
            return loaded;
        }
    }
}
