using UnityEngine;

namespace Robots.MusicActivity {
  /// <summary>
  /// Use this script as a parent tag for all the stuff that has to be included into squish effect of the main music activity
  /// </summary>
  public class Find_MainSquishEffect : MonoBehaviour {
  
  }
}
