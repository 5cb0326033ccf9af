/*
 * Keeps key/value settings as a list of string pairs, loaded from and saved to a named file in a
 * fixed folder under the user's roaming application data. PluginSettings binds one file name to
 * one list: the constructor loads it, and the typed getters and setters work only in memory until
 * SaveSettings writes the whole list back. PluginSettingsBase does the work, storing ints and
 * bools as text. Its binder accepts only SettingsItem, arrays of it and List<SettingsItem> when
 * reading the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

namespace RenbeZo
{
    public class PluginSettings
    {
        string _fileName;
        /// <summary>
        /// The initializer's list is replaced by the constructor's load, which returns an empty
        /// list when the file cannot be opened.
        /// </summary>
        List<SettingsItem> _settings = new List<SettingsItem>();

        public PluginSettings(string fileName)
        {
            this._fileName = fileName;
            _settings = PluginSettingsBase.LoadSettings(_fileName);
        }

        public void SaveSettings()
        {
            PluginSettingsBase.SaveSettings(_settings, _fileName);
        }

        public String GetString(string key, string defaultValue)
        {
            return PluginSettingsBase.GetSettingString(key, _settings, defaultValue);
        }

        public void SetString(string key, string value)
        {
            PluginSettingsBase.SetSettingsString(key, value, _settings);
        }


        public int GetInt(string key, int defaultValue)
        {
            return PluginSettingsBase.GetSettingInt(key, _settings, defaultValue);
        }

        public void SetInt(string key, int value)
        {
            PluginSettingsBase.SetSettingsInt(key, value, _settings);
        }

        public Boolean GetBool(string key, Boolean defaultValue)
        {
            return PluginSettingsBase.GetSettingBool(key, _settings, defaultValue);
        }

        public void SetBool(string key, Boolean value)
        {
            PluginSettingsBase.SetSettingsBool(key, value, _settings);
        }
    }

    public class PluginSettingsBase
    {
        private sealed class SettingsBinder : SerializationBinder
        {
            /// <summary>
            /// Maps the type names read from the file to the three accepted types and throws
            /// SerializationException for any other, which aborts the load. The List case matches
            /// by prefix because the full generic name carries assembly details after the comma.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                string itemName = typeof(SettingsItem).FullName;
                if (typeName == itemName)
                {
                    return typeof(SettingsItem);
                }
                if (typeName == itemName + "[]")
                {
                    return typeof(SettingsItem[]);
                }
                if (typeName.StartsWith("System.Collections.Generic.List`1[[" + itemName + ","))
                {
                    return typeof(List<SettingsItem>);
                }
                throw new SerializationException("Unexpected type in settings file: " + typeName);
            }
        }

        /// <summary>
        /// Creates the folder when it is missing, so load and save can open files in it at once.
        /// The path has no trailing backslash, so callers add the separator themselves.
        /// </summary>
        public static string GetHMMDataPath() {
            string str = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            str = str + "\\Lornevik Software";

            if (!System.IO.Directory.Exists(str))
            {
                System.IO.Directory.CreateDirectory(str);
            }

            return str;
        }

        public static List<SettingsItem> LoadSettings(string fileName)
        {
            string fullPath = GetHMMDataPath() + "\\" + fileName;
            List<SettingsItem> settings = new List<SettingsItem>();

            // Only IOException is caught, so a missing or locked file yields an empty list, while
            // a file with unexpected content throws out of this method.
            try
            {
                using (Stream stream = File.Open(fullPath, FileMode.Open))
                {
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bformatter =
                        new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    bformatter.Binder = new SettingsBinder();
                    settings = (List<SettingsItem>)bformatter.Deserialize(stream);
                }
            }
            catch (IOException) { }
            return settings;
        }

        public static void SaveSettings(List<SettingsItem> data, string fileName)
        {
            string fullPath = GetHMMDataPath() + "\\" + fileName;

            try
            {
                // FileMode.Create truncates an existing file, so each save replaces the file with
                // the full current list.
                using (Stream stream = File.Open(fullPath, FileMode.Create))
                {
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bformatter =
                        new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    bformatter.Serialize(stream, data);
                }
            }
            catch (IOException) { }

        }

        /// <summary>
        /// Linear search returning the first item whose key matches exactly, case included; every
        /// getter and setter below looks keys up the same way.
        /// </summary>
        public static String GetSettingString(string key, List<SettingsItem> settings, string defaultValue)
        {
            foreach (SettingsItem si in settings)
            {
                if (si.Key == key)
                {
                    return si.Value;
                }
            }
            return defaultValue;
        }

        public static void SetSettingsString(string key, string value, List<SettingsItem> settings)
        {
            foreach (SettingsItem si in settings)
            {
                if (si.Key == key)
                {
                    // Existing keys are updated in place, so these setters add a new item only
                    // when no item already has the key.
                    si.Value = value;
                    return;
                }
            }

            //not found - create new setting
            SettingsItem si2 = new SettingsItem();
            si2.Key = key;
            si2.Value = value;

            settings.Add(si2);

        }

        public static int GetSettingInt(string key, List<SettingsItem> settings, int defaultValue)
        {
            foreach (SettingsItem si in settings)
            {
                if (si.Key == key)
                {
                    // The stored text goes through int.Parse, so a non-numeric value, for example
                    // one stored by SetString, throws here rather than returning defaultValue.
                    return int.Parse(si.Value);
                }
            }
            return defaultValue;
        }

        public static void SetSettingsInt(string key, int value, List<SettingsItem> settings)
        {
            foreach (SettingsItem si in settings)
            {
                if (si.Key == key)
                {
                    si.Value = value.ToString();
                    return;
                }
            }

            //not found - create new setting
            SettingsItem si2 = new SettingsItem();
            si2.Key = key;
            si2.Value = value.ToString();

            settings.Add(si2);
        }

        public static Boolean GetSettingBool(string key, List<SettingsItem> settings, Boolean defaultValue)
        {
            foreach (SettingsItem si in settings)
            {
                if (si.Key == key)
                {
                    // Only the exact text "true" reads as true; "True" or any other stored text
                    // gives false, not defaultValue.
                    return (si.Value == "true");
                }
            }
            return defaultValue;
        }

        public static void SetSettingsBool(string key, Boolean value, List<SettingsItem> settings)
        {
            // Lower-case "true"/"false" match the exact comparison in GetSettingBool, so a stored
            // bool reads back as written.
            string val = "true";
            if (!value)
            {
                val = "false";
            }

            foreach (SettingsItem si in settings)
            {
                if (si.Key == key)
                {
                    si.Value = val;
                    return;
                }
            }

            //not found - create new setting
            SettingsItem si2 = new SettingsItem();
            si2.Key = key;
            si2.Value = val;

            settings.Add(si2);
        }

    }

    /// <summary>
    /// Marked Serializable so BinaryFormatter can write the list of items, each holding a Key and a
    /// Value string.
    /// </summary>
    [Serializable]
    public class SettingsItem
    {
        public string Key;
        public string Value;

        public SettingsItem()
        {     
        }
    }
}
