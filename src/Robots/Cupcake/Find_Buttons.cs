using UnityEngine;

namespace Robots.Cupcake {
  /// <summary>
  /// Use this script as a parent tag for all the cupcake buttons
  /// </summary>
  public class Find_Buttons : MonoBehaviour {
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
