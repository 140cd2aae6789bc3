using System;
using Microsoft.Win32;
using IO = System.IO;

namespace IXVEVO.EnterpriseServices.Settings
{
    /// <summary>
    /// Class used to manage setting in a registry
    /// </summary>
    public class SettingsRegistry : SettingsBase
    {
        /// <summary>
        /// The default hive used by the parameterless constructor.
        /// </summary>
        private static readonly RegistryKey _defaultHive = Registry.CurrentUser;

        private string _keyPath;
        private string _keyName;
        private RegistryKey m_Hive = Registry.CurrentUser;

        /// <summary>
        /// Returns the path joined by the key name so we have a full path to the settings
        /// This will be created at: HKEY_CURRENT_USER\$KeyPath\$KeyName
        /// </summary>
        /// <returns>Returns a complete registry path to the eSettingsroot</returns>
        public virtual string FullPath
        {
            // Path.Combine joins the parts with a backslash, which is also the registry path
            // separator. For example, "Software\Co\App" combined with "Cfg" gives
            // "Software\Co\App\Cfg".
            get { return IO.Path.Combine(KeyPath, KeyName); }
        }


        /// <summary>
        /// Creates hive. DEFAULT is:
        /// HKEY_CURRENT_USER
        /// </summary>
        public virtual RegistryKey Hive
        {
            get { return m_Hive; }
            // Only the standard root keys are accepted, compared by reference. Null or any other
            // key, such as an opened subkey, falls back to HKEY_CURRENT_USER.
            set
            {
                if (value == null)
                {
                    m_Hive = Registry.CurrentUser;
                    return;
                }
                if (ReferenceEquals(Registry.ClassesRoot, value))
                {
                    m_Hive = value;
                    return;
                }

                if (ReferenceEquals(Registry.CurrentConfig, value))
                {
                    m_Hive = value;
                    return;
                }

                if (ReferenceEquals(Registry.CurrentUser, value))
                {
                    m_Hive = value;
                    return;
                }

                if (ReferenceEquals(Registry.LocalMachine, value))
                {
                    m_Hive = value;
                    return;
                }

                if (ReferenceEquals(Registry.PerformanceData, value))
                {
                    m_Hive = value;

                    return;
                }

                if (ReferenceEquals(Registry.Users, value))
                {
                    m_Hive = value;

                    return;
                }
                m_Hive = Registry.CurrentUser;
            }
        }

        /// <summary>
        /// Equivalent to the Registry Key name.
        /// e.g. OEMSettings
        /// </summary>
        public string KeyName
        {
            get { return _keyName ?? string.Empty; }
            set { _keyName = value; }
        }

        /// <summary>
        /// Equivalent to the registry path, without the Hivename
        /// e.g. Software\Company\Product
        /// </summary>
        public virtual string KeyPath
        {
            get { return _keyPath ?? string.Empty; }
            set { _keyPath = value; }
        }

        /// <summary>
        /// Constructor that accepts an empty path or whatever is the default
        /// </summary>
        public SettingsRegistry() : this(_defaultHive)
        {
        }

        /// <summary>
        /// An empty path or whatever is the default
        /// </summary>
        /// <param name="hive">Preference is HKCU</param>
        public SettingsRegistry(RegistryKey hive) : this(hive, string.Empty)
        {
        }

        /// <summary>
        /// Constructor that creates all the stores as described in the summary
        /// </summary>
        /// <param name="hive">Which hive the key should be rooted under: HKLM, HKCU, etc</param>
        /// <param name="keyPath">Root path under HKLM, HKCU, etc</param>
        public SettingsRegistry(RegistryKey hive, string keyPath)
        {
            Hive = hive;
            // This is set before SetDefaultPaths runs, so a non-empty keyPath is kept and an empty
            // one is replaced by Software\Company\Product.
            _keyPath = keyPath;
            SetDefaultPaths();
        }

