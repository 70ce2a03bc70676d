using System;
using System.Collections.Generic;
using UnityEngine;

namespace AlneRio.INI
{
    /// <summary>
    /// Object used to store Elements from an INI file. See INIReader for Documentation.
    /// </summary>
    public class INIContent
    {
        /// <summary>
        /// States whether the INIContent is currently loaded or not.
        /// </summary>
        bool loaded = false;
        /// <summary>
        /// Dictionary containing the names and values of every content in the INI file. The key of each element is its section.ID path.
        /// </summary>
        public Dictionary<string, string> elements = new Dictionary<string, string>();

        /// <summary>
        /// Gets a value indicating whether this instance of INIContent is currently loaded.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is loaded; otherwise, <c>false</c>.
        /// </value>
        public bool isLoaded
        {
            get { return loaded; }
        }

        /// <summary>
        /// Clears the content of the INIContent.
        /// </summary>
        public void Clear()
        {
            // Empties the same dictionary instance, so an INIUnity made by ToINIUnity loses its
            // elements too.
            elements.Clear();
            loaded = false;
        }


        /* Obtain Element Methods */
        private string Get(string ID, string section)
        {
            string val;

            // Entries are keyed "section.ID"; a sectionless entry is ".ID", and a null section
            // formats the same as an empty one. Dots inside names can collide: section "a.b" with
            // ID "c" and section "a" with ID "b.c" share the key "a.b.c".
            if (!elements.TryGetValue(String.Format("{0}.{1}", section, ID), out val))
                val = null;

            // Null means the key is absent or the stored value is itself null.
            return val;
        }

        /// <summary>
        /// Gets a paraemter value from the INIContent.
        /// </summary>
        /// <param name='ID'>The ID or the title of the parameter.</param>
        public string GetString(string ID)
        {
            // Reads the sectionless entry ".ID"; a missing key yields an empty string, not null.
            return GetString(ID, String.Empty, String.Empty);
        }
        /// <summary>
        /// Gets a paraemter value from the INIContent.
        /// </summary>
        /// <param name='ID'>The ID or the title of the parameter.</param>
        /// <param name='section'>The section of the parameter.</param>
        public string GetString(string ID, string section)
        {
            return GetString(ID, section, String.Empty);
        }
        /// <summary>
        /// Gets a paraemter value from the INIContent.
        /// </summary>
        /// <param name='ID'>The ID or the title of the parameter.</param>
        /// <param name='section'>The section of the parameter.</param>
        /// <param name='defaultValue'>The default value, if it can't be found.</param>
        public string GetString(string ID, string section, string defaultValue)
        {
            string val = Get(ID, section);
            // A stored null value also falls back to the default.
            if (val == null)
                val = defaultValue;
            return val;
        }

        /// <summary>
        /// Gets a paraemter value from the INIContent.
        /// </summary>
        /// <param name='ID'>The ID or the title of the parameter.</param>
        public float GetFloat(string ID)
        {
            // A missing key reads as 0.
            return GetFloat(ID, String.Empty, 0);
        }
        /// <summary>
        /// Gets a paraemter value from the INIContent.
        /// </summary>
        /// <param name='ID'>The ID or the title of the parameter.</param>
        /// <param name='section'>The section of the parameter.</param>
        public float GetFloat(string ID, string section)
        {
            return GetFloat(ID, section, 0);
        }
        /// <summary>
        /// Gets a paraemter value from the INIContent.
        /// </summary>
        /// <param name='ID'>The ID or the title of the parameter.</param>
        /// <param name='section'>The section of the parameter.</param>
        /// <param name='defaultValue'>The default value, if it can't be found.</param>
        public float GetFloat(string ID, string section, float defaultValue)
        {
            string val;
            if (elements.TryGetValue(String.Format("{0}.{1}", section, ID), out val))
            {
                try
                {
                    // Parsing follows the current culture, as does the float.ToString in Change,
                    // so text written with another decimal separator may fail to parse.
                    defaultValue = float.Parse(val);
                }
                catch (System.Exception)
                {

                }
            }
            return defaultValue;
        }


