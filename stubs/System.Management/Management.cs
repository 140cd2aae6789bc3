// Stand-in for Windows Management Instrumentation, a Windows service these machines lack. It holds
// only what the settings library calls: a searcher that answers "SELECT * FROM <class>" for the
// computer and its operating system with one object whose properties are read from this machine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Management
{
    public class ManagementObjectSearcher : IDisposable
    {
        /// <summary>
        /// Each class's properties, read from this machine only when asked.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, Func<object>>> Classes =
            new Dictionary<string, Dictionary<string, Func<object>>>(StringComparer.OrdinalIgnoreCase)
            {
                { "Win32_ComputerSystem", new Dictionary<string, Func<object>>(StringComparer.OrdinalIgnoreCase)
                    {
                        { "Name", () => Environment.MachineName },
                        { "NumberOfProcessors", () => Environment.ProcessorCount },
                        { "UserName", () => Environment.UserName }
                    } },
                { "Win32_OperatingSystem", new Dictionary<string, Func<object>>(StringComparer.OrdinalIgnoreCase)
                    {
                        { "Caption", () => ReadOsRelease("PRETTY_NAME") },
                        { "Version", () => Environment.OSVersion.Version.ToString() },
                        { "CSName", () => Environment.MachineName }
                    } }
            };

        private readonly string m_className;

        public ManagementObjectSearcher(string scope, string queryString)
        {
            string[] words = queryString.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            int from = Array.FindIndex(words, w => w.Equals("FROM", StringComparison.OrdinalIgnoreCase));
            m_className = from >= 0 && from + 1 < words.Length ? words[from + 1] : string.Empty;
        }

        /// <summary>
        /// One object for a known class, none for any other.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            Dictionary<string, Func<object>> properties;
            List<ManagementBaseObject> objects = new List<ManagementBaseObject>();

            if (Classes.TryGetValue(m_className, out properties))
                objects.Add(new ManagementObject(properties));

            return new ManagementObjectCollection(objects);
        }

        public void Dispose()
        {
        }

        private static string ReadOsRelease(string key)
        {
            string line = File.ReadAllLines("/etc/os-release").FirstOrDefault(l => l.StartsWith(key + "="));
            return line == null ? string.Empty : line.Substring(key.Length + 1).Trim('"');
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementBaseObject> m_objects;

        internal ManagementObjectCollection(List<ManagementBaseObject> objects)
        {
            m_objects = objects;
        }

        public IEnumerator GetEnumerator()
        {
            return m_objects.GetEnumerator();
        }
    }

    public class ManagementBaseObject : IDisposable
    {
        private readonly Dictionary<string, Func<object>> m_properties;

        internal ManagementBaseObject(Dictionary<string, Func<object>> properties)
        {
            m_properties = properties;
        }

        /// <summary>
        /// Throws a ManagementException ("Not found") for a property the class does not have.
        /// </summary>
        public object GetPropertyValue(string propertyName)
        {
            Func<object> read;

            if (!m_properties.TryGetValue(propertyName, out read))
                throw new ManagementException("Not found");

            return read();
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        internal ManagementObject(Dictionary<string, Func<object>> properties)
            : base(properties)
        {
        }
    }

    public class ManagementException : SystemException
    {
        public ManagementException(string message)
            : base(message)
        {
        }
    }
}
