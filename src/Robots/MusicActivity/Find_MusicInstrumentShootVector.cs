using System;
using UnityEngine;

namespace Robots.MusicActivity {
  /// <summary>
  /// Attach this script to mark the music instrument shoot vector for the notes
  /// </summary>
  public class Find_MusicInstrumentShootVector : MonoBehaviour {
    /// <summary>
    /// Field is public but not serialized, so it is always looked up at runtime.
    /// </summary>
    [NonSerialized]
    public Transform m_Transform;
    public Transform Transform {
      get {
        m_Transform = m_Transform ?? GetComponent<Transform>();
        return m_Transform;
      }
    }
  }
}
