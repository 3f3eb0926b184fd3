/*
 * Reads an ini file once, in the constructor, into a case-insensitive map of sections, each
 * holding case-insensitive key/value pairs, so lookups never touch the file. GetKeyValue looks up
 * one value with a fallback. GetKeyValuePairs reads a file afresh and returns one whole section.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace MySystem
{
    /// <summary>
    /// Managed ini reader. Sections and keys ignore case; lines starting with ';' or '#' are
    /// comments; the first occurrence of a key in a section wins.
    /// </summary>
    public class MyIni
    {
        private readonly Dictionary<string, Dictionary<string, string>> m_Sections =
            new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// A missing or unreadable file reads as empty.
        /// </summary>
        public MyIni(string path)
        {
            string[] lines;
            try
            {
                lines = File.ReadAllLines(path);
            }
            catch
            {
                return;
            }

            // Stays null until the first section header, so key lines above it are ignored.
            Dictionary<string, string> section = null;
            foreach (string rawLine in lines)
            {
                string line = rawLine.Trim();
                if (line.Length == 0 || line[0] == ';' || line[0] == '#')
                {
                    continue;
                }
                if (line[0] == '[' && line[line.Length - 1] == ']')
                {
                    string name = line.Substring(1, line.Length - 2).Trim();
                    // A section that appears twice is merged into the first one, and the
                    // first-wins rule holds across both.
                    if (!m_Sections.TryGetValue(name, out section))
                    {
                        section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        m_Sections.Add(name, section);
                    }
                    continue;
                }
                int index = line.IndexOf('=');
                // Lines without '=' or with nothing before it are ignored. Only the first '='
                // splits: "ip = a=b" gives key "ip" and value "a=b". A ';' after a value stays
                // part of it.
                if (section != null && index > 0)
                {
                    string key = line.Substring(0, index).Trim();
                    if (!section.ContainsKey(key))
                    {
                        section.Add(key, line.Substring(index + 1).Trim());
                    }
                }
            }
        }

        public string GetKeyValue(string section, string key, string defaultValue)
        {
            Dictionary<string, string> pairs;
            string value;
            // Neither section nor key may be null, since the dictionaries throw on a null key.
            if (m_Sections.TryGetValue(section, out pairs) && pairs.TryGetValue(key, out value))
            {
                return value;
            }
            return defaultValue;
        }

        /// <summary>
        /// Every key of the section, or an empty dictionary; keys ignore case.
        /// </summary>
        public static Dictionary<string, string> GetKeyValuePairs(string path, string section)
        {
            Dictionary<string, string> pairs;
            // Each call reads the file again, and the returned dictionary belongs to the caller
            // alone.
            if (new MyIni(path).m_Sections.TryGetValue(section, out pairs))
            {
                return pairs;
            }
            return new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }
    }
}
