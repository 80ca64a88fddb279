using UnityEngine;

namespace Robots.MusicActivity {
  /// <summary>
  /// Use this script as a parent tag for all the music instruments
  /// </summary>
  public class Find_MusicInstrumentGroup : MonoBehaviour {
  
  }
}
