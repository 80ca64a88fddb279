// Stand-in for DradeFen, the device photo plug-in (it renders the camera's view into a texture and saves it to the
// device's camera roll). Neither a renderer nor a camera roll is rebuilt: a photo is a blank texture of the size
// asked for, and saving it prints a line. Not the plug-in; just enough for the game's scripts to run.
using System;
using UnityEngine;

namespace DradeFen
{
    /// <summary>Takes a photo of what its camera sees.</summary>
    public class PhotoCamera : MonoBehaviour
    {
        public Camera Camera;

        /// <summary>Hands the callback a texture of that size from the camera (blank: nothing is rendered).</summary>
        public void TakePhoto(int width, int height, Action<Texture2D> callback)
        {
            Camera camera = Camera ?? GetComponentInChildren<Camera>() ?? Camera.main;
            if (camera != null) camera.Render();
            callback(new Texture2D(width, height) { name = "Photo" });
        }
    }

    /// <summary>A white flash over a camera's view that fades over the time given.</summary>
    public class PhotoFlash : MonoBehaviour
    {
        public static PhotoFlash Create(Camera camera, float duration)
        {
            GameObject go = new GameObject("PhotoFlash");
            if (camera != null) go.transform.SetParent(camera.transform, false);
            Destroy(go, duration);
            Debug.Log("Flash");
            return go.AddComponent<PhotoFlash>();
        }
    }

    /// <summary>The device's camera roll.</summary>
    public static class CameraRoll
    {
        public static void Save(Texture2D texture)
        {
            Debug.Log(string.Format("Saved a {0} x {1} photo to the camera roll", texture.width, texture.height));
        }
    }
}
