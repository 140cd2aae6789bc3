/*
 * Implements the settings interface as a pass-through: every property and method here forwards to
 * the SettingsBase held in Factory. Keys, values, descriptions, the last error and the
 * substitution engine all live on that one object, so several wrappers sharing a factory see the
 * same data. Factory must be set before any member is used, or the call throws a
 * NullReferenceException. Subclasses can override any member to change one operation while the
 * rest still reach the factory.
 */
using System;
using System.Collections.Generic;

namespace IXVEVO.EnterpriseServices.Settings
{
    public abstract class SettingsIO : ISettingsBase
    {
        /// <summary>
        /// Holds the store that does the real work; null until Factory is assigned.
        /// </summary>
        private SettingsBase _factory;

        public virtual SettingsBase Factory
        {
            get { return _factory; }
            set { _factory = value; }
        }

        #region ISettingsBase Members

        #region Properties

        /// <summary>
        /// Reads and writes the factory's own property, so an error recorded by a Try call made
        /// through this wrapper shows up here and on the factory alike.
        /// </summary>
        public Exception LastException
        {
            get { return Factory.LastException; }
            set { Factory.LastException = value; }
        }

        /// <summary>
        /// Assigning a list replaces the factory's list, which its Get, Create, Load and Save calls
        /// then use.
        /// </summary>
        public AllSettings AllSettings
        {
            get { return Factory.AllSettings; }
            set { Factory.AllSettings = value; }
        }

        public string ProductTitle
        {
            get { return Factory.ProductTitle; }
        }

        public string ProductCompany
        {
            get { return Factory.ProductCompany; }
        }

        public Substitution.VariableSubstitutor SubstitutionEngine
        {
            get { return Factory.SubstitutionEngine; }
            set { Factory.SubstitutionEngine = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Only the key and values are forwarded, so the setting's description is dropped and the
        /// factory keeps any description already stored for that key. A null setting throws here
        /// instead of being ignored as the factory's Create(Setting) does.
        /// </summary>
        public virtual void Create(Setting setting)
        {
            Factory.Create(setting.Key, setting.Values);
        }

        public virtual void Create(string key, string value)
        {
            // An empty description tells the factory to keep the description of an existing
            // setting with this key.
            Factory.Create(key, value ,"");
        }

        public virtual void Create(string key, string value, string description)
        {
            Factory.Create(key, value, description);
        }

        public virtual void Create(string key, List<Value> values)
        {
            Factory.Create(key, values);
        }

        public virtual void Create(string key, List<Value> values, string description)
        {
            Factory.Create(key, values, description);
        }

        public virtual void Delete()
        {
            Factory.Delete();
        }

        public virtual Setting Get(string key)
        {
            return Factory.Get(key);
        }

        public virtual string GetNamedValue(string key, string valueName)
        {
            return Factory.GetNamedValue(key, valueName);
        }

        public virtual string GetValue(string key)
        {
            return Factory.GetValue(key);
        }

        public virtual string GetValue(string key, string defaultValue)
        {
            return Factory.GetValue(key, defaultValue);
        }

        public virtual List<string> GetValues(string key)
        {
            return Factory.GetValues(key);
        }

        public virtual void Load()
        {
            Factory.Load();
        }

        public virtual void Remove(string key)
        {
            Factory.Remove(key);
        }

        public virtual void Save()
        {
            Factory.Save();
        }

        protected internal virtual bool TryCreateStore()
        {
            return Factory.TryCreateStore();
        }

        protected internal virtual bool TryCreateStore(out Exception ex)
        {
            return Factory.TryCreateStore(out ex);
        }
        public virtual bool TryDelete()
        {
            return Factory.TryDelete();
        }

        public virtual bool TryDelete(out Exception ex)
        {
            return Factory.TryDelete(out ex);
        }

        public virtual bool TryGet(string key)
        {
            return Factory.TryGet(key);
        }

        public virtual bool TryGet(string key, out Setting setting)
        {
            return Factory.TryGet(key, out setting);
        }

        /// <summary>
        /// The factory returns false when the key is missing, even though it still fills setting
        /// with a new one built from defaultValue.
        /// </summary>
        public virtual bool TryGet(string key, out Setting setting, string defaultValue)
        {
            return Factory.TryGet(key, out setting, defaultValue);
        }

        public virtual bool TryLoad(out Exception ex)
        {
            return Factory.TryLoad(out ex);
        }

        public virtual bool TrySave()
        {
            return Factory.TrySave();
        }

        public virtual bool TrySave(out Exception ex)
        {
            return Factory.TrySave(out ex);
        }

        #endregion

        #endregion
    }
}
