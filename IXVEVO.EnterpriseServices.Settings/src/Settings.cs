/*
 * Declares the shared shapes of the settings library: a storage kind enum, a name-and-text pair,
 * the settings contract, and a list interface with an extra ToStringSeperator property. That list
 * interface is declared twice, once in the Substitution namespace and once in the enclosing one.
 * Value keeps its name and text non-null through its setters and falls back to the name "value"
 * when built without one. The contract pairs most operations with Try forms that return a Boolean;
 * TryDelete, TryLoad and TrySave also have overloads that hand back an Exception through an out
 * parameter.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Security;
using System.Security.Permissions;
using System.Security.Principal;
using System.IO.Compression;
using System.Management;
using IXVEVO.EnterpriseServices.Settings.Substitution;

#region "Namespace"

namespace IXVEVO.EnterpriseServices.Settings
{
    #region "Enumerations"

    public enum StorageType
    {
        REGISTRY,
        XML
    }

    #endregion "Enumerations"

    #region "Value"

    public class Value
    {
        public virtual String Name
        {
            get { return _name; }
            set { _name = value ?? String.Empty; }
        }

        public virtual String Text
        {
            get { return _value; }
            set { _value = value ?? String.Empty; }
        }

        public override string ToString()
        {
            return Text;
        }

        public Value(String text) : this(string.Empty, text)
        {
        }

        private String _name = String.Empty, _value = String.Empty;

        /// <summary>
        /// Writes the fields directly, so the setters' null-to-empty rule does not apply here: a
        /// null text stays null, and ToString then returns null. A null or empty name becomes
        /// "value", so Value("x") ends up named "value" with text "x".
        /// </summary>
        public Value(String name, String text)
        {
            _name = name;
            _value = text;

            if (string.IsNullOrEmpty(_name))
            {
                _name = "value";
            }
        }
    }

    #endregion "Value"

    #region "ISettingsBase"

    public interface ISettingsBase
    {
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Get", Justification = "This is a shared accessor to retrieving a setting. Not used by other languages.")]
        Setting Get(String key);

        #region "Properties"

        AllSettings AllSettings { get; set; }

        Exception LastException { get; set; }

        String ProductCompany { get; }

        String ProductTitle { get; }

        #endregion "Properties"

        #region "Methods"

        void Create(String key, String value);

        void Create(String key, String value, String description);

        void Create(String key, List<Value> values);

        void Create(String key, List<Value> values, String description);

        void Delete();

        String GetNamedValue(String key, String valueName);

        String GetValue(String key);

        String GetValue(String key, String defaultValue);

        List<String> GetValues(String key);

        void Load();

        void Remove(String key);

        void Save();

        Boolean TryDelete();

        Boolean TryDelete(out Exception ex);

        Boolean TryGet(String key);

        Boolean TryGet(String key, out Setting setting);

        Boolean TryGet(String key, out Setting setting, String defaultValue);

        Boolean TryLoad(out Exception ex);

        Boolean TrySave();

        Boolean TrySave(out Exception ex);

        #endregion "Methods"
    }

    #endregion "ISettingsBase"

    #region "IObjectList"

    namespace Substitution
    {
        /// <summary>
        /// This is a distinct type from the IObjectList in the enclosing namespace even though both
        /// have the same shape, so one cannot be passed where the other is expected.
        /// </summary>
        public interface IObjectList<T> : IList<T>
        {
            string ToStringSeperator { get; set; }
        }
    }

    public interface IObjectList<T> : IList<T>
    {
        string ToStringSeperator { get; set; }
    }

    #endregion "IObjectList"
}

#endregion "Namespace"
