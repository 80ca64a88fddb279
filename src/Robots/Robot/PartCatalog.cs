/*
 * Holds the catalog of unlockable parts as a single persistent instance, loaded from a resource
 * prefab. Categories are gathered from child objects on first use, and each one is initialized
 * against the unlocked keys read from player preferences. Unlocking picks at random among the
 * first locked element of each category, marks it and writes the updated key list back to player
 * preferences.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Robots.Robot
{
    public class PartCatalog : MonoBehaviour
    {
        /// <summary>
        /// Once set at quit, the instance is no longer created, and Instance returns null.
        /// </summary>
        private static bool s_DidQuit;

        private static PartCatalog s_Instance;

        [System.NonSerialized]
        private Dictionary<string, PartCatalogCategory> m_Categories;

        [System.NonSerialized]
        private UnlockedPartsData m_UnlockedPartsData;

        public static PartCatalog Instance
        {
            get
            {
                // Created on first access and then reused.
                s_Instance = s_Instance ?? CreateInstance();
                return s_Instance;
            }
        }

        private static PartCatalog CreateInstance()
        {
            PartCatalog result = null;

            if (!s_DidQuit)
            {
                string resourcePath = "Robot/Parts/PartCatalog";
                PartCatalog prefab = Resources.Load(resourcePath, typeof(PartCatalog)) as PartCatalog;
                // The prefab is cloned, given the prefab's name and kept across scene loads.
                result = Instantiate(prefab);
                result.gameObject.name = prefab.gameObject.name;
                DontDestroyOnLoad(result);
            }

            return result;
        }

        //----------------------------- Public Properties ------------------------------

        public PartCatalogElement FreshlyUnlockedElement
        {
            get;
            private set;
        }

        //-------------------------------- Public Methods ------------------------------

        public List<PartCatalogElement> GetUnlockedElementsInCategory(string categoryName)
        {
            if (!Categories.ContainsKey(categoryName))
            {
                Debug.LogWarningFormat("PartCatalog does not contain PartCatalogCategory named {0}", categoryName);
                // An unknown category returns null, not an empty list.
                return null;
            }

            PartCatalogCategory category = Categories[categoryName];
            return category.GetUnlockedElements();
        }

        public PartCatalogElement UnlockNextElement()
        {
            PartCatalogElement element = GetElementToUnlock();

            if (element)
            {
                element.IsUnlocked = true;
                // The key is stored and the whole list is saved at once, so an unlock survives a
                // restart.
                UnlockedPartsData.Add(element.Key);
                WriteUnlockedPartsData(UnlockedPartsData);
            }

            // Set even when nothing was unlocked, so it becomes null once the catalog is complete.
            FreshlyUnlockedElement = element;
            return element;
        }

        //-------------------------------- Private Properties ------------------------------

        private Dictionary<string, PartCatalogCategory> Categories
        {
            get
            {
                if (m_Categories == null)
                {
                    m_Categories = new Dictionary<string, PartCatalogCategory>();

                    PartCatalogCategory[] categories = GetComponentsInChildren<PartCatalogCategory>();
                    foreach (PartCatalogCategory category in categories)
                    {
                        // Categories are keyed by GameObject name. Two categories with the same
                        // name make Dictionary.Add throw.
                        m_Categories.Add(category.Key, category);
                        // Init deactivates the category object, which works because the dictionary
                        // is built only once.
                        category.Init(UnlockedPartsData);
                    }
                }

                return m_Categories;
            }
        }

        private UnlockedPartsData UnlockedPartsData
        {
            get
            {
                m_UnlockedPartsData = m_UnlockedPartsData ?? ReadUnlockedPartsData();
                return m_UnlockedPartsData;
            }
        }

        //---------------------------------- Unity Methods ---------------------------------

        private void OnApplicationQuit()
        {
            s_DidQuit = true;
        }

        //---------------------------------- Private Methods ------------------------------

        public PartCatalogElement GetElementToUnlock()
        {
            List<PartCatalogElement> elementsToUnlock = new List<PartCatalogElement>();

            foreach (PartCatalogCategory category in Categories.Values)
            {
                PartCatalogElement element = category.GetFirstLockedElement();

                if (element)
                {
                    elementsToUnlock.Add(element);
                }
            }

            // Random.Range with an int upper bound excludes that bound, so every candidate is a
            // valid index. The result is null when every category is fully unlocked.
            return elementsToUnlock.Count > 0 ? elementsToUnlock[Random.Range(0, elementsToUnlock.Count)] : null;
        }

        //----------------------------- Serialize Unlocked Parts ---------------------------
        
        private UnlockedPartsData ReadUnlockedPartsData()
        {
            // A missing key reads as an empty string, which yields an empty data set.
            return new UnlockedPartsData(PlayerPrefs.GetString(PlayerPrefsKey));
        }

        private void WriteUnlockedPartsData(UnlockedPartsData data)
        {
            PlayerPrefs.SetString(PlayerPrefsKey, data.GetString());
        }

        [ContextMenu("Delete Unlocked Parts Data")]
        private void DeleteUnlockedPartsData()
        {
            // Only the stored value is removed. Data already loaded into this instance stays in
            // memory until the next load.
            PlayerPrefs.DeleteKey(PlayerPrefsKey);
        }

        private string PlayerPrefsKey
        {
            get
            {
                return "UnlockedParts";
            }
        }
    }
}
