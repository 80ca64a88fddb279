using UnityEngine;

namespace CalterelNavigation
{
    /// <summary>
    /// The transition that brought a scene in; the navigator passes none.
    /// </summary>
    public class SceneTransition : MonoBehaviour
    {
    }
}
