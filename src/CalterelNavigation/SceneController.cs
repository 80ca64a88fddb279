using UnityEngine;

namespace CalterelNavigation
{
    /// <summary>
    /// The controller of a scene the SceneNavigator moves between. It tells the navigator it is
    /// there, and hears when it has come in and when it is about to go.
    /// </summary>
    public class SceneController : MonoBehaviour
    {
        protected virtual void Awake()
        {
            SceneNavigator.Instance.OnSceneControllerAwake(this);
        }

        public virtual void OnSceneDidTransitionIn(SceneController sceneController, SceneTransition transition)
        {
        }

        public virtual void OnWillBeDestroyed()
        {
        }
    }
}
