/*
 * Groups the catalog elements found under one object. Init prepares every element from the saved
 * unlock data and then hides the category. The lookup methods report the first locked element and
 * all unlocked ones, both in hierarchy order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Robots.Robot
{
    public class PartCatalogCategory : MonoBehaviour
    {
        [System.NonSerialized]
        private List<PartCatalogElement> m_Elements;

        public List<PartCatalogElement> Elements
        {
            get
            {
                // Cached on first use in hierarchy order. Init reads it before deactivating the
                // object, so the list is filled while the children are still active.
                m_Elements = m_Elements ?? new List<PartCatalogElement>(GetComponentsInChildren<PartCatalogElement>());
                return m_Elements;
            }
        }

        public string Key
        {
            get
            {
                // The GameObject name is the key the catalog looks categories up by.
                return name;
            }
        }

        public void Init(UnlockedPartsData data)
        {
            foreach (PartCatalogElement element in Elements)
            {
                element.Init(data);
            }

            // Hides the category's objects once its elements are prepared.
            gameObject.SetActive(false);
        }

        public PartCatalogElement GetFirstLockedElement()
        {
            foreach (PartCatalogElement element in Elements)
            {
                // Elements unlock in hierarchy order within a category, because the first locked
                // one is always returned.
                if (!element.IsUnlocked)
                {
                    return element;
                }
            }

            return null;
        }

        public List<PartCatalogElement> GetUnlockedElements()
        {
            List<PartCatalogElement> result = new List<PartCatalogElement>();

            foreach (PartCatalogElement element in Elements)
            {
                if (element.IsUnlocked)
                {
                    result.Add(element);
                }
            }

            return result;
        }
    }
}
