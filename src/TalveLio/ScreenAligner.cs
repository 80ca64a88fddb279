/*
 * Keeps this object against an edge or corner of an orthographic camera's view, inset by the
 * Bounds extents so it stays inside. Start places it once, and LateUpdate repeats this every frame
 * while Constant is set.
 */
using UnityEngine;

namespace TalveLio
{
	public class ScreenAligner : MonoBehaviour
	{
        /// <summary>
        /// The sign picks the side of the view centre, and None leaves that axis centred.
        /// </summary>
        public enum AlignHorizontal
        {
            Left = -1,
            Right = 1,
            None = 0
        }
        public enum AlignVertical
        {
            Top = 1,
            Bottom = -1,
            None = 0
        }

        [SerializeField]
        public Camera Camera;
        [SerializeField]
        public Bounds Bounds;
        [SerializeField]
        public AlignVertical VerticalAlignment;
        [SerializeField]
        public AlignHorizontal HorizontalAlignment;
        [SerializeField]
        public bool Constant;

        private Transform m_Transform;
        private Transform Transform { get { m_Transform = m_Transform ?? GetComponent<Transform>(); return m_Transform; } }
        private Transform m_CameraTransform;
        private Transform CameraTransform { get { m_CameraTransform = m_CameraTransform ?? Camera.GetComponent<Transform>(); return m_CameraTransform; } }

        void Start()
        {
            Transform.position = CalculatePosition();
        }

        void LateUpdate()
        {
            if (Constant)
                Transform.position = CalculatePosition();
        }

        private Vector3 CalculatePosition()
        {
            // Falls back to Camera.main; with no camera at all, the current position is kept.
            if (Camera == null)
                if (Camera.main)
                    Camera = Camera.main;
                else
                    return Transform.position;

            float aspectRatio = (float)Screen.width / Screen.height;

            float orthographicSize = Camera.orthographicSize;

            // Orthographic size is half the view height, so these are half-extents of the view.
            Vector2 cameraSize = new Vector2(orthographicSize * aspectRatio, orthographicSize);


            float hpos = 0;
            if (HorizontalAlignment != 0)
                hpos = cameraSize.x * (int)HorizontalAlignment - Bounds.extents.x * (int)HorizontalAlignment;

            float vpos = 0;
            if (VerticalAlignment != 0)
                vpos = cameraSize.y * (int)VerticalAlignment - Bounds.extents.y * (int)VerticalAlignment;

            // Offsets in world axes from the camera, one unit further along world z.
            return CameraTransform.position + new Vector3(hpos, vpos, 1f);
        }
    }
}
