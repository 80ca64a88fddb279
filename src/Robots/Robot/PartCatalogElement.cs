/*
 * Represents one unlockable catalog entry, keyed by its GameObject name. It may hold an icon and
 * the Part components beneath it. Init hides the icon, warns if no parts exist, and merges the
 * authored unlock flag with the saved keys.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Robots.Robot
{
    public class PartCatalogElement : MonoBehaviour
    {
        /// <summary>
        /// The authored default. An element set unlocked here counts as unlocked even before any
        /// save exists.
        /// </summary>
        [SerializeField]
        private bool m_IsUnlocked;

        [System.NonSerialized]
        private PartCatalogIcon m_Icon;

        [System.NonSerialized]
        private List<Part> m_Parts;

        public string Key
        {
            get
            {
                return name;
            }
        }

        public bool IsUnlocked
        {
            get
            {
                return m_IsUnlocked;
            }
            set
            {
                m_IsUnlocked = value;
            }
        }

        public PartCatalogIcon Icon
        {
            get
            {
                // The icon is found once and cached. It may be null when no icon child exists.
                m_Icon = m_Icon ?? GetComponentInChildren<PartCatalogIcon>();
                return m_Icon;
            }
        }

        public List<Part> Parts
        {
            get
            {
                m_Parts = m_Parts ?? new List<Part>(GetComponentsInChildren<Part>());
                return m_Parts;
            }
        }

        public void Init(UnlockedPartsData data)
        {
            if (Icon)
            {
                Icon.gameObject.SetActive(false);
            }

            if (Parts.Count == 0)
            {
                Debug.LogWarningFormat("{0} contains no Parts", this);
            }

            // Either source unlocks the element. The saved data never locks an element that was
            // authored as unlocked.
            IsUnlocked = IsUnlocked || data.Contains(Key);

            if (IsUnlocked)
            {
                // Default-unlocked keys are added to the shared data, so they are included in the
                // next save.
                data.Add(Key);
            }
        }
    }
}
