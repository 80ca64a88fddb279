using System.Collections.Generic;
using UnityEngine;

namespace TalveLio
{
    /// <summary>
    /// A pool over its child elements. An element parked under the pool's transform is free;
    /// Depool moves it out to the pool's parent, so it stays in the pool owner's hierarchy even
    /// while the pool object itself is hidden. Repool parks it back under the pool, inactive.
    /// </summary>
    public abstract class AbstractComponentPool<T> : MonoBehaviour, IComponentPool where T : Component, IComponentPoolElement
    {
        #region Properties

        /// <summary>
        /// The number of elements the pool owns, handed out or not.
        /// </summary>
        public int Count
        {
            get { return Elements.Count; }
        }

        public Transform Transform
        {
            get { return m_Transform ?? (m_Transform = GetComponent<Transform>()); }
        }

        /// <summary>
        /// The pool's child elements, collected on first use, before any of them leaves the pool.
        /// </summary>
        List<T> Elements
        {
            get
            {
                if (m_Elements == null)
                {
                    m_Elements = new List<T>();
                    foreach (Transform child in Transform)
                    {
                        T element = child.GetComponent<T>();
                        if (element)
                        {
                            m_Elements.Add(element);
                        }
                    }
                }
                return m_Elements;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Hands out the first element parked in the pool, or null when every element is out.
        /// </summary>
        public T Depool()
        {
            foreach (T element in Elements)
            {
                if (element.transform.parent == Transform)
                {
                    // Keeps its world pose; callers place it afterwards.
                    element.transform.SetParent(Transform.parent);
                    element.gameObject.SetActive(true);
                    element.OnDepool(this);
                    return element;
                }
            }
            return null;
        }

        /// <summary>
        /// Takes the element back: it is told first, then parked under the pool and deactivated,
        /// which also stops its coroutines.
        /// </summary>
        public void Repool(T element)
        {
            element.OnRepool(this);
            element.transform.SetParent(Transform);
            element.gameObject.SetActive(false);
        }

        void IComponentPool.Repool(IComponentPoolElement element)
        {
            Repool((T)element);
        }

        #endregion

        #region Fields

        List<T> m_Elements;
        Transform m_Transform;

        #endregion
    }
}
