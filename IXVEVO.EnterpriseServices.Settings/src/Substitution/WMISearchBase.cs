/*
 * Reads one property from the first instance that a WMI query returns. The constructor builds the
 * query from the runtime type name, so a subclass such as Win32_OperatingSystem needs no code of
 * its own to select that WMI class in root\CIMV2. TryGetProperty wraps GetProperty and turns any
 * exception into false plus an out Exception. VariableSubstitutor calls it through reflection.
 */
using System;
using System.Management;

namespace IXVEVO.EnterpriseServices.Settings.Substitution
{
    public abstract class WMISearchBase
    {
        public virtual string Query { get; set; }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming","CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Namespace", Justification = "Member is extensively implemented elsewhere. Other languages are not supported.")]
        public virtual string Namespace { get; set; }

        public virtual String Name { get { return _name; } private set{ _name = value; } }

        private String _name = String.Empty;

        protected WMISearchBase()
        {
            // GetType() gives the concrete subclass, so Name is, for example,
            // "Win32_ComputerSystem" and Query is "SELECT * FROM Win32_ComputerSystem". Renaming a
            // subclass therefore changes the WMI class it queries.
            Name = GetType().Name;
            Query = "SELECT * FROM " + Name;
            Namespace = @"root\CIMV2";
        }

        public virtual Boolean TryGetProperty(String name, out String value)
        {
            Exception ex;
            return TryGetProperty(name, out value, out ex);
        }

        /// <summary>
        /// Any exception from GetProperty is caught and handed back through the out parameter, with
        /// the result left false.
        /// </summary>
        public virtual Boolean TryGetProperty(String name, out String value, out Exception exception)
        {
            Boolean result = false;
            exception = null;
            value = String.Empty;
            try
            {
                result = GetProperty(name, out value);
            }
            catch(Exception exc)
            {
                exception = exc;
            }
            return result;
        }

        /// <summary>
        /// An empty or null name returns false without querying. Only the first result is read, and
        /// a query with no results also gives false. A property whose value is null makes ToString
        /// throw, and that exception reaches the caller after Query has been restored.
        /// </summary>
        public virtual bool GetProperty(string name, out string value)
        {
            Boolean result = false;
            value = String.Empty;

            if(String.IsNullOrEmpty(name))
            {
                return result;
            }

            using (var s = new ManagementObjectSearcher(Namespace, Query))
            {
                foreach (ManagementBaseObject o in s.Get())
                {
                    // Query is temporarily rewritten to select only this property and then put
                    // back before the break, even when reading the property throws. This edit
                    // happens after the searcher has already run, so the search itself always uses
                    // the unmodified Query.
                    Query = Query.Replace("SELECT *", "SELECT " + name);

                    using (var m = (ManagementObject)o)
                    {
                        try
                        {
                            value = m.GetPropertyValue(name).ToString();
                            result = true;
                        }
                        finally
                        {
                            Query = Query.Replace("SELECT " + name, "SELECT *");
                        }

                        break;
                    }
                }
            }
            return result;
        }

        public override String ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// Relies entirely on the base constructor, and its type name is the WMI class that gets
    /// queried.
    /// </summary>
    public class Win32_ComputerSystem : WMISearchBase
    {
        public Win32_ComputerSystem()
        {
        }
    }

    public class Win32_OperatingSystem : WMISearchBase
    {
        public Win32_OperatingSystem()
        {
        }
    }
}
