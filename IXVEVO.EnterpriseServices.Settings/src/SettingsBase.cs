using System;
using System.Diagnostics;
using System.Reflection;
using System.Security;
using System.Security.Permissions;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using IXVEVO.EnterpriseServices.Settings.Substitution;

namespace IXVEVO.EnterpriseServices.Settings
{
    /// <summary>
    /// A setting is made up of a key, and a list of one or many values, and an optional description.
    /// </summary>
    public class Setting
    {

        #region Variable declarations

        /// <summary>
        /// Backing fields for Key, Description and Values. The public setters replace null with an
        /// empty string or an empty list, but the constructors assign _name and _description
        /// directly, so either one can still hold null.
        /// </summary>
        private string _name;
        private string _description;
        private List<Value> _values;
        #endregion

        #region Properties

        /// <summary>
        /// The key name of the setting.
        /// </summary>
        public string Key
        {
            get { return _name; }
            set { _name = value ?? string.Empty; }
        }

        /// <summary>
        /// The list of Value objects stored by this setting.
        /// </summary>
        public List<Value> Values
        {
            get { return _values; }
            // A null assignment becomes a new empty list, so once a list has been assigned,
            // readers can call Count without a null check.
            set { _values = value ?? new List<Value>(); }
        }

        /// <summary>
        ///  The default value of this setting. This is the first value entry and this is usually the only value someone is really interested in.
        /// </summary>
        public Value Value
        {
            // When there are no values this returns a new empty Value that is not stored, so
            // changing its Text does not change the setting.
            get { return GetFirstValue(); }
        }

        /// <summary>
        /// Helper property to hold a description of the current setting
        /// </summary>
        public string Description
        {
            get { return _description; }
            set { _description = value ?? string.Empty; }
        }


        /// <summary>
        /// Returns true if this setting contains more than one value.
        /// </summary>
        public virtual bool IsMultiString
        {
            get
            {
                // True only for two or more values. A setting with exactly one value is stored in
                // the registry as a plain string, not as a multi-string.
                if (Values.Count() > 1)
                {
                    return true;
                }

                return false;
            }
        }
        #endregion

        /// <summary>
        /// Builds a constructor for a empty string
        /// </summary>
        /// <param name="key"></param>
        public Setting(string key) : this(key, String.Empty)
        {
        }

        /// <summary>
        /// Constructor that accepts multiple values
        /// </summary>
        /// <param name="key"></param>
        /// <param name="values"></param>
        public Setting(string key, ICollection<Value> values) : this(key, values, string.Empty)
        {
        }

        /// <summary>
        /// Constructor that accepts multiple values and a description
        /// </summary>
        /// <param name="key"></param>
        /// <param name="values"></param>
        /// <param name="description"></param>
        public Setting(string key, ICollection<Value> values, string description)
        {
            // The key and description are stored as given, with no null replacement, unlike the
            // property setters.
            _name = key;
            _description = description;

            // Make sure we have at least one value
            if (values.Count == 0)
            {
                values.Add(new Value(string.Empty));
            }

            // Add all values
            foreach (var value in values)
            {
                AddValue(value);
            }
        }

        /// <summary>
        /// Constructor that accepts a single value Object.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public Setting(string key, Value value) : this(key, value, string.Empty)
        {
        }

        /// <summary>
        /// Constructor that accepts a single value Object and a description
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="description"></param>
        public Setting(string key, Value value, string description)
        {
            _name = key;
            _description = description;
            AddValue(value);
        }

        /// <summary>
        /// Constructor that accepts a key with a single value
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public Setting(string key, string value) : this(key, value, string.Empty)
        {
        }

        /// <summary>
        /// Constructor that accepts a single value and a description.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="description"></param>
        public Setting(string key, string value, string description)
        {
            _name = key;
            _description = description;
            AddValue(new Value(value));
        }

        /// <summary>
        /// Constructor that accepts a key with its values
        /// </summary>
        /// <param name="setting">A setting object</param>
        public Setting(Setting setting)
        {
            // The values are copied one by one, and the description with them, so changing the
            // copy leaves the source setting as it was.
            _name = setting.Key;
            _description = setting.Description;
            _values = setting.Values.Select(v => new Value(v.Name, v.Text)).ToList();
        }