        /// <summary>
        /// Gets a paraemter value from the INIContent.
        /// </summary>
        /// <param name='ID'>The ID or the title of the parameter.</param>
        public int GetInt(string ID)
        {
            return GetInt(ID, String.Empty, 0);
        }
        /// <summary>
        /// Gets a paraemter value from the INIContent.
        /// </summary>
        /// <param name='ID'>The ID or the title of the parameter.</param>
        /// <param name='section'>The section of the parameter.</param>
        public int GetInt(string ID, string section)
        {
            return GetInt(ID, section, 0);
        }
        /// <summary>
        /// Gets a paraemter value from the INIContent.
        /// </summary>
        /// <param name='ID'>The ID or the title of the parameter.</param>
        /// <param name='section'>The section of the parameter.</param>
        /// <param name='defaultValue'>The default value, if it can't be found.</param>
        public int GetInt(string ID, string section, int defaultValue)
        {
            string val;
            if (elements.TryGetValue(String.Format("{0}.{1}", section, ID), out val))
            {
                try
                {
                    // Values outside the int range fail to parse, as do decimals such as "1.5".
                    defaultValue = int.Parse(val);
                }
                catch (System.Exception)
                {

                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Gets a paraemter value from the INIContent.
        /// </summary>
        /// <param name='ID'>The ID or the title of the parameter.</param>
        public bool GetBool(string ID)
        {
            // A missing key reads as true, not false.
            return GetBool(ID, String.Empty, true);
        }
        /// <summary>
        /// Gets a paraemter value from the INIContent.
        /// </summary>
        /// <param name='ID'>The ID or the title of the parameter.</param>
        /// <param name='section'>The section of the parameter.</param>
        public bool GetBool(string ID, string section)
        {
            return GetBool(ID, section, true);
        }
        /// <summary>
        /// Gets a paraemter value from the INIContent.
        /// </summary>
        /// <param name='ID'>The ID or the title of the parameter.</param>
        /// <param name='section'>The section of the parameter.</param>
        /// <param name='defaultValue'>The default value, if it can't be found.</param>
        public bool GetBool(string ID, string section, bool defaultValue)
        {
            string val;
            if (elements.TryGetValue(String.Format("{0}.{1}", section, ID), out val))
            {
                try
                {
                    // bool.Parse accepts "True" or "False" in any letter case, which matches
                    // what bool.ToString writes in Change.
                    defaultValue = bool.Parse(val);
                }
                catch
                {

                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Replaces the value of a content in the INIContent.
        /// </summary>
        /// <param name='ID'>The ID or the title of the parameter.</param>
        public void Change(string ID, string value)
        {
            Change(ID, value, String.Empty);
        }
        /// <summary>
        /// Replaces the value of a content in the INIContent.
        /// </summary>
        /// <param name='ID'>The ID or the title of the parameter.</param>
        /// <param name='section'>The section of the parameter.</param>
        public void Change(string ID, string value, string section)
        {
            // Adds the key or overwrites it. A null value is stored as is, and GetString later
            // returns the default for it.
            if (!elements.ContainsKey(String.Format("{0}.{1}", section, ID)))
                elements.Add(String.Format("{0}.{1}", section, ID), value);
            else
                elements[String.Format("{0}.{1}", section, ID)] = value;
        }


        /// <summary>
        /// Replaces the value of a content in the INIContent.
        /// </summary>
        /// <param name='ID'>The ID or the title of the parameter.</param>
        public void Change(string ID, int value)
        {
            Change(ID, value, string.Empty);
        }
        /// <summary>
        /// Replaces the value of a content in the INIContent.
        /// </summary>
        /// <param name='ID'>The ID or the title of the parameter.</param>
        /// <param name='section'>The section of the parameter.</param>
        public void Change(string ID, int value, string section)
        {
            // Stored as the int's current-culture text.
            if (!elements.ContainsKey(String.Format("{0}.{1}", section, ID)))
                elements.Add(String.Format("{0}.{1}", section, ID), value.ToString());
            else
                elements[String.Format("{0}.{1}", section, ID)] = value.ToString();
        }

        /// <summary>
        /// Replaces the value of a content in the INIContent.
        /// </summary>
        /// <param name='ID'>The ID or the title of the parameter.</param>
        public void Change(string ID, bool value)
        {
            Change(ID, value, string.Empty);
        }
        /// <summary>
        /// Replaces the value of a content in the INIContent.
        /// </summary>
        /// <param name='ID'>The ID or the title of the parameter.</param>
        /// <param name='section'>The section of the parameter.</param>
        public void Change(string ID, bool value, string section)
        {
            if (!elements.ContainsKey(String.Format("{0}.{1}", section, ID)))
                elements.Add(String.Format("{0}.{1}", section, ID), value.ToString());
            else
                elements[String.Format("{0}.{1}", section, ID)] = value.ToString();
        }


        /// <summary>
        /// Replaces the value of a content in the INIContent.
        /// </summary>
        /// <param name='ID'>The ID or the title of the parameter.</param>
        public void Change(string ID, float value)
        {
            Change(ID, value, string.Empty);
        }
        /// <summary>
        /// Replaces the value of a content in the INIContent.
        /// </summary>
        /// <param name='ID'>The ID or the title of the parameter.</param>
        /// <param name='section'>The section of the parameter.</param>
        public void Change(string ID, float value, string section)
        {
            // Stored via float.ToString, which uses the current culture's decimal separator.
            if (!elements.ContainsKey(String.Format("{0}.{1}", section, ID)))
                elements.Add(String.Format("{0}.{1}", section, ID), value.ToString());
            else
                elements[String.Format("{0}.{1}", section, ID)] = value.ToString();
        }

        /* METHODS : REMOVE */

        /// <summary>
        /// Removes a content element in the INIContent.
        /// </summary>
        /// <param name='ID'>The ID of the content.</param>
        public bool Remove(string ID)
        {
            return Remove(ID, string.Empty);
        }
        /// <summary>
        /// Removes a content element in the INIContent.
        /// </summary>
        /// <param name='ID'>The ID of the content.</param>
        /// <param name='section'>The section of the content.</param>
        public bool Remove(string ID, string section)
        {
            // Returns false when no entry has that key; an unknown section is not an error.
            return elements.Remove(String.Format("{0}.{1}", section, ID));
        }

        /// <summary>
        /// Copies the INIContent's contents into an INIUnity object.
        /// </summary>
        public INIUnity ToINIUnity()
        {
            // elements is assigned by reference, so both objects share one dictionary and later
            // changes through either show in the other; loaded is copied by value.
            return new INIUnity()
            {
                elements = this.elements,
                loaded = this.loaded
            };
        }
    }
}
