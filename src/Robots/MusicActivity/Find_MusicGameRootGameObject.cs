using UnityEngine;

namespace Robots.MusicActivity {
  /// <summary>
  /// Attach this script to find the music root game object
  /// </summary>
  public class Find_MusicGameRootGameObject : MonoBehaviour {
    /// <summary>
    /// Caches the Transform on first access.
    /// </summary>
    Transform m_Transform;
    public Transform Transform {
      get {
        m_Transform = m_Transform ?? GetComponent<Transform>();
        return m_Transform;
      }
    }
  }
}
