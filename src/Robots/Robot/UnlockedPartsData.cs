/*
 * Holds the set of unlocked part keys as an ordered list without duplicates. It converts to and
 * from a single string joined by a comma and space, which is the form kept in player preferences.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Robots.Robot
{
	public class UnlockedPartsData
	{
        /// <summary>
        /// Created on first use through Keys.
        /// </summary>
        private List<string> m_Keys;

        private List<string> Keys
        {
            get
            {
                m_Keys = m_Keys ?? new List<string>();
                return m_Keys;
            }
        }

        public UnlockedPartsData(string data)
        {
            // StringSplitOptions.None keeps empty pieces, so an empty string yields one empty key,
            // which Add then drops. For example, "Arm, Leg" yields the keys Arm and Leg.
            string[] split = data.Split(new string[] { Delimiter }, System.StringSplitOptions.None);
            foreach (string key in split)
            {
                Add(key);
            }
        }

        public void Add(string key)
        {
            // Duplicates and empty or null keys are ignored, so reloading saved data never repeats
            // an entry.
            if (!Contains(key) && !IsEmptyString(key))
            {
                Keys.Add(key);
            }
        }

        public bool Contains(string key)
        {
            return Keys.Contains(key);
        }

        public string GetString()
        {
            // Keys are joined in the order they were first added, and the constructor splits on
            // the same delimiter.
            return string.Join(Delimiter, Keys.ToArray());
        }

        private string Delimiter
        {
            get
            {
                return ", ";
            }
        }

        private bool IsEmptyString(string value)
        {
            return value == null || value.Length == 0;
        }
    }
}