        /// <summary>
        /// Builds a constructor for a empty string
        /// </summary>
        /// <param name="value"></param>
        public virtual void AddValue(Value value)
        {
            // Actually add the object
            if (Values == null)
                Values = new List<Value>();

            Values.Add(value);
        }

        /// <summary>
        /// Returns the first value of the setting. This is the default representation.
        /// </summary>
        /// <returns></returns>
        protected internal virtual Value GetFirstValue()
        {
            // Falls back to a fresh empty value, so callers never get null back from an empty
            // list.
            var value = new Value(string.Empty);
            if (Values.Count > 0)
            {
                value = Values[0];
            }
            return value;
        }

        public override string ToString()
        {
            return Key;
        }
    }

    // A List of Settings with some tweaks
    public class AllSettings : ObjectList<Setting>, ICloneable
    {
        public AllSettings()
        {
        }

        public AllSettings(IEnumerable<Setting> collection)
            : base(collection)
        {
        }

        public AllSettings(int initialSize)
            : base(initialSize)
        {
        }

        /// <summary>
        /// Copies a list by building a new Setting around each entry, with its own values and
        /// description.
        /// </summary>
        public AllSettings(IObjectList<Setting> allSettings)
        {

            //Call base class's Clear() method.
            Clear();

            //Return if the source AllSettings object is null
            if (allSettings == null)
            {
                return;
            }

            //Copy the ToStringSeperator property
            ToStringSeperator = allSettings.ToStringSeperator;

            //Create new Setting reference objects and there by make an exact copy of the source AllSettings object.
            foreach (var setting in allSettings)
            {
                // Add(null) returns without adding anything, so null entries from the source are
                // dropped rather than kept in place.
                if (setting == null)
                {
                    Add(null);
                    continue;
                }

                Add(new Setting(setting));
            }
        }

        /// <summary>
        /// Create an exact mirror copy of this AllSettings instance.
        /// </summary>
        /// <returns>Returns a mirror copy of this instance.</returns>
        public object Clone()
        {
            var allSettingsTemp = new AllSettings();

            allSettingsTemp.ToStringSeperator = ToStringSeperator;

            foreach (var setting in this)
            {
                if (setting == null)
                {
                    allSettingsTemp.Add(null);
                }
                else
                {
                    allSettingsTemp.Add(new Setting(setting));
                }
            }

            return allSettingsTemp;
        }
        /// <summary>
        /// Hides the base Add. Duplicates are found without regard to case, so "Color" is ignored
        /// when "color" already exists. The existing entry wins, and no error is raised.
        /// </summary>
        public void Add(Setting setting)
        {
            // If eh given object is null, just quit
            if (setting == null)
                return;

            // Check if the setting already exists, then there is no need to add it again
            foreach (Setting data in this)
            {
                if (string.Compare(data.Key, setting.Key, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return;
                }
            }

            //Always add a new record at correct place preserving Alphabetical order on the key.
            base.Add(setting);
            // The whole list is sorted again after every insert, so loading n settings does about
            // n sorts.
            base.Sort((a, b) => string.Compare(a.Key.ToLower(), b.Key.ToLower(), StringComparison.Ordinal));
        }

        public void Sort()
        {
            //Sort list Alphabetically based on the setting Key.
            base.Sort((a, b) => string.Compare(a.Key.ToLower(), b.Key.ToLower(), StringComparison.Ordinal));
        }
    }

    public abstract class SettingsBase : ISettingsBase
    {

        /// <summary>
        /// Starts with an empty list so the lookups never see a null AllSettings. A later
        /// assignment to the setter can still set it to null.
        /// </summary>
        protected SettingsBase()
        {
            AllSettings = new AllSettings();
        }

        #region Properties

        /// <summary>
        /// The last exception that occured in the previous operation
        /// </summary>
        public Exception LastException { get; set; }

        private AllSettings _allSettings;
        /// <summary>
        /// The settings operated on by get/set/create objects.
        /// </summary>
        public AllSettings AllSettings
        {
            get { return _allSettings; }
            set { _allSettings = value; }
        }

        /// <summary>
        /// Returns the Product/Application name where the settings is stored, read, and logging is placed
        /// </summary>
        public string ProductTitle
        {
            get { return GetProductName(); }
        }

        /// <summary>
        /// Returns the Company name from the Assembly file version
        /// </summary>
        public string ProductCompany
        {
            get { return GetCompanyName(); }
        }

        #endregion

        #region Overridable Methods

