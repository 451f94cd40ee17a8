/*
 * Keeps settings in config.ini beside the executable, loading and rewriting the whole file on
 * every call. Read and Write each load all lines, find the key with FindKey under one shared lock,
 * and Write saves the full list back as UTF-8, so nothing is cached between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Util
{
    /// <summary>
    /// Reads and writes the client's settings file (config.ini next to the exe) as plain
    /// "[section]" and "key=value" lines.
    /// </summary>
    public class INIHelper
    {
        static readonly string FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.ini");
        /// <summary>
        /// Serialises Read and Write within this process, so one write's load-edit-save cycle is
        /// not interleaved with another call.
        /// </summary>
        static readonly object locker = new object();

        public static string Read(string section, string key)
        {
            lock (locker)
            {
                List<string> lines = Load();
                int index = FindKey(lines, section, key);
                return index < 0 ? string.Empty : lines[index].Substring(lines[index].IndexOf('=') + 1).Trim();
            }
        }

        public static void Write(string section, string key, string value)
        {
            lock (locker)
            {
                List<string> lines = Load();
                int index = FindKey(lines, section, key);
                if (index >= 0)
                {
                    // The existing line is replaced whole, so any spacing it had around the key or
                    // value is lost.
                    lines[index] = key + "=" + value;
                }
                else
                {
                    int start = lines.FindIndex(x => x.Trim() == "[" + section + "]");
                    if (start < 0)
                    {
                        lines.Add("[" + section + "]");
                        start = lines.Count - 1;
                    }
                    // A new key goes straight after its section header; a missing section is first
                    // appended as a header at the end of the file.
                    lines.Insert(start + 1, key + "=" + value);
                }
                File.WriteAllLines(FileName, lines, Encoding.UTF8);
            }
        }

        static List<string> Load()
        {
            return File.Exists(FileName) ? File.ReadAllLines(FileName, Encoding.UTF8).ToList() : new List<string>();
        }

        /// <summary>
        /// Index of the key's line inside the section, or -1.
        /// </summary>
        static int FindKey(List<string> lines, string section, string key)
        {
            bool inSection = false;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    // Each header line resets the state, so keys match only under their own
                    // section and keys above the first header are never found; among duplicates
                    // the first one wins.
                    inSection = line == "[" + section + "]";
                }
                else if (inSection && line.IndexOf('=') > 0 && line.Substring(0, line.IndexOf('=')).Trim() == key)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
