/*
 * Static helpers that each load an XML file, read or change one part of it, and save it again,
 * with no state kept between calls. Most of them catch every exception and report failure through
 * their return value: false, an empty string or null. The setting helpers work on the root setting
 * element's attributes. The node helpers treat the children of one selected element as app
 * entries, each with a name attribute and a text value. CreateXml writes a starter file with the
 * same layout that ReadingModeUISettings.LoadSettings reads.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace ReadingMode
{
    class XMLControler
    {
        /// <summary>
        /// Only the first node matched by the NodeName XPath is changed. Its eleName child gets the
        /// new text, and the file is saved at once. No match gives false, and a matched node
        /// without that child throws inside the try, which also gives false.
        /// </summary>
        public static bool writeXML(String XmlName, String NodeName, String eleName, String value)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(XmlName);
                XmlNodeList xnList = doc.SelectNodes(NodeName);
                if (xnList != null)
                {
                    foreach (XmlNode xn in xnList)
                    {
                        xn.SelectSingleNode(eleName).InnerText = value;
                        doc.Save(XmlName);
                        return true;
                    }
                    return false;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the eleName child of the first node matching NodeName. If that child is missing,
        /// the resulting exception is swallowed and the en-us child of the same node is tried
        /// instead. If both are missing, or nothing matches, the result is "".
        /// </summary>
        public static String readXML(String XmlName, String NodeName, String eleName)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(XmlName);
                XmlNodeList xnList = doc.SelectNodes(NodeName);
                if (xnList != null)
                {
                    try
                    {
                        foreach (XmlNode xn in xnList)
                        { return xn.SelectSingleNode(eleName).InnerText; }
                    }
                    catch (Exception)
                    { }
                    try
                    {
                        foreach (XmlNode xn in xnList)
                        { return xn.SelectSingleNode("en-us").InnerText; }
                    }
                    catch (Exception)
                    { }
                    return "";
                }
                return "";
            }
            catch (Exception)
            { return ""; }
        }

        /// <summary>
        /// Returns the named attribute of the root setting element. A missing file, a missing
        /// attribute, an error and an attribute whose value is empty all return "", so callers
        /// cannot tell these cases apart.
        /// </summary>
        public static String LoadXmlSetting(String xmlPath, String name)
        {
            try
            {
                if (File.Exists(xmlPath))
                {
                    XmlDocument settingDocument = new XmlDocument();
                    settingDocument.XmlResolver = null;
                    settingDocument.Load(xmlPath);
                    XmlNode nodeSetting = settingDocument.SelectSingleNode("/setting");
                    foreach (XmlAttribute attr in nodeSetting.Attributes)
                    {
                        if (attr.Name.Equals(name))
                        {
                            return attr.InnerText;
                        }
                    }
                    return "";
                }
            }
            catch
            { return ""; }
            return "";
        }

        /// <summary>
        /// Only changes an attribute that already exists; an unknown name adds nothing. The file is
        /// still saved and true is still returned in that case.
        /// </summary>
        public static bool SaveXmlSetting(String xmlPath, String name, String value)
        {
            try
            {
                if (File.Exists(xmlPath))
                {
                    XmlDocument settingDocument = new XmlDocument();
                    settingDocument.XmlResolver = null;
                    settingDocument.Load(xmlPath);
                    XmlNode nodeSetting = settingDocument.SelectSingleNode("/setting");
                    foreach (XmlAttribute attr in nodeSetting.Attributes)
                    {
                        if (attr.Name.Equals(name))
                        {
                            attr.InnerText = value;
                        }
                    }
                    settingDocument.Save(xmlPath);
                    return true;
                }
            }
            catch
            { return false; }
            return false;
        }

        /// <summary>
        /// Returns the text of each child of the element selected by the node XPath, in document
        /// order. If the file is missing, or the XPath matches nothing (the null dereference is
        /// caught), the result is null.
        /// </summary>
        public static string[] LoadXmlNodes(String xmlPath, String node)
        {
            try
            {
                if (File.Exists(xmlPath))
                {
                    XmlDocument settingDocument = new XmlDocument();
                    settingDocument.XmlResolver = null;
                    settingDocument.Load(xmlPath);
                    XmlNode nodes = settingDocument.SelectSingleNode(node);
                    String[] values = new string[nodes.ChildNodes.Count];
                    String[] nodenames = new string[nodes.ChildNodes.Count];
                    int count = 0;
                    foreach (XmlNode item in nodes.ChildNodes)
                    {
                        values[count] = item.InnerText;
                        if(item.Attributes["name"] != null)
                            nodenames[count] = item.Attributes["name"].InnerText;
                        else
                            nodenames[count] = "";

                        count++;
                    }
                    return values;
                }
            }
            catch
            { return null;  }
            return null;
        }

        /// <summary>
        /// Companion of LoadXmlNodes, giving each child's name attribute, or "" when it has none.
        /// Because both walk the same ChildNodes in the same order, the two arrays pair up by
        /// index.
        /// </summary>
        public static string[] LoadXmlNodesNames(String xmlPath, String node)
        {
            try
            {
                if (File.Exists(xmlPath))
                {
                    XmlDocument settingDocument = new XmlDocument();
                    settingDocument.XmlResolver = null;
                    settingDocument.Load(xmlPath);
                    XmlNode nodes = settingDocument.SelectSingleNode(node);
                    
                    String[] nodenames = new string[nodes.ChildNodes.Count];
                    int count = 0;
                    foreach (XmlNode item in nodes.ChildNodes)
                    {
                        if (item.Attributes["name"] != null)
                            nodenames[count] = item.Attributes["name"].InnerText;
                        else
                            nodenames[count] = "";

                        count++;
                    }
                    return nodenames;
                }
            }
            catch
            { return null; }
            return null;
        }

        /// <summary>
        /// Replaces the element's content with one app element per pair from nodenames and
        /// nodevalues, matched by index. RemoveAll also strips the element's own attributes. If
        /// nodevalues is shorter than nodenames, the index exception is caught before Save runs, so
        /// the file on disk is left unchanged and false is returned.
        /// </summary>
        public static bool SaveXmlNodes(String xmlPath,String node, List<String> nodenames, List<String> nodevalues)
        {
            try
            {
                if (File.Exists(xmlPath))
                {
                    XmlDocument settingDocument = new XmlDocument();
                    settingDocument.XmlResolver = null;
                    settingDocument.Load(xmlPath);
                    XmlNode nodes = settingDocument.SelectSingleNode(node);
                    nodes.RemoveAll();

                    for (int i = 0; i < nodenames.Count; i++)
                    {
                        XmlElement app = settingDocument.CreateElement("app");
                        app.SetAttribute("name", nodenames[i]);
                        app.InnerText = nodevalues[i];
                        nodes.AppendChild(app);
                    }
                    settingDocument.Save(xmlPath);
                    return true;
                }
            }
            catch
            { return false; }
            return false;
        }

        /// <summary>
        /// Does nothing when the file already exists, so it never overwrites user settings. Unlike
        /// the other helpers, it has no try, so a failed Save throws to the caller.
        /// </summary>
        public static void CreateXml(String xmlpath)
        {
            if (!File.Exists(xmlpath))
            {
                XmlDocument settingDocument = new XmlDocument();
                XmlElement setting = settingDocument.CreateElement("setting");
                setting.SetAttribute("version", "1.0.0");
                setting.SetAttribute("enable", "true");
                setting.SetAttribute("mode", "1");
                XmlElement metroElement = settingDocument.CreateElement("metro");
                XmlElement app = settingDocument.CreateElement("app");
                app.SetAttribute("name", "Reader");
                app.InnerText = "Microsoft.Reader_8wekyb3d8bbwe";
                metroElement.AppendChild(app);
                XmlElement app2 = settingDocument.CreateElement("app");
                app2.SetAttribute("name", "News");
                app2.InnerText = "Microsoft.BingNews_8wekyb3d8bbwe";
                metroElement.AppendChild(app2);
                XmlElement app3 = settingDocument.CreateElement("app");
                app3.SetAttribute("name", "Weather");
                app3.InnerText = "microsoft.windowscommunicationsapps_8wekyb3d8bbwe";
                metroElement.AppendChild(app3);
                setting.AppendChild(metroElement);
                XmlElement desktopElement = settingDocument.CreateElement("desktop");
                setting.AppendChild(desktopElement);

                XmlElement recommandElement = settingDocument.CreateElement("recommand");
                XmlElement recommandMetroElement = settingDocument.CreateElement("metro");
                XmlElement recommandApp1 = settingDocument.CreateElement("app");
                recommandApp1.SetAttribute("name", "Reader");
                recommandApp1.InnerText = "Microsoft.Reader_8wekyb3d8bbwe";
                recommandMetroElement.AppendChild(recommandApp1);
                XmlElement recommandApp2 = settingDocument.CreateElement("app");
                recommandApp2.SetAttribute("name", "News");
                recommandApp2.InnerText = "Microsoft.BingNews_8wekyb3d8bbwe";
                recommandMetroElement.AppendChild(recommandApp2);
                XmlElement recommandApp3 = settingDocument.CreateElement("app");
                recommandApp3.SetAttribute("name", "Weather");
                recommandApp3.InnerText = "microsoft.windowscommunicationsapps_8wekyb3d8bbwe";
                recommandMetroElement.AppendChild(recommandApp3);
                recommandElement.AppendChild(recommandMetroElement);
                XmlElement recommandDesktopElement = settingDocument.CreateElement("desktop");
                recommandElement.AppendChild(recommandDesktopElement);
                setting.AppendChild(recommandElement);

                settingDocument.AppendChild(setting);
                settingDocument.Save(xmlpath);
            }
        }
    }
}
