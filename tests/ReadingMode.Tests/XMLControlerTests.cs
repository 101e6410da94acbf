/*
 * Exercises XMLControler's settings-file helpers on a setting.xml in a temporary directory. The
 * tests cover creating the first-start file, reading and writing root attributes, and saving
 * parallel lists of ids and names under node paths. They also cover the comma-joined
 * readXML/writeXML pair, run against a copy of the shipped file. xUnit builds a new instance for
 * each test, so every test gets its own directory, and Dispose removes it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace ReadingMode.Tests
{
    public class XMLControlerTests : IDisposable
    {
        /// <summary>
        /// The initializer runs once per instance, so tests never share a file.
        /// </summary>
        private readonly string dir = Directory.CreateTempSubdirectory("readingmode").FullName;
        private string Xml => Path.Combine(dir, "setting.xml");

        public void Dispose() => Directory.Delete(dir, true);

        [Fact]
        public void CreateXmlWritesTheFirstStartFileAndLeavesAnExistingOne()
        {
            // With no file present, CreateXml writes defaults: enable true, mode 1, three metro
            // entries equal to recommand/metro, and empty desktop lists.
            XMLControler.CreateXml(Xml);
            Assert.Equal("true", XMLControler.LoadXmlSetting(Xml, "enable"));
            Assert.Equal("1", XMLControler.LoadXmlSetting(Xml, "mode"));
            Assert.Equal(new[] { "Reader", "News", "Weather" }, XMLControler.LoadXmlNodesNames(Xml, "/setting/metro"));
            Assert.Equal(3, XMLControler.LoadXmlNodes(Xml, "/setting/recommand/metro").Length);
            Assert.Equal(XMLControler.LoadXmlNodes(Xml, "/setting/metro"), XMLControler.LoadXmlNodes(Xml, "/setting/recommand/metro"));
            Assert.Empty(XMLControler.LoadXmlNodes(Xml, "/setting/desktop"));
            Assert.Empty(XMLControler.LoadXmlNodes(Xml, "/setting/recommand/desktop"));

            // An existing file is left as it is, so the enable value written here survives the
            // second call.
            File.WriteAllText(Xml, "<setting enable=\"false\" />");
            XMLControler.CreateXml(Xml);
            Assert.Equal("false", XMLControler.LoadXmlSetting(Xml, "enable"));
        }

        [Fact]
        public void SaveXmlSettingChangesOnlyAnExistingAttribute()
        {
            XMLControler.CreateXml(Xml);
            Assert.True(XMLControler.SaveXmlSetting(Xml, "enable", "false"));
            Assert.True(XMLControler.SaveXmlSetting(Xml, "mode", "0"));
            Assert.Equal("false", XMLControler.LoadXmlSetting(Xml, "enable"));
            Assert.Equal("0", XMLControler.LoadXmlSetting(Xml, "mode"));

            // Setting an attribute the root lacks still returns true but adds nothing, so reading
            // it back gives an empty string.
            Assert.True(XMLControler.SaveXmlSetting(Xml, "colour", "red"));
            Assert.Equal("", XMLControler.LoadXmlSetting(Xml, "colour"));

            string missing = Path.Combine(dir, "missing.xml");
            // A missing file makes the save return false, and the load returns an empty string
            // instead of throwing.
            Assert.False(XMLControler.SaveXmlSetting(missing, "enable", "true"));
            Assert.Equal("", XMLControler.LoadXmlSetting(missing, "enable"));
        }

        [Fact]
        public void SaveXmlNodesKeepsIdsAndNamesParallel()
        {
            XMLControler.CreateXml(Xml);
            var names = new List<string> { "Notepad", "Paint" };
            var exes = new List<string> { @"C:\Windows\notepad.exe", @"C:\Windows\mspaint.exe" };
            // Names and executable paths are stored pairwise and read back in the same order.
            Assert.True(XMLControler.SaveXmlNodes(Xml, "/setting/desktop", names, exes));
            Assert.Equal(exes, XMLControler.LoadXmlNodes(Xml, "/setting/desktop"));
            Assert.Equal(names, XMLControler.LoadXmlNodesNames(Xml, "/setting/desktop"));

            string before = File.ReadAllText(Xml);
            // Two names against one id are rejected with false, and the file stays byte-for-byte
            // the same.
            Assert.False(XMLControler.SaveXmlNodes(Xml, "/setting/metro", names, new List<string> { "only.one_8wekyb3d8bbwe" }));
            Assert.Equal(before, File.ReadAllText(Xml));
        }

        [Fact]
        public void TheAddPageWritesAndReadsTheShippedSharedFile()
        {
            // setting.xml ships beside the program; the add page's OK writes it with writeXML.
            File.Copy(Path.Combine(AppContext.BaseDirectory, "setting.xml"), Xml);
            string recommended = "Microsoft.Reader_8wekyb3d8bbwe,Microsoft.BingNews_8wekyb3d8bbwe,microsoft.windowscommunicationsapps_8wekyb3d8bbwe";
            // The shipped file starts with no metro ids, while recommand holds three ids joined by
            // commas.
            Assert.Equal("", XMLControler.readXML(Xml, "//metro", "id"));
            Assert.Equal(recommended, XMLControler.readXML(Xml, "//recommand", "metro"));

            Assert.True(XMLControler.writeXML(Xml, "//metro", "id", "Microsoft.Reader_8wekyb3d8bbwe,Microsoft.BingNews_8wekyb3d8bbwe"));
            Assert.True(XMLControler.writeXML(Xml, "//metro", "name", "Reader,News"));
            Assert.True(XMLControler.writeXML(Xml, "//desktop", "exe", @"C:\Windows\notepad.exe"));
            Assert.True(XMLControler.writeXML(Xml, "//desktop", "name", "notepad"));
            // Unlike SaveXmlSetting, writeXML returns false when the attribute is absent.
            Assert.False(XMLControler.writeXML(Xml, "//metro", "colour", "red"));
            Assert.Equal("Microsoft.Reader_8wekyb3d8bbwe,Microsoft.BingNews_8wekyb3d8bbwe", XMLControler.readXML(Xml, "//metro", "id"));
            Assert.Equal("Reader,News", XMLControler.readXML(Xml, "//metro", "name"));
            Assert.Equal(@"C:\Windows\notepad.exe", XMLControler.readXML(Xml, "//desktop", "exe"));
            Assert.Equal("notepad", XMLControler.readXML(Xml, "//desktop", "name"));
            // Writes to //metro leave the recommand list untouched.
            Assert.Equal(recommended, XMLControler.readXML(Xml, "//recommand", "metro"));

            File.WriteAllText(Xml, "<setting><title><en-us>Reading mode</en-us></title><empty /></setting>");
            // With no zh-tw value under title, readXML returns the en-us child's text, and an
            // element with no children gives an empty string.
            Assert.Equal("Reading mode", XMLControler.readXML(Xml, "//title", "zh-tw"));
            Assert.Equal("", XMLControler.readXML(Xml, "//empty", "zh-tw"));
        }
    }
}
