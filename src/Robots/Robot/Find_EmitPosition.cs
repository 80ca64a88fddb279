/*
 * Lazily caches and exposes its own Transform component, fetched once on first access; this is the
 * component's only behaviour.
 */
using UnityEngine;

namespace Robots.Robot
{
    public class Find_EmitPosition : MonoBehaviour
    {
        #region Private Members

        [System.NonSerialized] private Transform m_Transform;

        #endregion

        #region Properties

        public Transform Transform
        {
            get { return m_Transform = m_Transform ?? this.GetComponent<Transform>(); }
        }

        #endregion
    }
}
