using UnityEngine;

namespace Robots.MusicActivity {
  /// <summary>
  /// Moves this object up to its grandparent on awake, then removes this component
  /// </summary>
  public class DetachFromParentOnAwake : MonoBehaviour {
    private void Awake() {
      // Needs a grandparent; without one the object stays put and the component is kept.
      if (this.transform.parent != null && this.transform.parent.parent != null) {
        this.transform.parent = this.transform.parent.parent;

        GameObject.Destroy(this);
      }
    }
  }
}
