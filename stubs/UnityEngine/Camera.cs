// Stand-in for the Unity engine (UnityEngine): an orthographic Camera that maps screen, viewport and world points.
// It renders nothing. Not the engine; just enough for the game's scripts to run.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// Defaults to orthographic in this stub, while a new Unity camera is perspective.
        /// </summary>
        [SerializeField] private bool m_Orthographic = true;
        [SerializeField] private float m_OrthographicSize = 5f;
        [SerializeField] private float m_FieldOfView = 60f;
        [SerializeField] private Rect m_Rect = new Rect(0f, 0f, 1f, 1f);

        public static Camera main
        {
            get
            {
                foreach (Object o in Engine.FindLive(typeof(Camera)))
                {
                    Camera camera = (Camera)o;
                    if (camera.enabled && camera.CompareTag("MainCamera")) return camera;
                }
                return null;
            }
        }

        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        /// <summary>
        /// Read-only here. Unity's aspect can also be set, overriding the ratio of the pixel size.
        /// </summary>
        public float aspect { get { return pixelWidth / (float)pixelHeight; } }
        public int pixelWidth { get { return Mathf.RoundToInt(Screen.width * m_Rect.width); } }
        public int pixelHeight { get { return Mathf.RoundToInt(Screen.height * m_Rect.height); } }
        public Rect pixelRect { get { return new Rect(Screen.width * m_Rect.x, Screen.height * m_Rect.y, pixelWidth, pixelHeight); } }

        /// <summary>
        /// Empty in this stub, so nothing is drawn. Unity renders the camera's view into its
        /// target.
        /// </summary>
        public void Render()
        {
        }

        /// <summary>A viewport point (0..1, 0..1, distance along the view) in the camera's unscaled frame.</summary>
        private Vector3 ViewToWorld(Vector3 viewport)
        {
            float halfHeight = m_OrthographicSize;
            if (!m_Orthographic) halfHeight = Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad) * viewport.z;
            float halfWidth = halfHeight * aspect;
            Vector3 local = new Vector3((viewport.x * 2f - 1f) * halfWidth, (viewport.y * 2f - 1f) * halfHeight, viewport.z);
            return transform.position + transform.rotation * local;
        }

        private Vector3 WorldToView(Vector3 world)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            float halfHeight = m_OrthographicSize;
            if (!m_Orthographic) halfHeight = Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad) * local.z;
            float halfWidth = halfHeight * aspect;
            return new Vector3(local.x / halfWidth * 0.5f + 0.5f, local.y / halfHeight * 0.5f + 0.5f, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return ViewToWorld(position);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewToWorld(ScreenToViewportPoint(position));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToView(position));
        }
    }
}
