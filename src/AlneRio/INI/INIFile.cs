using System;
using System.Collections.Generic;

namespace AlneRio.INI
{
    /// <summary>
    /// Reads the lines of an INI file into an INIContent.
    /// </summary>
    public class INIFile
    {
        /// <summary>
        /// Parses the lines of an INI file into a new INIContent.
        /// </summary>
        /// <param name='lines'>The lines of the file, one entry per line.</param>
        /// <returns>An INIContent holding every "key=value" entry under its section.</returns>
        public static INIContent ParseFile(string[] lines)
        {
            INIContent content = new INIContent();

            if (lines == null)
                return content;

            // Entries before the first header belong to no section and are stored as ".key",
            // which is what INIContent's section-less getters read.
            string section = String.Empty;

            foreach (string rawLine in lines)
            {
                if (rawLine == null)
                    continue;

                string line = rawLine.Trim();

                // Blank lines and comment lines are skipped.
                if (line.Length == 0 || line.StartsWith(";") || line.StartsWith("#"))
                    continue;

                // "[Scene-01.01]" starts a new section; the name inside is trimmed.
                if (line.StartsWith("["))
                {
                    int close = line.IndexOf(']');
                    if (close > 0)
                        section = line.Substring(1, close - 1).Trim();
                    continue;
                }

                // "key=value" splits at the first '=', so a value may itself contain '='.
                // Lines without '=' or with an empty key are ignored.
                int separator = line.IndexOf('=');
                if (separator <= 0)
                    continue;

                string ID = line.Substring(0, separator).Trim();
                string value = line.Substring(separator + 1).Trim();

                if (ID.Length == 0)
                    continue;

                // Change stores the entry under "section.ID"; a repeated key keeps the last value.
                content.Change(ID, value, section);
            }

            return content;
        }
    }
}
