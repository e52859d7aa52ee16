/*
 * Reads and writes single key values in INI text files by scanning lines directly, and splits a
 * 16-bit value into bit strings. Section and key names are compared exactly and case-sensitively
 * after trimming.
 */
using System;
using System.IO;

namespace Common
{
    /// <summary>
    /// INI文件读写
    /// </summary>
    public class ClassINI
    {
        public static string IniReadValue(string section, string key, string path)
        {
            // A missing file, section or key all give "", which looks the same as a key that is
            // present but empty.
            if (!File.Exists(path))
            {
                return "";
            }
            string current = null;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    // Each header changes the current section, so keys match only up to the next
                    // header, and the first matching line wins.
                    current = line.Substring(1, line.Length - 2).Trim();
                }
                else if (current == section && line.Contains("="))
                {
                    int eq = line.IndexOf('=');
                    if (line.Substring(0, eq).Trim() == key)
                    {
                        return line.Substring(eq + 1).Trim();
                    }
                }
            }
            return "";
        }

        public static void IniWriteValue(string section, string key, string value, string path)
        {
            var lines = new System.Collections.Generic.List<string>(File.Exists(path) ? File.ReadAllLines(path) : new string[0]);
            string current = null;
            int sectionEnd = -1;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = line.Substring(1, line.Length - 2).Trim();
                    // With a repeated section name, a new key goes after the last non-blank line
                    // of the last such section.
                    if (current == section) sectionEnd = i + 1;
                }
                else if (current == section)
                {
                    if (line.Contains("=") && line.Substring(0, line.IndexOf('=')).Trim() == key)
                    {
                        // The whole line is rewritten as key=value without spaces.
                        lines[i] = key + "=" + value;
                        File.WriteAllLines(path, lines.ToArray());
                        return;
                    }
                    if (line.Length > 0) sectionEnd = i + 1;
                }
            }
            if (sectionEnd < 0)
            {
                // A missing section is appended at the end, with the key right after it.
                lines.Add("[" + section + "]");
                sectionEnd = lines.Count;
            }
            lines.Insert(sectionEnd, key + "=" + value);
            File.WriteAllLines(path, lines.ToArray());
        }

        //16位数转成二进制位，[0]为最低位
        public static string[] Int16ToBinary(int value)
        {
            string[] bits = new string[16];
            for (int i = 0; i < 16; i++)
            {
                // Shifting bit i down to position 0 means 5 gives "1","0","1" followed by zeros;
                // bits above 15 are ignored.
                bits[i] = ((value >> i) & 1).ToString();
            }
            return bits;
        }
    }
}
