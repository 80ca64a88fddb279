/*
 * Tags a particle system with a ParticleType and a version set in the Inspector.
 * ParticleEmitterManager reads both at Awake to store the system, and ParticleSystem caches the
 * GetComponent lookup.
 */
using UnityEngine;

namespace Robots.Cupcake
{
    public class Find_ParticleEmitterType : MonoBehaviour
    {
        [SerializeField]
        ParticleType m_Type;

        /// <summary>
        /// Used by ParticleEmitterManager as the insert index within this type's list, so it must
        /// not exceed the count of systems of this type already stored.
        /// </summary>
        [SerializeField]
        int m_Version;

        [System.NonSerialized]
        ParticleSystem m_ParticleSystem;

        public ParticleType Type
        {
            get { return m_Type; }
        }

        public int Version
        {
            get { return m_Version; }
        }

        public ParticleSystem ParticleSystem
        {
            get { return m_ParticleSystem = m_ParticleSystem ?? GetComponent<ParticleSystem>(); }
        }
    }
}