        /// <summary>
        /// Writes every setting and description. Registry values that are no longer in AllSettings
        /// are left in place, not deleted.
        /// </summary>
        protected override void CreateSettingsStore()
        {
            RegistryKey settingsKey = null;
            RegistryKey descriptionsKey = null;
            try
            {
                settingsKey = Hive.CreateSubKey(FullPath);
                descriptionsKey = Hive.CreateSubKey(IO.Path.Combine(FullPath, "Descriptions"));

                if (AllSettings.Count > 0)
                {
                    foreach (var setting in AllSettings)
                    {
                        if (setting.IsMultiString)
                        {
                            var values = new string[setting.Values.Count];
                            for (var i = 0; i < setting.Values.Count; i++)
                            {
                                values[i] = setting.Values[i].Text;
                            }

                            // Settings with two or more values are written as REG_MULTI_SZ, and
                            // the others as plain strings. A single value is always written as a
                            // string.
                            settingsKey.SetValue(setting.Key, values, RegistryValueKind.MultiString);
                        }
                        else
                            settingsKey.SetValue(setting.Key, setting.Values[0].Text);

                        if (setting.Description != null)
                            descriptionsKey.SetValue(setting.Key, setting.Description);
                    }
                }
            }
            finally
            {
                // Flush and close the keys even when a write throws, so the handles are not
                // leaked.
                settingsKey?.Flush();
                settingsKey?.Close();

                descriptionsKey?.Flush();
                descriptionsKey?.Close();
            }
        }

        /// <summary>
        /// Sets the storage paths to their default values
        /// </summary>
        protected internal void SetDefaultPaths()
        {
            var fileCompanyName = ProductCompany;
            var fileProductName = ProductTitle;
            var globalStore = IO.Path.Combine("Software", IO.Path.Combine(fileCompanyName, fileProductName));

            if (string.IsNullOrEmpty(KeyPath))
                KeyPath = globalStore;
        }

        public override void Delete()
        {
            // Throws if the key does not exist. TryDelete turns that failure into a false result.
            Hive.DeleteSubKeyTree(FullPath);
        }

        /// <summary>
        /// Loads all the settings in the store into this class's properties
        /// Meaning, every app setting will be stored in the AppConfig properties.
        /// </summary>
        public override void Load()
        {
            RegistryKey settingsKey = null;
            RegistryKey descriptionsKey = null;
            try
            {
                // Defaults have to be in AllSettings before reading, because only keys that are
                // already present are looked up in the registry. Unknown registry values are
                // ignored.
                CreateDefaultSettings();

                settingsKey = Hive.CreateSubKey(FullPath);
                descriptionsKey = Hive.CreateSubKey(IO.Path.Combine(FullPath, "Descriptions"));

                // Get the defaults with get it stored
                var defaultSettings = new AllSettings(AllSettings);

                foreach (var setting in defaultSettings)
                {
                    // Inspect the value type and read it accordingly
                    var regValueKind = RegistryValueKind.String;
                    if (setting.IsMultiString)
                    {
                        regValueKind = RegistryValueKind.MultiString;
                    }

                    // Handle multi-value settings
                    if (regValueKind == RegistryValueKind.MultiString)
                    {
                        var arrayText = new string[setting.Values.Count];
                        var j = 0;
                        foreach (var val in setting.Values)
                        {
                            if (val == null || val.Text == null)
                                arrayText[j] = string.Empty;
                            else
                                arrayText[j] = val.Text;
                            j++;
                        }

                        var theValues = new System.Collections.Generic.List<Value>();
                        // The cast assumes the stored value is a multi-string. If the registry
                        // holds the value as another kind, the cast throws and Load stops.
                        var values = (string[]) settingsKey.GetValue(setting.Key, arrayText);
                        foreach (var valueTxt in values)
                        {
                            if (valueTxt == null)
                                theValues.Add(new Value(string.Empty));
                            else
                                theValues.Add(new Value(valueTxt));
                        }

                        var description = (string) descriptionsKey.GetValue(setting.Key, (setting.Description == null) ? string.Empty : setting.Description);

                        // The stored values overwrite the defaults, and the stored description is
                        // kept when it is not empty.
                        Create(setting.Key, theValues, description);
                    }

                    // Handle single valued settings
                    else if (regValueKind == RegistryValueKind.String)
                    {
                        // The cast assumes a string value. A stored multi-string or binary value
                        // throws here.
                        var value = (string) settingsKey.GetValue(setting.Key, (setting.Value == null) ? string.Empty : setting.Value.Text);
                        var description = (string) descriptionsKey.GetValue(setting.Key, (setting.Description == null) ? string.Empty : setting.Description);

                        Create(setting.Key, value, description);
                    }

                }
            }
            finally
            {
                settingsKey?.Flush();
                settingsKey?.Close();

                descriptionsKey?.Flush();
                descriptionsKey?.Close();
            }
        }

        /// <summary>
        /// Flushes/Executes all the changes made to the properties into the actual registry store.
        /// </summary>
        public override void Save()
        {
            CreateSettingsStore();
        }
    }
}
