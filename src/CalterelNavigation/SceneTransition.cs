using UnityEngine;

namespace CalterelNavigation
{
    /// <summary>
    /// The transition that brought a scene in; the navigator passes the one on its own object, if any.
    /// </summary>
    public class SceneTransition : MonoBehaviour
    {
    }
}
