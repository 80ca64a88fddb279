/*
 * Runs the zoom-in effect for taking a photo. AdjustBlurAndZoom, when the rig is active, starts
 * two coroutines: one enables the photo button and eases the world camera's orthographic size
 * toward a fixed zoom, and one plays a focus sound after a short delay. The world camera is found
 * lazily through the parent spot controller and cached.
 */
using JalteTra;
using CalterelTouch;
using System.Collections;
using Robots.Core;
using UnityEngine;

namespace Robots.TakePhoto
{
    public class CameraRig : MonoBehaviour
    {
        [SerializeField] public Camera PhotoCamera;
        [SerializeField] public TouchArea PhotoButton;

        bool IsActive { get { return gameObject.activeInHierarchy; } }

        public void AdjustBlurAndZoom()
        {
            // Coroutines cannot start on an inactive object, so the call is skipped entirely while
            // the rig is hidden.
            if (IsActive)
            {
                StartCoroutine(FocusAsync());
                StartCoroutine(FocusSound());
            }
        }

        IEnumerator FocusAsync()
        {
            PhotoButton.enabled = true;
            float focusTime = 0.8f;
            float defaultCameraSize = WorldCamera.orthographicSize;
            float cameraZoom = 4f;
            float easeForce = 5f;
            float timer = 0f;
            // The zoom runs about 0.8 seconds: at 0.4 seconds progress is 0.5. The final frame can
            // push progress slightly past 1, and the loop ends early if the rig deactivates.
            while (timer <= focusTime && IsActive)
            {
                timer += Time.deltaTime;
                var size = CalterelEasing.Back.EaseInOut(defaultCameraSize, cameraZoom, timer / focusTime, easeForce);
                if (WorldCamera)
                {
                    WorldCamera.orthographicSize = size;
                    yield return null;
                }
                else
                {
                    // A destroyed or missing camera ends the zoom without touching it.
                    yield break;
                }
            }
        }

        IEnumerator FocusSound()
        {
            // Waits 0.3 seconds, part way into the zoom, before playing the sound.
            yield return new WaitForSeconds(0.3f);
            AudioSet.Play("Focus");
        }

        #region Members

        JalteTra.AudioSet m_AudioSet;
        Camera m_WorldCamera;

        JalteTra.AudioSet AudioSet
        {
            get { return m_AudioSet = m_AudioSet ?? GetComponentInChildren<JalteTra.AudioSet>(); }
        }

        Camera WorldCamera
        {
            get { return m_WorldCamera = m_WorldCamera ?? FindWorldCamera(); }
        }

        #endregion

        Camera FindWorldCamera()
        {
            // Each link must be present on first access; the result is cached only once it is
            // non-null.
            return GetComponentInParent<SpotController>().WorldController.CameraController.Camera;
        }
    }
}
