/*
 * Lanbero.Library.IniFiles: reads an INI file ("[Section]" lines, then "Key=Value" lines). Like the
 * Windows profile functions, every call reads the file anew; section and key names match without
 * regard to case, and a missing file or section reads as empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Lanbero.Library.IniFiles
{
    public class IniFile
    {
        private readonly string _FileName;

        public IniFile(string fileName)
        {
            _FileName = fileName;
        }

        /// <summary>The value, or null where the file, section or key is missing.</summary>
        public object GetEntryValue(string section, string entry)
        {
            string value;
            return ReadSection(section).TryGetValue(entry, out value) ? value : null;
        }

        public string GetEntryValueWithDefault(string section, string entry, string defaultValue)
        {
            return (string)GetEntryValue(section, entry) ?? defaultValue;
        }

        /// <summary>The keys of a section in file order; empty where the section is missing.</summary>
        public string[] GetEntryNames(string section)
        {
            return ReadSection(section).Keys.ToArray();
        }

        private Dictionary<string, string> ReadSection(string section)
        {
            var entries = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (!File.Exists(_FileName))
            {
                return entries;
            }
            bool inSection = false;
            // ReadAllLines detects a byte order mark (UTF-8 or UTF-16).
            foreach (string rawLine in File.ReadAllLines(_FileName))
            {
                string line = rawLine.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                int equals = line.IndexOf('=');
                if (inSection && equals > 0 && !line.StartsWith(";"))
                {
                    string key = line.Substring(0, equals).Trim();
                    if (!entries.ContainsKey(key))
                    {
                        entries.Add(key, line.Substring(equals + 1).Trim());
                    }
                }
            }
            return entries;
        }
    }
}
