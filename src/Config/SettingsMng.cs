using libmpv.Json;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace belreren.Config
{
    /// <summary>
    /// Loads and saves the settings file (settings.json) in the config folder
    /// </summary>
    public class SettingsMng
    {
        private static string configFolder;

        /// <summary>
        /// The config folder: set by the settings page, else the registry value ConfigLocation, else the application data folder
        /// </summary>
        public static string ConfigFolder
        {
            // Resolved once and cached. The registry is read only on Windows, and a null value
            // there falls through to the application data folder.
            get => configFolder ?? (configFolder = (OperatingSystem.IsWindows() ? RegistryStore.ReadValue("ConfigLocation") : null) ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "torvizo player"));
            set => configFolder = value;
        }

        public SettingsItem Instance { get; set; }

        public string RoamingDir
        {
            get => ConfigFolder;
            set => ConfigFolder = value;
        }

        /// <summary>
        /// Reads the settings file; each value missing from it (all of them when the file is missing or broken) comes from its JsonDefaultValue
        /// </summary>
        public void LoadConfig()
        {
            Dictionary<string, string> values = null;
            try
            {
                // The file is a flat map from property name to text. Any read or parse error is
                // treated as a missing file.
                values = JsonParser.FromJson<Dictionary<string, string>>(File.ReadAllText(Path.Combine(RoamingDir, "settings.json")));
            }
            catch
            {
            }

            Instance = new SettingsItem();
            foreach (PropertyInfo property in typeof(SettingsItem).GetProperties())
            {
                // A key that is absent takes the attribute's default. A property without the
                // attribute throws here.
                if (values == null || !values.TryGetValue(property.Name, out string rawValue))
                {
                    rawValue = property.GetCustomAttribute<JsonDefaultValueAttribute>().Value;
                }
                // The invariant culture makes "12.667" parse the same in every locale. A value
                // that does not convert to its type throws.
                property.SetValue(Instance, Convert.ChangeType(property.PropertyType == typeof(double) ? rawValue.TrimEnd('d', 'D') : rawValue, property.PropertyType, CultureInfo.InvariantCulture));
            }

            // Only a missing or unreadable file is rewritten with the defaults. A file that lacks
            // a few keys is left as it is.
            if (values == null)
            {
                SaveConfig();
            }
        }

        /// <summary>
        /// Writes the settings file
        /// </summary>
        public void SaveConfig()
        {
            // Creates the folder on first run and does nothing when it already exists.
            Directory.CreateDirectory(RoamingDir);
            File.WriteAllText(Path.Combine(RoamingDir, "settings.json"), JsonConvert.SerializeObject(Instance, Formatting.Indented));
        }
    }
}
