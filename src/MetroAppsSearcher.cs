/*
 * Collects the apps the program lists: packages installed for the current user, found through
 * PackageManager, followed by desktop executables registered under the App Paths registry key. For
 * each package, the AppxManifest.xml in its install folder supplies the display name, application
 * Id, logo file and background color. A display name that is an ms-resource reference is resolved
 * through SHLoadIndirectString against the package's resources.pri. Each app becomes a
 * MetroAppsElement, with duplicates and a few fixed ids dropped. The static SortMode picks date or
 * name order, applied to the packaged list and then separately to the desktop list, which is
 * appended after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Xml;
using System.IO;
using System.Security.Principal;

using Windows.Management.Deployment;
using Windows.ApplicationModel;

using System.Runtime.InteropServices;

namespace ReadingMode
{
    class MetroAppsSearcher
    {
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode, EntryPoint = "SHLoadIndirectString", ExactSpelling = true, BestFitMapping = false, ThrowOnUnmappableChar = true)]
        public static extern int SHLoadIndirectString(string pszSource, StringBuilder pszOutBuf, int cchOutBuf, IntPtr ppvReserved);

        /// <summary>
        /// Shared by every instance and read by both GetMetroAppList and GetDesktopAppList: 0 sorts
        /// each list newest first by creation date, and any other value sorts by name.
        /// </summary>
        public static int SortMode = 1;

        public MetroAppsSearcher()
        { }



        /// <summary>
        /// Returns the DisplayName of the first VisualElements found along
        /// Package/Applications/Application, matching element names exactly, or null when the path
        /// is absent. A VisualElements without a DisplayName attribute makes the lookup throw,
        /// which drops the package in the caller's catch.
        /// </summary>
        private String GetDisplayName(String dirPath, String name)
        {


            string xmlPath = dirPath + "\\AppxManifest.xml";

            XmlDocument xd = new XmlDocument();
            // Load throws if the manifest is missing or malformed; the caller's per-package catch
            // then skips that package.
            xd.Load(xmlPath);
            String displayName = null;
            // Only the document's top-level nodes are checked for Package, and each level looks at
            // direct children only, so the walk follows one fixed path instead of searching the
            // whole tree.
            foreach (XmlNode node in xd.ChildNodes)
            {
                if (node.Name == "Package")
                {
                    foreach (XmlNode node2 in node.ChildNodes)
                    {
                        if (node2.Name == "Applications")
                        {
                            foreach (XmlNode node3 in node2.ChildNodes)
                            {
                                if (node3.Name == "Application")
                                {
                                    foreach (XmlNode node4 in node3.ChildNodes)
                                    {
                                        if (node4.Name == "VisualElements")
                                        {
                                            displayName = node4.Attributes["DisplayName"].Value;
                                        }
                                        
                                        if (!string.IsNullOrEmpty(displayName))
                                        {
                                            break;
                                        }
                                    }
                                }
                                if (!string.IsNullOrEmpty(displayName))
                                {
                                    break;
                                }

                
                            }
                        }
                        if (!string.IsNullOrEmpty(displayName))
                        {
                            break;
                        }
                    }
                }
                if (!string.IsNullOrEmpty (displayName))
                {
                    break;
                }
            }
            return displayName;
        }


        /// <summary>
        /// Returns the Id attribute of the first Application under Package/Applications that has
        /// one, or null; GetMetroAppList adds a package only when this is non-empty.
        /// </summary>
        private String GetIdName(String dirPath)
        {
            string xmlPath = dirPath + "\\AppxManifest.xml";

            XmlDocument xd = new XmlDocument();
            xd.Load(xmlPath);
            String idName = null;

            foreach (XmlNode node in xd.ChildNodes)
            {
                if (node.Name == "Package")
                {
                    foreach (XmlNode node2 in node.ChildNodes)
                    {
                        if (node2.Name == "Applications")
                        {
                            foreach (XmlNode node3 in node2.ChildNodes)
                            {
                                if (node3.Name == "Application" && node3.Attributes["Id"] != null)
                                {

                                    idName = node3.Attributes["Id"].Value;

                                    if (!string.IsNullOrEmpty (idName))
                                    {
                                        break;
                                    }
                                }
                                if (!string.IsNullOrEmpty(idName))
                                {
                                    break;
                                }
                            }
                        }
                        if (!string.IsNullOrEmpty(idName))
                        {
                            break;
                        }
                    }
                }
                if (!string.IsNullOrEmpty(idName))
                {
                    break;
                }
            }
            return idName;
        }

        /// <summary>
        /// Returns the BackgroundColor of the first VisualElements carrying that attribute, looking
        /// only inside Application elements that have an Id, or null when none is found.
        /// </summary>
        private String GetBackground(String dirPath)
        {
            string xmlPath = dirPath + "\\AppxManifest.xml";

            XmlDocument xd = new XmlDocument();
            xd.Load(xmlPath);
            String bgName = null;

            foreach (XmlNode node in xd.ChildNodes)
            {
                if (node.Name == "Package")
                {
                    foreach (XmlNode node2 in node.ChildNodes)
                    {
                        if (node2.Name == "Applications")
                        {
                            foreach (XmlNode node3 in node2.ChildNodes)
                            {
                                if (node3.Name == "Application" && node3.Attributes["Id"] != null)
                                {
                                    foreach (XmlNode node4 in node3.ChildNodes)
                                    {
                                        if (node4.Name == "VisualElements" && node4.Attributes["BackgroundColor"] != null)
                                        {
                                            bgName = node4.Attributes["BackgroundColor"].Value;
                                        }
                                        if (!string.IsNullOrEmpty(bgName))
                                        {
                                            break;
                                        }
                                    }
                                }
                                if (!string.IsNullOrEmpty(bgName))
                                {
                                    break;
                                }
                            }
                        }
                        if (!string.IsNullOrEmpty(bgName))
                        {
                            break;
                        }
                    }
                }
                if (!string.IsNullOrEmpty(bgName))
                {
                    break;
                }
            }
            return bgName;
        }

        /// <summary>
        /// Fallback for a resolved logo path that does not exist: returns the full path of the
        /// first file in the same folder whose name contains "png", or null when none does. The
        /// match is case-sensitive and may fall anywhere in the name. The file picked is whichever
        /// the directory listing returns first. A missing folder makes GetFiles throw.
        /// </summary>
        private string GetCurrentImagePath(string imagePath)
        {
            string output = null;
            string dirpath = System.IO.Path.GetDirectoryName(imagePath);

            DirectoryInfo targetDir = new DirectoryInfo(dirpath);

            foreach (FileInfo fi in targetDir.GetFiles())
            {
                if (fi.Name.Contains("png"))
                {
                    output = dirpath + "\\" + fi.Name;
                    break;
                }
            }
            return output;
        }

        //metroAppsICOの取得
        private KeyValuePair<string,string> GetImage(String dirPath, String name)
        {

            // Returns the pair (absolute logo path, background color) taken from the first
            // matching element whose logo can be resolved; either part may be null.
            string xmlPath = dirPath + "\\AppxManifest.xml";

            XmlDocument xd = new XmlDocument();
            xd.Load(xmlPath);
            String logoName = null;
            String bgName = null;
            foreach (XmlNode node in xd.ChildNodes)
            {
                if (node.Name == "Package")
                {                                           
                    foreach (XmlNode node2 in node.ChildNodes)
                    {                                                        
                        if (node2.Name == "Applications")
                        {                                   
                            foreach (XmlNode node3 in node2.ChildNodes)
                            {                  
                                if (node3.Name == "Application")
                                {

                                    foreach (XmlNode node4 in node3.ChildNodes)
                                    {                                             
                                        // Element and attribute names are matched
                                        // case-insensitively by substring. A namespaced
                                        // VisualElements qualifies, and so does any attribute
                                        // whose name contains "logo", such as SmallLogo or
                                        // Square150x150Logo.
                                        if (node4.Name.ToLowerInvariant().Contains("visualelements"))
                                        {                                                 
                                            foreach (XmlAttribute att in node4.Attributes)
                                            {
                                                if (att.Name.ToLowerInvariant().Contains("logo"))
                                                {
                                                    // Only the first logo attribute that resolves is
                                                    // kept; once logoName is set, later logo attributes
                                                    // are ignored.
                                                    if (string.IsNullOrEmpty(logoName))
                                                    {

                                                        string icopath = dirPath + "\\" + att.Value;
                                                        // Manifest paths are relative to the package folder,
                                                        // so "Assets\Logo.png" is checked as
                                                        // "<dirPath>\Assets\Logo.png".
                                                        if (File.Exists(icopath))
                                                        {
                                                            logoName = att.Value;
                                                        }
                                                        else
                                                        {
                                                            string dir = Path.GetDirectoryName(icopath);
                                                            string fileName = Path.GetFileNameWithoutExtension(icopath);

                                                            // When the plain file is absent, a scaled variant is
                                                            // looked for in the same folder. For
                                                            // "Assets\Logo.png", a file "Logo.scale-100.png"
                                                            // gives "Logo.scale-100" without its extension,
                                                            // which contains "logo.scale-100", so logoName
                                                            // becomes "Assets\Logo.scale-100.png".
                                                            foreach (String files in Directory.GetFiles(dir))
                                                            {
                                                                String tmp = Path.GetFileNameWithoutExtension(files);
                                                                if (tmp.ToLowerInvariant().Contains(fileName.ToLowerInvariant() + ".scale-100"))
                                                                {
                                                                    logoName = Path.GetDirectoryName(att.Value) + "\\" + Path.GetFileName(files);
                                                                    break;
                                                                }
                                                            }
                                                            // A second pass accepts any scale, e.g.
                                                            // "Logo.scale-140.png", when no 100 variant exists.
                                                            if (string.IsNullOrEmpty(logoName))
                                                            {
                                                                foreach (String files in Directory.GetFiles(dir))
                                                                {
                                                                    String tmp = Path.GetFileNameWithoutExtension(files);
                                                                    if (tmp.ToLowerInvariant().Contains(fileName.ToLowerInvariant() + ".scale"))
                                                                    {
                                                                        logoName = Path.GetDirectoryName(att.Value) + "\\" + Path.GetFileName(files);
                                                                        break;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                else if (att.Name.ToLowerInvariant().Contains("background"))
                                                {                                                 
                                                    // The first attribute with "background" in its name
                                                    // supplies the color. All attributes of the matched
                                                    // element are scanned before the loop can exit, so
                                                    // the color is read even when it comes after the
                                                    // logo.
                                                    if (string.IsNullOrEmpty(bgName)) bgName = att.Value;                       
                                                }
                                            }
                                            if (!string.IsNullOrEmpty(logoName))
                                            {
                                                break;
                                            }
                                        }
                                    }
                                        

                                }
                                if (!string.IsNullOrEmpty(logoName))
                                {
                                    break;
                                }

            
                            }
                        }
                        if (!string.IsNullOrEmpty(logoName))
                        {
                            break;
                        }
                    }
                }
                if (!string.IsNullOrEmpty(logoName))
                {
                    break;
                }
            }
            // The relative result is made absolute; if that file still does not exist, the first
            // png in its folder is used instead, which may also give null.
            if (!string.IsNullOrEmpty(logoName))
            {
                logoName = dirPath + "\\" + logoName;
                if (!File.Exists(logoName))
                {
                    logoName = GetCurrentImagePath(logoName);

                }
            }
            return new KeyValuePair<string,string> (logoName,bgName);
        }

        /// <summary>
        /// Same lookup as GetImage, plus a retry under an "en-us" subfolder of the package when the
        /// logo's own folder does not exist; the logo path returned is absolute or null.
        /// </summary>
        private KeyValuePair<string, string> GetImage2(String dirPath, String name)
        {

            string xmlPath = dirPath + "\\AppxManifest.xml";

            XmlDocument xd = new XmlDocument();
            xd.Load(xmlPath);
            String logoName = null;
            String bgName = null;
            foreach (XmlNode node in xd.ChildNodes)
            {                 
                if (node.Name == "Package")
                {
                    foreach (XmlNode node2 in node.ChildNodes)
                    {
                        if (node2.Name == "Applications")
                        {
                            foreach (XmlNode node3 in node2.ChildNodes)
                            {
                                if (node3.Name == "Application")
                                {

                                    foreach (XmlNode node4 in node3.ChildNodes)
                                    {
                                        if (node4.Name.ToLowerInvariant().Contains("visualelements"))
                                        {
                                            foreach (XmlAttribute att in node4.Attributes)
                                            {
                                                if (att.Name.ToLowerInvariant().Contains("logo"))
                                                {
                                                    if (string.IsNullOrEmpty(logoName))
                                                    {
                                                        string icopath = dirPath + "\\" + att.Value;
                                                        if (File.Exists(icopath))
                                                        {
                                                            logoName = att.Value;
                                                        }
                                                        else
                                                        {
                                                            bool isEnUs = false;
                                                            string dir = Path.GetDirectoryName(icopath);
                                                            string fileName = Path.GetFileNameWithoutExtension(icopath);
                                                            // When the logo's folder is absent at the package
                                                            // root, the same relative path is tried under
                                                            // "en-us", e.g. "<dirPath>\en-us\Assets\Logo.png".
                                                            if (!Directory.Exists(dir))
                                                            {
                                                                isEnUs = true;
                                                                icopath = dirPath + "\\" + "en-us\\"+att.Value;
                                                                if (File.Exists(icopath))
                                                                {
                                                                    logoName = "\\en-us\\" + att.Value;
                                                                    // A direct hit leaves the attribute loop at once, so
                                                                    // attributes after this one, including a background
                                                                    // color, are not read from this element.
                                                                    break;
                                                                }
                                                                // dir and fileName now point into the en-us folder,
                                                                // so the scale searches below look there, and isEnUs
                                                                // makes their results carry the "\en-us\" prefix.
                                                                dir = Path.GetDirectoryName(icopath);
                                                                fileName = Path.GetFileNameWithoutExtension(icopath);

                                                            }
                                                           
                                                            
                                                            
                                                            // If neither folder exists, no scale search runs and
                                                            // logoName stays empty, so later logo attributes and
                                                            // elements are still tried.
                                                            if (Directory.Exists(dir))
                                                            {
                                                                foreach (String files in Directory.GetFiles(dir))
                                                                {
                                                                    String tmp = Path.GetFileNameWithoutExtension(files);
                                                                    if (tmp.ToLowerInvariant().Contains(fileName.ToLowerInvariant() + ".scale-100"))
                                                                    {
                                                                        if (isEnUs)
                                                                        {
                                                                            logoName = "\\en-us\\" + Path.GetDirectoryName(att.Value) + "\\" + Path.GetFileName(files);
                                                                        }
                                                                        else
                                                                        {
                                                                            logoName = Path.GetDirectoryName(att.Value) + "\\" + Path.GetFileName(files);
                                                                        }
                                                                       
                                                                        break;
                                                                    }
                                                                }
                                                                if (string.IsNullOrEmpty(logoName))
                                                                {
                                                                    foreach (String files in Directory.GetFiles(dir))
                                                                    {
                                                                        String tmp = Path.GetFileNameWithoutExtension(files);
                                                                        if (tmp.ToLowerInvariant().Contains(fileName.ToLowerInvariant() + ".scale"))
                                                                        {
                                                                            // Same any-scale fallback as in GetImage, keeping
                                                                            // the en-us prefix when the file was found there.
                                                                            logoName = (isEnUs ? "\\en-us\\" : "") + Path.GetDirectoryName(att.Value) + "\\" + Path.GetFileName(files);
                                                                            break;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }

                                                    }
                                                }
                                                else if (att.Name.ToLowerInvariant().Contains("background"))
                                                {
                                                    if (string.IsNullOrEmpty(bgName)) 
                                                        bgName = att.Value;
                                                }
                                            }
                                            if (!string.IsNullOrEmpty(logoName))
                                            {
                                                break;
                                            }
                                        }
                                    }


                                }
                                if (!string.IsNullOrEmpty(logoName))
                                {
                                    break;
                                }


                            }
                        }
                        if (!string.IsNullOrEmpty(logoName))
                        {
                            break;
                        }
                    }
                }
                if (!string.IsNullOrEmpty(logoName))
                {
                    break;
                }
            }
                // As in GetImage, the relative result is prefixed with the package folder and
                // falls back to the first png in that folder when the file is absent.
                if (!string.IsNullOrEmpty(logoName))
                {
                    logoName = dirPath + "\\" + logoName;
                    if (!File.Exists(logoName))
                    {
                        logoName = GetCurrentImagePath(logoName);

                    }
                }
                return new KeyValuePair<string, string>(logoName, bgName);
        }

        /// <summary>
        /// Builds the list from scratch on each call: packaged apps first in SortMode order, then
        /// desktop apps appended by GetDesktopAppList. If enumerating packages fails, the exception
        /// is shown, and whatever was gathered so far is still sorted, extended and returned.
        /// </summary>
        internal List<MetroAppsElement> GetMetroAppList()
        {
            List<MetroAppsElement> metroAppList = new List<MetroAppsElement>();
            try
            {

                metroAppList.Clear();
                PackageManager pm = new PackageManager();

                // Packages are looked up by the current user's SID string, so only apps registered
                // for that account are listed.
                var packages = pm.FindPackagesForUser(System.Security.Principal.WindowsIdentity.GetCurrent().User.Value);

                foreach (Package package in packages)
                {
                    // Any exception while reading one package, such as a missing or malformed
                    // manifest, skips just that package without a message.
                    try
                    {

                        // The family name becomes the element's Id and IDorExePath, and it is what
                        // the duplicate check and the exclusions compare against.
                        string family = package.Id.FamilyName;

                        // 作成日
                        DateTimeOffset create = package.InstalledLocation.DateCreated;

                        //各AppxManifest.xmlから必要な情報を取得

                        string name = GetDisplayName(package.InstalledLocation.Path, package.Id.Name);

                        // This runs when the manifest gives no name or gives an ms-resource
                        // reference; a plain name skips it. A reference that cannot be resolved,
                        // or a missing resources.pri, sets name to null. An empty name then falls
                        // back to package.Id.Name.
                        if (string.IsNullOrEmpty(name) || name.Contains("ms-resource"))
                        {
                            if (!string.IsNullOrEmpty(name))
                            {
                                string resourcesPriPath = package.InstalledLocation.Path + "\\resources.pri";

                                if (File.Exists(resourcesPriPath))
                                {
                                    //Microsoft Office Backstage Host
                                    //ms - resource:///Resources/AppResourceStrings/AppListEntryNameBackstageHost

                                    string[] s = name.Split(':');

                                    if (name.Contains("///"))
                                    {
                                        resourcesPriPath = "@{" + resourcesPriPath + "? ms-resource://" + package.Id.Name + "/" + s[1].Replace("///", "") + "}";

                                    }
                                    else
                                    {
                                        resourcesPriPath = "@{" + resourcesPriPath + "? ms-resource://" + package.Id.Name + "/resources/" + s[1] + "}";

                                    }
                                    // The buffer holds 1024 characters, and that capacity is the
                                    // limit passed to the call.
                                    StringBuilder output = new StringBuilder(1024);

                                    int hresult = SHLoadIndirectString(resourcesPriPath, output, output.Capacity, IntPtr.Zero);

                                    // Only a zero HRESULT counts as success; any other code
                                    // discards the reference, so the package name is used below.
                                    if (hresult == 0)
                                    {
                                        name = output.ToString();
                                    }
                                    else
                                    {
                                        name = null;
                                    }
                                }
                                else
                                {
                                    name = null;
                                }
                            }
                            if(string.IsNullOrEmpty(name))
                            {
                               name = package.Id.Name;
                            }

                        }

                        // Dotted names keep only their last segment, e.g. "Sample.Weather" becomes
                        // "Weather", and one fixed word is then removed from what remains. This
                        // applies to names from any source, including the package-name fallback.
                        if (name.Contains('.'))
                        {
                            String[] nameParts = name.Split('.');
                            name = nameParts[nameParts.Length - 1];
                            name = name.Replace("Bing","");
                        }
                        string id = GetIdName(package.InstalledLocation.Path);

                        // Family, name and id must all be non-empty; otherwise the package is left
                        // out without any message.
                        if (!string.IsNullOrEmpty(family) && !string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(id))
                        {
                            KeyValuePair<string,string> tmp = GetImage2(package.InstalledLocation.Path, package.Id.Name);
                            string image = tmp.Key;
                            string bgColor = tmp.Value;

                            // With no background in the manifest, "#00000000" is used, an ARGB
                            // value whose zero alpha makes it fully transparent.
                            if (string.IsNullOrEmpty(bgColor))
                            {
                                bgColor = "#00000000";
                            }


                            // One package family instead gets a fixed color and an image from the
                            // working directory, but only when that png is present there.
                            if (family.Equals("winstore_cw5n1h2txyewy") && System.IO.File.Exists(Environment.CurrentDirectory + "\\winstore.png"))
                            {
                                image = Environment.CurrentDirectory + "\\winstore.png";
                                bgColor = "#FF58EE12";
                            }

                            // A few internal names are mapped to display names, and one gets a
                            // fixed color. These checks run after the dotted-name trimming, so
                            // they compare against the last segment only.
                            if (name.Equals("ZuneMusic"))
                            {
                                name = "Music";
                            }
                            if (name.Equals("SkyDrive"))
                            {
                                bgColor = "#094ab2";
                            }
                            if (name.Equals("ZuneVideo"))
                            {
                                name = "Video";
                            }
                            if (name.Equals("windowscommunicationsapps"))
                            {
                                name = "Mail";
                            }

                                MetroAppsElement mae = new MetroAppsElement(name, family, image, bgColor,create);
                                bool isAdd = false;
                                // Linear duplicate check on IDorExePath: a package family already
                                // in the list is not added again, so the first occurrence wins.
                                for (int i = 0; i < metroAppList.Count; i++)
                                {
                                    if (metroAppList[i].IDorExePath.Equals(mae.IDorExePath))
                                    {
                                        isAdd = true;
                                        break;
                                    }
                                }

                                // Three fixed package ids are kept out of the list.
                                if (!isAdd && !mae.IDorExePath.Equals("windows.immersivecontrolpanel_cw5n1h2txyewy") &&
                                    !mae.IDorExePath.Equals("App.ac4339e8e.a7ce0.a445e.aa439.a054c72c59096_8wekyb3d8bbwe")&&!mae.
                                    IDorExePath.Equals("SonicWALL.MobileConnect_cw5n1h2txyewy"))
                                {
                                    metroAppList.Add(mae);
                                }
                        }
                    }
                    catch
                    {
                    }

                }
            }
            catch (Exception e)
            {
                // The exception text is shown to the user, and execution continues to the sort
                // below with the packages collected so far.
                MessageBox.Show(e.ToString());
            }

            if (SortMode == 0)
            {

                    // Bubble sort on createDate: each pass swaps a pair whenever CompareTo does
                    // not return 1, that is whenever the left item is not later than the right, so
                    // after Count passes the newest comes first. For creation times 1, 3, 2 the
                    // first pass gives 3, 1, 2 and then 3, 2, 1.
                    for (int j = 0; j < metroAppList.Count; j++)
                    {
                        for (int k = 0; k < metroAppList.Count - 1; k++)
                        {
                           int value = metroAppList[k].createDate.CompareTo(metroAppList[k + 1].createDate);
                           if (value != 1)
                            {
                                MetroAppsElement tmp = metroAppList[k];
                                metroAppList[k] = metroAppList[k + 1];
                                metroAppList[k + 1] = tmp;
                            }
                        }
                    }
                    // GetDesktopAppList only appends, so every packaged app stays ahead of the
                    // desktop ones.
                    GetDesktopAppList(ref metroAppList);

                return metroAppList;//from date  で得られたリストに対してデスクトップアプリの分を割り込ませる
     

            }
            
                // For name order, the names are sorted with Array.Sort, then each sorted name
                // pulls the first remaining element with exactly that name. Removing each match
                // lets repeated names take distinct elements: Mail, Camera, Mail gives Camera,
                // Mail, Mail, with both Mail entries kept.
                String[] sortedNames = new String[metroAppList.Count];

                for (int i = 0; i < metroAppList.Count; i++)
                {
                    sortedNames[i] = metroAppList[i].Name;
                }
                Array.Sort(sortedNames);

                List<MetroAppsElement> sortedmetroAppList = new List<MetroAppsElement>();


                for (int j = 0; j < sortedNames.Length; j++)
                {
                    for (int k = 0; k < metroAppList.Count; k++)
                    {
                        if (metroAppList[k].Name.Equals(sortedNames[j]))
                        {
                            sortedmetroAppList.Add(metroAppList[k]);
                            // This empties metroAppList as it goes; only sortedmetroAppList is
                            // returned.
                            metroAppList.Remove(metroAppList[k]);
                            break;
                        }
                    }
                }
                GetDesktopAppList(ref sortedmetroAppList);
                return sortedmetroAppList;
            
           
        }

        //デスクトップのリストを入れ込むメソッド 
        private void GetDesktopAppList(ref List<MetroAppsElement> appList)
        {
            // Reads every subkey of the App Paths key under HKLM and takes each one's default
            // value as an executable path. Each existing file becomes a desktop entry dated by its
            // creation time. The entries are sorted by SortMode and added to the end of appList,
            // which is only appended to and never replaced, even though it is passed by ref.
            try
            {

                List<MetroAppsElement> desktopList = new List<MetroAppsElement>();
                string desktopAppsListPath = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths";
                // OpenSubKey returns null when the key cannot be opened; the exception
                // GetSubKeyNames then raises is caught and shown below, leaving appList unchanged.
                using (var target = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(desktopAppsListPath))
                {
                    foreach (String keyName in target.GetSubKeyNames())
                    {
                        using (var tmp = target.OpenSubKey(keyName))
                        {
                            try
                            {
                                // The empty name reads the key's default value, which holds the
                                // executable path. A non-string value makes the cast throw, and
                                // the inner catch swallows that, so only this entry is skipped.
                                string path = (string)tmp.GetValue("");
                                if (!string.IsNullOrEmpty(path))
                                {
                                    if (File.Exists(path))
                                    {
                                        FileInfo fi = new FileInfo(path);
                                        // CreationTime is a local DateTime, which converts
                                        // implicitly to the DateTimeOffset the constructor takes,
                                        // with the local offset.
                                        MetroAppsElement mae = new MetroAppsElement(path, fi.CreationTime);

                                        // Duplicates are checked only within the desktop list, by
                                        // exact path, not against the packaged entries already in
                                        // appList.
                                        bool isAdd = false;
                                        for (int i = 0; i < desktopList.Count; i++)
                                        {
                                            if (desktopList[i].IDorExePath.Equals(mae.IDorExePath))
                                            {
                                                isAdd = true;
                                                break;
                                            }
                                        }
                                        // One fixed executable path is left out.
                                        if (!isAdd && !mae.IDorExePath.Equals(
                                             "C:\\Program Files\\Internet Explorer\\IEDIAGCMD.EXE"))
                                        {
                                            desktopList.Add(mae);
                                        }
                                    }
                                    else
                                    {
                                        // A system32 path that File.Exists cannot see is retried
                                        // through sysnative, which under WOW64 lets a 32-bit
                                        // process reach the real 64-bit System32 folder. For
                                        // example, "C:\Windows\System32\foo.exe" becomes
                                        // "c:\Windows\sysnative\foo.exe".
                                        if (path.ToLowerInvariant().Contains("system32"))
                                        {
                                            string appName = Path.GetFileName(path);
                                            string newPath = "c:\\Windows\\sysnative\\" + appName;
                                            if (File.Exists(newPath))
                                            {
                                                FileInfo fi = new FileInfo(newPath);
                                                MetroAppsElement mae = new MetroAppsElement(newPath, fi.CreationTime);

                                                bool isAdd = false;
                                                for (int i = 0; i < desktopList.Count; i++)
                                                {
                                                    if (desktopList[i].IDorExePath.Equals(mae.IDorExePath))
                                                    {
                                                        isAdd = true;
                                                        break;
                                                    }
                                                }
                                                if (!isAdd && !mae.IDorExePath.Equals(
                                                     "C:\\Program Files\\Internet Explorer\\IEDIAGCMD.EXE"))
                                                {
                                                    desktopList.Add(mae);
                                                }


                                            }
                                        }

                                    }
                                }
                            }
                            catch
                            {

                            }
                        }

                    }
                }

                //作成日順
                if (SortMode == 0)
                {
                    // Same newest-first bubble sort as for packages, applied to the desktop
                    // entries only.
                    for (int j = 0; j < desktopList.Count; j++)
                    {
                        for (int k = 0; k < desktopList.Count - 1; k++)
                        {
                            int value = desktopList[k].createDate.CompareTo(desktopList[k + 1].createDate);
                            if (value != 1)
                            {
                                MetroAppsElement tmp = desktopList[k];
                                desktopList[k] = desktopList[k + 1];
                                desktopList[k + 1] = tmp;
                            }
                        }
                    }
                    for (int i = 0; i < desktopList.Count; i++)
                    {
                        appList.Add(desktopList[i]);
                    }

                }
                else
                {
                    // Same name-order rebuild as for packages: each sorted name claims the first
                    // remaining entry with that name, which is then removed from desktopList.
                    String[] sortedNames = new String[desktopList.Count];

                    for (int i = 0; i < desktopList.Count; i++)
                    {
                        sortedNames[i] = desktopList[i].Name;
                    }
                    Array.Sort(sortedNames);

                    List<MetroAppsElement> sortedmetroAppList = new List<MetroAppsElement>();

                    for (int j = 0; j < sortedNames.Length; j++)
                    {
                        for (int k = 0; k < desktopList.Count; k++)
                        {
                            if (desktopList[k].Name.Equals(sortedNames[j]))
                            {
                                sortedmetroAppList.Add(desktopList[k]);
                                desktopList.Remove(desktopList[k]);
                                break;
                            }
                        }
                    }

                    // The sorted desktop entries go after everything already in appList.
                    for (int i = 0; i < sortedmetroAppList.Count; i++)
                    {
                        appList.Add(sortedmetroAppList[i]);
                    }

                }



            }
            catch (Exception ex)
            { MessageBox.Show(ex.ToString()); }

        }


    }
}