        /// <summary>
        /// Attempts to delete the setting and if it fails, the Exception rises
        /// </summary>
        /// <returns>True upon success or false</returns>
        public virtual bool TryDelete()
        {
            System.Exception ex = null;
            var result = TryDelete(out ex);
            LastException = ex;
            return result;
        }

        /// <summary>
        /// Attempts to delete the setting and if it fails, the Exception rises
        /// </summary>
        /// <param name="ex">Exception</param>
        /// <returns>True or False</returns>
        public virtual bool TryDelete(out Exception ex)
        {
            // Reset first, so a failure from an earlier call is not reported for this one.
            LastException = null;
            ex = LastException;
            try
            {
                Delete();
                return true;
            }
            catch (Exception exception)
            {
                ex = exception;
                LastException = exception;
                return false;
            }
        }

        /// <summary>
        /// Attempts to load all the settings
        /// </summary>
        /// <param name="ex"></param>
        /// <returns>Returns True if it's able to load the app settings, else returns False</returns>
        public virtual bool TryLoad(out Exception ex)
        {
            // Unlike TrySave and TryDelete, this overload does not set LastException.
            try
            {
                Load();
                ex = null;
                return true;
            }
            catch (Exception exception)
            {
                ex = exception;
                return false;
            }
        }

        /// <summary>
        /// Attempts to save the settings to its backend datastore.
        /// </summary>
        /// <returns>True or False</returns>
        public virtual bool TrySave()
        {
            Exception ex = null;
            var result = TrySave(out ex);
            LastException = ex;
            return result;
        }

        /// <summary>
        /// Attempts to save the settings to its backend datastore.
        /// </summary>
        /// <param name="ex">The thrown exception</param>
        /// <returns>True or False</returns>
        public virtual bool TrySave(out Exception ex)
        {
            LastException = null;
            ex = LastException;
            try
            {
                Save();
                return true;
            }
            catch (Exception exception)
            {
                ex = exception;
                LastException = exception;
                return false;
            }
        }

        /// <summary>
        /// Tries to create the backend settings stores without actually loading it.
        /// </summary>
        /// <returns></returns>
        protected internal virtual bool TryCreateStore()
        {
            LastException = null;
            try
            {
                CreateSettingsStore();
                return true;
            }
            catch (Exception exception)
            {
                LastException = exception;
                return false;
            }
        }

        /// <summary>
        /// Tries to create the backend settings stores without actually loading it.
        /// </summary>
        /// <param name="ex">An exception object. Returns null if the operation was successful. Otherwise returns the exception thrown.</param>
        /// <returns>TRUE on success. Otherwise FALSE</returns>
        protected internal virtual bool TryCreateStore(out Exception ex)
        {
            LastException = null;
            try
            {
                CreateSettingsStore();
                ex = null;
                return true;
            }
            catch (Exception exception)
            {
                ex = exception;
                LastException = ex;
                return false;
            }
        }

        /// <summary>
        /// Creates default settings after a delete or when a settings is initially created.
        /// </summary>
        protected internal virtual void CreateDefaultSettings()
        {
        }

        /// <summary>
        /// Creates/Overwrites a setting in the settings.
        /// </summary>
        /// <param name="setting">The setting to create</param>
        public virtual void Create(Setting setting)
        {
            // Validate type
            if (setting == null)
                return;

            // Validate values
            if (setting.Values == null)
                return;

            if (setting.Description == null)
                setting.Description = string.Empty;

            // Settings without a key are dropped without any error, as are null settings and
            // settings whose value list is null.
            if (string.IsNullOrEmpty(setting.Key))
                return;

            Create(setting.Key, setting.Values, setting.Description);
        }

        /// <summary>
        /// Creates/Overwrites a setting in the settings.
        /// </summary>
        /// <param name="key">The key to create it with</param>
        /// <param name="value">The value to create the key</param>
        public virtual void Create(string key, string value)
        {
            Create(key, value, string.Empty);
        }

        /// <summary>
        /// Creates/Overwrites a setting in the settings.
        /// </summary>
        /// <param name="key">The key to create it with</param>
        /// <param name="value">The value to create the key</param>
        /// <param name="description">The description to put with the registry setting</param>
        public virtual void Create(string key, string value, string description)
        {
            Create(key, new List<Value> { new Value(value) }, description);
        }

