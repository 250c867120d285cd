using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;

namespace NetWiCoLib
{
    /// <summary>
    /// An ini file held in memory: [section] lines and key=value lines under them, in file order.
    /// Names are matched in any case; lines starting with ';' or '#' are comments.
    /// </summary>
    public class TA_INIDocument
    {
        private OrderedDictionary sections = new OrderedDictionary(StringComparer.OrdinalIgnoreCase);

        public TA_INIDocument(string path)
        {
            OrderedDictionary section = null;
            foreach (string rawLine in File.ReadAllLines(path))
            {
                string line = rawLine.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                    section = GetSection(line.Substring(1, line.Length - 2).Trim());
                else if (section != null && line.Contains("=") && !line.StartsWith(";") && !line.StartsWith("#"))
                {
                    int pos = line.IndexOf('=');
                    section[line.Substring(0, pos).Trim()] = line.Substring(pos + 1).Trim();
                }
            }
        }

        /// <summary>
        /// The names of the file's sections, in file order.
        /// </summary>
        public IEnumerable<string> Sections
        {
            get
            {
                return sections.Keys.Cast<string>();
            }
        }

        /// <summary>
        /// The key's value converted to T (an enum by its name); defaultValue when the section or
        /// key is missing. A value that does not convert throws FormatException or ArgumentException.
        /// </summary>
        public T GetValue<T>(string section, string key, T defaultValue)
        {
            OrderedDictionary keys = sections[section] as OrderedDictionary;
            if (keys == null || !keys.Contains(key))
                return defaultValue;

            string value = (string)keys[key];
            if (typeof(T).IsEnum)
            {
                if (!Enum.IsDefined(typeof(T), value))
                    throw new ArgumentException(value);
                return (T)Enum.Parse(typeof(T), value);
            }
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sets the key's value, adding the key or the section where missing.
        /// </summary>
        public void SetValue(string section, string key, object value)
        {
            GetSection(section)[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Writes every section and key to the file.
        /// </summary>
        public void Save(string path)
        {
            List<string> lines = new List<string>();
            foreach (string name in Sections)
            {
                lines.Add(String.Format("[{0}]", name));
                OrderedDictionary keys = (OrderedDictionary)sections[name];
                foreach (string key in keys.Keys)
                    lines.Add(String.Format("{0}={1}", key, keys[key]));
            }
            File.WriteAllLines(path, lines);
        }

        private OrderedDictionary GetSection(string name)
        {
            if (!sections.Contains(name))
                sections.Add(name, new OrderedDictionary(StringComparer.OrdinalIgnoreCase));
            return (OrderedDictionary)sections[name];
        }
    }
}
