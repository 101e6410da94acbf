/*
 * Exercises ReadingModeUISettings against a real settings file redirected into a throwaway folder.
 * Each test instance points XDG_CONFIG_HOME at its own temporary directory, so the first
 * construction finds no file and writes defaults, and later constructions reread what was saved.
 * The tests check the defaults, loading of an existing file, recovery from an unparsable file, and
 * the add, remove and save round trip, reading values back through XMLControler.LoadXmlSetting.
 */
using System;
using System.IO;
using Xunit;

namespace ReadingMode.Tests
{
    public class ReadingModeUISettingsTests : IDisposable
    {
        private readonly string dir = Directory.CreateTempSubdirectory("readingmode").FullName;
        /// <summary>
        /// Kept so Dispose can restore the variable, which is process-wide and would otherwise leak
        /// into later tests.
        /// </summary>
        private readonly string savedConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        private readonly string settingPath;

        public ReadingModeUISettingsTests()
        {
            // The class writes under the application-data folder, which is XDG_CONFIG_HOME on Linux.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateDirectory(Path.Combine(dir, "config")).FullName);
            // Built only after the variable is set, so the folder lookup resolves inside the
            // temporary directory.
            settingPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\ReadingModeUISetting\\setting.xml";
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", savedConfigHome);
            // Recursive, so the settings file the class wrote goes along with the folder.
            Directory.Delete(dir, true);
        }

        [Fact]
        public void FirstRunWritesTheDefaults()
        {
            ReadingModeUISettings settings = new ReadingModeUISettings();

            Assert.True(settings.ReadingModeEnable);
            Assert.Equal(0, settings.Mode);
            Assert.Equal("True", XMLControler.LoadXmlSetting(settingPath, "enable"));
            Assert.Equal("0", XMLControler.LoadXmlSetting(settingPath, "mode"));
        }

        [Fact]
        public void AnExistingFileIsLoadedAndAFileThatDoesNotParseIsRewritten()
        {
            // The first construction creates the folder and default file, giving the overwrite
            // below a place to write.
            new ReadingModeUISettings();
            File.WriteAllText(settingPath, "<setting version=\"1.0.0\" enable=\"false\" mode=\"1\">"
                + "<metro><app name=\"News\">Microsoft.BingNews_8wekyb3d8bbwe</app></metro>"
                + "<desktop><app name=\"Notepad\">C:\\Windows\\Notepad.exe</app></desktop></setting>");

            ReadingModeUISettings loaded = new ReadingModeUISettings();
            Assert.False(loaded.ReadingModeEnable);
            Assert.Equal(1, loaded.Mode);
            // Package names read from the file come back lowercased, while desktop paths keep
            // their capitals.
            Assert.Equal(new[] { "microsoft.bingnews_8wekyb3d8bbwe" }, loaded.GetMetroAppPackageList());
            Assert.Equal(new[] { "C:\\Windows\\Notepad.exe" }, loaded.GetDesktopAppPackageList());

            // The truncated attribute stops the XML from parsing, so the next construction
            // replaces the file with defaults.
            File.WriteAllText(settingPath, "<setting enable=");
            ReadingModeUISettings rewritten = new ReadingModeUISettings();
            Assert.True(rewritten.ReadingModeEnable);
            Assert.Equal("True", XMLControler.LoadXmlSetting(settingPath, "enable"));
            Assert.Equal("0", XMLControler.LoadXmlSetting(settingPath, "mode"));
        }

        [Fact]
        public void AppsAreAddedOnceRemovedAndSaved()
        {
            ReadingModeUISettings settings = new ReadingModeUISettings();
            settings.AddMetroApp("News", "microsoft.bingnews_8wekyb3d8bbwe");
            // Adding the same app twice still leaves one entry, as the reload assertions show.
            settings.AddMetroApp("News", "microsoft.bingnews_8wekyb3d8bbwe");
            settings.AddMetroApp("Reader", "microsoft.reader_8wekyb3d8bbwe");
            settings.RemoveMetroApp("Reader", "microsoft.reader_8wekyb3d8bbwe");
            // Package names and exe paths keep their capitals; removing them must still match.
            settings.AddMetroApp("Mail", "Microsoft.WindowsCommunicationsApps_8wekyb3d8bbwe");
            settings.RemoveMetroApp("Mail", "Microsoft.WindowsCommunicationsApps_8wekyb3d8bbwe");
            settings.AddDesktopApp("Notepad", "C:\\Windows\\Notepad.exe");
            settings.RemoveDesktopApp("Notepad", "C:\\Windows\\Notepad.exe");
            settings.Mode = 1;
            // Only saved state survives; the new instance below reads it back from disk.
            settings.Save();

            ReadingModeUISettings loaded = new ReadingModeUISettings();
            Assert.Equal(new[] { "microsoft.bingnews_8wekyb3d8bbwe" }, loaded.GetMetroAppPackageList());
            Assert.Empty(loaded.GetDesktopAppPackageList());
            Assert.Equal(1, loaded.Mode);
        }
    }
}
