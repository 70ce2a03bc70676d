using System;
using System.Collections.Generic;

namespace AlneRio.INI
{
    /// <summary>
    /// Plain copy of an INIContent's data, made by INIContent.ToINIUnity.
    /// </summary>
    public class INIUnity
    {
        /// <summary>
        /// Dictionary containing the names and values of every content, keyed by its section.ID path.
        /// </summary>
        public Dictionary<string, string> elements;
        /// <summary>
        /// States whether the copied INIContent was loaded.
        /// </summary>
        public bool loaded;

        public INIUnity()
        {
        }
    }
}