        /// <summary>
        /// Create a multivalue/multistring setting
        /// </summary>
        /// <param name="key">The key name</param>
        /// <param name="values">A string array of values</param>
        public virtual void Create(string key, List<Value> values)
        {
            Create(key, values, string.Empty);
        }

        /// <summary>
        /// Create a multivalue/multistring setting
        /// </summary>
        /// <param name="key">The key name</param>
        /// <param name="values">A string array of values</param>
        /// <param name="description">A string description</param>
        public virtual void Create(string key, List<Value> values, string description)
        {
            // Leave an existing description in place if one exists and the call does not supply one.
            // I don't like it as much as I would like to but it is the best way to resolve this problem without
            // making another method call - which would require code changes in other places.
            Setting existingSetting = Get(key);
            if (existingSetting != null)
            {
                if (String.IsNullOrEmpty(description))
                {
                    description = existingSetting.Description;
                }
                // The old entry has to go first, because AllSettings.Add ignores keys that already
                // exist.
                Remove(existingSetting.Key); // Without removing, the ADD just fails because it thinks the setting already exists.
            }

            // Add or Replace the setting
            AllSettings.Add(new Setting(key, values, description));
        }

        /// <summary>
        /// Returns true or false depending on whether the value exists for get operations
        /// </summary>
        /// <param name="key">The key to retrieve</param>
        /// <returns>A true or false value</returns>
        public virtual bool TryGet(string key)
        {
            Setting setting = null;

            return TryGet(key, out setting);
        }

        /// <summary>
        /// Gets a key with its default value if not found
        /// </summary>
        /// <param name="key">The key to retrieve</param>
        /// <param name="setting">Returns the setting object if found</param>
        /// <returns>Returns the entire common setting object</returns>
        public virtual bool TryGet(string key, out Setting setting)
        {
            return TryGet(key, out setting, string.Empty);
        }

        /// <summary>
        /// Gets a key with its default value if not found
        /// </summary>
        /// <param name="key">The key to retrieve</param>
        /// <param name="setting">The requested setting object or a default one</param>
        /// <param name="defaultValue">The default value to return in case of not finding thje request setting object</param>
        /// <returns>Returns the entire common setting object</returns>
        public virtual bool TryGet(string key, out Setting setting, string defaultValue)
        {
            // The setting comes back as null, or as a default built from defaultValue. The result
            // is false whenever the key is not stored, even if a default setting was returned.
            LastException = null;
            setting = null;
            try
            {
                // Fail fast if nothing is sent
                if (string.IsNullOrEmpty(key))
                    return false;

                setting = Get(key);

                if (setting != null)
                    return true;
                if (defaultValue != null)
                {
                    // This default exists only in the returned object. It is not added to
                    // AllSettings.
                    setting = new Setting(key, defaultValue);
                }
            }
            catch (Exception ex)
            {
                LastException = ex;
            }
            return false;
        }

        /// <summary>
        /// Gets a key with its value
        /// </summary>
        /// <param name="key">The key to retrieve</param>
        public virtual string GetValue(string key)
        {
            string val = string.Empty;
            Setting setting = null;
            if (TryGet(key, out setting) && (setting != null) && setting.Values.Count > 0)
            {
                val = setting.Value.Text;
            }

            return val;
        }

        /// <summary>
        /// Gets a key's value and creates it with the default value if it doesn't already exist.
        /// </summary>
        /// <param name="key">The key to get the value for</param>
        /// <param name="defaultValue">The value to supply and create if there is no existing key</param>
        public virtual string GetValue(string key, string defaultValue)
        {
            string val = GetValue(key);
            // An empty stored value is treated the same as a missing one, so the key is
            // overwritten with the default.
            if (string.IsNullOrEmpty(val))
            {
                Create(key, defaultValue);
                val = defaultValue;
            }

            return val;
        }



        /// <summary>
        /// Gets a <b>named</b> well-known key's value
        /// </summary>
        /// <param name="key"></param>
        /// <param name="valueName"></param>
        /// <returns></returns>
        public virtual string GetNamedValue(string key, string valueName)
        {
            var val = string.Empty;
            Setting setting = null;
            if (TryGet(key, out setting) && (setting != null))
            {
                if (setting.Values.Count > 0)
                {
                    foreach (var sett in setting.Values)
                    {
                        // When more than one value has the same name, the last match wins. Names
                        // are compared exactly.
                        if (sett.Name == valueName)
                        {
                            val = sett.Text;
                        }
                    }
                }
            }

            return val;
        }

