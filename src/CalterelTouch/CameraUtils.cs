using UnityEngine;

namespace CalterelTouch
{
	public static class CameraUtils
	{
		/// <summary>
		/// The camera that draws the given transform: the first Camera on it or up its parents,
		/// else Camera.main.
		/// </summary>
		public static Camera FindRootCamera(Transform transform)
		{
			Camera camera = transform.GetComponentInParent<Camera>();
			return camera ? camera : Camera.main;
		}

		/// <summary>
		/// The touch's world point on the z-plane of the given transform, seen through the given
		/// camera (by default the transform's root camera).
		/// </summary>
		public static Vector3 TouchToWorldPoint(Touch touch, Transform transform, Camera camera = null)
		{
			if (!camera)
			{
				camera = FindRootCamera(transform);
			}
			Vector3 point = camera.ScreenToWorldPoint(touch.Position);
			point.z = transform.position.z;
			return point;
		}
	}
}
