/*
 * Instance makes a navigator on first use and keeps it across scene loads. At most one navigation
 * runs at a time; it is held as a coroutine in m_Navigation, and a non-null value there serves as
 * the busy flag. Controllers that wake while no navigation runs are queued in Arrived and told by
 * the next Update. Controllers that wake during a load are not queued; they are told when the load
 * completes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CalterelNavigation
{
    /// <summary>
    /// Moves from scene to scene. The scene controllers of the scenes being left hear
    /// OnWillBeDestroyed, the named scene replaces every loaded one, and its controller hears
    /// OnSceneDidTransitionIn once it is in. A controller that came in without a navigation (the
    /// first scene) hears it on the next frame.
    /// </summary>
    public class SceneNavigator : MonoBehaviour
    {
        #region Singleton

        static SceneNavigator s_Instance;

        public static SceneNavigator Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    // DontDestroyOnLoad keeps the navigator alive through the Single-mode loads it
                    // starts itself.
                    s_Instance = new GameObject("SceneNavigator").AddComponent<SceneNavigator>();
                    DontDestroyOnLoad(s_Instance.gameObject);
                }
                return s_Instance;
            }
        }

        #endregion

        #region Fields

        List<SceneController> m_Arrived;
        IEnumerator m_Navigation;

        #endregion

        #region Properties

        public bool IsNavigating
        {
            get { return m_Navigation != null; }
        }

        List<SceneController> Arrived
        {
            get { return m_Arrived = m_Arrived ?? new List<SceneController>(); }
        }

        #endregion

        #region Methods

        public void NavigateToScene(string sceneName)
        {
            if (IsNavigating)
            {
                Debug.LogWarningFormat("Cannot navigate to scene [{0}] because a navigation is already running", sceneName);
                return;
            }
            // m_Navigation is set before StartCoroutine, which runs the coroutine up to its first
            // yield at once. This makes IsNavigating true while OnWillBeDestroyed runs, so a
            // navigation requested from inside that callback is refused.
            m_Navigation = NavigateAsync(sceneName);
            StartCoroutine(m_Navigation);
        }

        public void OnSceneControllerAwake(SceneController sceneController)
        {
            if (!IsNavigating)
                Arrived.Add(sceneController);
        }

        void Update()
        {
            // The list is copied so that entries can be removed while iterating. The Unity null
            // check skips controllers that were destroyed before this frame.
            foreach (SceneController sceneController in Arrived.ToArray())
            {
                Arrived.Remove(sceneController);
                if (sceneController)
                    sceneController.OnSceneDidTransitionIn(sceneController, null);
            }
        }

        IEnumerator NavigateAsync(string sceneName)
        {
            // Controllers still waiting to be told of their arrival are dropped, because their
            // scene is being replaced.
            Arrived.Clear();
            foreach (SceneController sceneController in FindObjectsOfType<SceneController>())
                sceneController.OnWillBeDestroyed();

            yield return SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);

            // m_Navigation is cleared before the notifications, so a controller may start the next
            // navigation from OnSceneDidTransitionIn.
            m_Navigation = null;
            foreach (SceneController sceneController in FindObjectsOfType<SceneController>())
                sceneController.OnSceneDidTransitionIn(sceneController, null);
        }

        #endregion
    }
}
