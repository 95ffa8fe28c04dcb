using System;
using System.IO;
using belreren.Config;
using Xunit;

namespace belreren.Tests
{
    // SettingsMng.ConfigFolder is static: every test that sets it belongs to this collection.
    [Collection("ConfigFolder")]
    public class SettingsTests : IDisposable
    {
        /// <summary>
        /// A new folder name for each test instance, so no test reads a settings file written by
        /// another. Dispose removes it afterwards.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "belreren-settings-" + Guid.NewGuid().ToString("N"));

        public SettingsTests()
        {
            SettingsMng.ConfigFolder = folder;
        }

        public void Dispose()
        {
            // A test can end without the folder ever being created, so the delete is guarded.
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }

        private string SettingsFile => Path.Combine(folder, "settings.json");

        [Fact]
        public void MissingFileIsCreatedWithTheDefaults()
        {
            // The folder does not exist yet. LoadConfig must create the file and fill every
            // default, including an empty Pin.
            var settings = new SettingsMng();
            settings.LoadConfig();

            Assert.True(File.Exists(SettingsFile));
            Assert.Equal(450.0, settings.Instance.Height);
            Assert.Equal(750.0, settings.Instance.Width);
            Assert.Equal("Dark", settings.Instance.Theme);
            Assert.True(settings.Instance.AutoUpdate);
            Assert.Equal(60, settings.Instance.NetworkTimeout);
            Assert.Equal("MAG254", settings.Instance.StbModel);
            Assert.Equal(string.Empty, settings.Instance.Pin);
        }

        [Fact]
        public void SavedSettingsAreReadBackByANewStart()
        {
            var settings = new SettingsMng();
            settings.LoadConfig();
            settings.Instance.Width = 1024.5;
            settings.Instance.Theme = "Black";
            settings.Instance.IsLogging = true;
            settings.Instance.RepeatMode = 2;
            settings.SaveConfig();

            // A second SettingsMng stands in for a restart, so its values can only come from the
            // saved file. Height was never changed and must keep its default of 450.
            var restarted = new SettingsMng();
            restarted.LoadConfig();

            Assert.Equal(1024.5, restarted.Instance.Width);
            Assert.Equal("Black", restarted.Instance.Theme);
            Assert.True(restarted.Instance.IsLogging);
            Assert.Equal(2, restarted.Instance.RepeatMode);
            Assert.Equal(450.0, restarted.Instance.Height);
        }

        [Fact]
        public void PropertiesMissingFromTheFileGetTheirDefaults()
        {
            Directory.CreateDirectory(folder);
            // Only three properties are present. All the others must take their defaults rather
            // than zero, false or null.
            File.WriteAllText(SettingsFile, "{ \"Width\": 800.0, \"IsOsd\": false, \"Timezone\": \"UTC\" }");

            var settings = new SettingsMng();
            settings.LoadConfig();

            Assert.Equal(800.0, settings.Instance.Width);
            Assert.False(settings.Instance.IsOsd);
            Assert.Equal("UTC", settings.Instance.Timezone);
            Assert.Equal(450.0, settings.Instance.Height);
            Assert.True(settings.Instance.AutohidePlaylist);
            Assert.Equal(12.667, settings.Instance.PlaylistFontSize);
        }

        [Fact]
        public void BrokenFileFallsBackToTheDefaultsAndIsRewritten()
        {
            Directory.CreateDirectory(folder);
            // Unparseable content must not make LoadConfig throw. It falls back to the defaults
            // and rewrites the file, which the reload and the "Theme" key check confirm.
            File.WriteAllText(SettingsFile, "this is not json");

            var settings = new SettingsMng();
            settings.LoadConfig();

            Assert.Equal(750.0, settings.Instance.Width);
            Assert.Equal("Dark", settings.Instance.Theme);
            var reloaded = new SettingsMng();
            reloaded.LoadConfig();
            Assert.Equal("Dark", reloaded.Instance.Theme);
            Assert.Contains("\"Theme\"", File.ReadAllText(SettingsFile));
        }
    }
}