        /// <summary>
        /// Gets a multi-valued/string setting and returns as a generic list of strings
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public virtual List<string> GetValues(string key)
        {
            var val = new List<string>();
            Setting setting = null;
            if (TryGet(key, out setting) && (setting != null))
            {
                if (setting.Values.Count > 0)
                {
                    foreach (var sett in setting.Values)
                    {
                        val.Add(sett.Text);
                    }
                }
            }

            return val;
        }

        /// <summary>
        /// Gets a key from the repository
        /// </summary>
        /// <param name="key">The key to retrieve</param>
        /// <returns>Return the Setting as an object, or null if it is not found</returns>
        public virtual Setting Get(string key)
        {
            Setting foundSetting = null;

            // The key matches without regard to case, as AllSettings.Add keeps keys unique that
            // way. SingleOrDefault throws if two entries match, and a null entry in the list would
            // throw here as well.
            foundSetting = AllSettings.Where(q => string.Equals(q.Key, key, StringComparison.OrdinalIgnoreCase)).SingleOrDefault();

            // Try to evaluate any substitution values
            if (SubstitutionEngine != null && foundSetting != null)
            {
                // Substitution fills a copy, so the stored values keep their placeholders and a
                // later Save stores them as they were.
                foundSetting = new Setting(foundSetting);
                for (var i = 0; i < foundSetting.Values.Count; i++)
                {
                    foundSetting.Values[i].Text = SubstitutionEngine.Substitute(foundSetting.Values[i].Text, 5);
                }
            }

            return foundSetting;
        }

        /// <summary>
        /// Removes a setting from the loaded settings.
        /// </summary>
        /// <param name="key"></param>
        public virtual void Remove(string key)
        {
            Setting foundSetting = Get(key);

            // Get hands back a copy when a substitution engine is set, so the stored entry is
            // removed by its key.
            if (foundSetting != null)
            {
                AllSettings.RemoveAll(q => q.Key == foundSetting.Key);
            }
        }

        #endregion

        /// <summary>
        /// Gets the string GetCompanyName of your application from the assembly file version of the application
        /// running this class.
        /// </summary>
        /// <returns>Your Application's Company Name</returns>
        [SecurityPermissionAttribute(SecurityAction.Demand)]
        protected internal virtual string GetCompanyName()
        {
            try
            {
                // Any failure, for example no entry assembly, falls through to the fixed vendor
                // name below.
                return FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).CompanyName;
            }
            catch
            {
            }
            return "Sample Vendor Inc";
        }

        /// <summary>
        /// Returns the ProductName property of the assembly file version of the EXE or DLL calling this method
        /// </summary>
        /// <returns>A string</returns>
        [SecurityPermissionAttribute(SecurityAction.Demand)]
        protected internal virtual string GetProductName()
        {
            var productName = string.Empty;

            // The product name is tried from the entry assembly first, then the calling assembly,
            // then the executing assembly. The first one that is not empty is used.
            try
            {
                productName = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductName;
            }
            catch
            {
                // Ignore exception
            }

            if (string.IsNullOrEmpty(productName))
            {
                try
                {
                    productName = FileVersionInfo.GetVersionInfo(Assembly.GetCallingAssembly().Location).ProductName;
                }
                catch
                {
                    // Ignore exception
                }
            }

            if (string.IsNullOrEmpty(productName))
            {
                try
                {
                    productName = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductName;
                }
                catch
                {
                    // Ignore exception
                }
            }

            if (string.IsNullOrEmpty(productName))
            {
                productName = "Undefined Product";
            }

            return productName;
        }

        public VariableSubstitutor SubstitutionEngine { get; set; }

        #region Abstract Methods

        /// <summary>
        /// Creates the specified storage for the settings.
        /// </summary>
        protected abstract void CreateSettingsStore();

        /// <summary>
        /// Remove the whole settings store
        /// </summary>
        public abstract void Delete();

        /// <summary>
        /// Loads all the settings in the store into this class's properties
        /// Meaning, every app setting will be stored in the AppConfig properties.
        /// </summary>
        public abstract void Load();

        /// <summary>
        /// Flushes/Executes all the changes made to the properties into the actual store.
        /// </summary>
        public abstract void Save();

        #endregion
    }

}
