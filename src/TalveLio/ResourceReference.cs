using System;
using UnityEngine;

namespace TalveLio
{
    /// <summary>
    /// Names an asset under a Resources folder, to be loaded when needed rather than with the
    /// scene.
    /// </summary>
    [Serializable]
    public class ResourceReference
    {
        [SerializeField] private string m_ResourcePath;

        /// <summary>
        /// The path Resources.Load takes: relative to a Resources folder, without extension.
        /// </summary>
        public string ResourcePath
        {
            get { return m_ResourcePath; }
        }
    }
}
