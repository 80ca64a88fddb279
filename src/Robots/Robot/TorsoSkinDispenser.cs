/*
 * Holds a single waiting torso skin at its own position and refills it from two pools, one of
 * skins and one of material sets. Dispense pulls a skin and gives it the next material set only
 * when no active skin is already present; Replace returns a skin and its set to the pools and
 * dispenses again. Each frame a damped spring draws the current skin back toward the dispenser.
 */
using UnityEngine;

namespace Robots.Robot
{
    public class TorsoSkinDispenser : MonoBehaviour
    {
        [SerializeField] public Transform RightMarker;

        public TorsoSkin CurrentSkin
        {
            // Only active children are found, so skins inside the pool, which Init deactivates,
            // are not counted as current.
            get { return GetComponentInChildren<TorsoSkin>(); }
        }
        public Vector2 Position { get { return Transform.position; } }
        public Transform Transform
        {
            get { return m_Transform = m_Transform ?? GetComponent<Transform>(); }
        }

        public void AlignRightEdge(Camera camera)
        {
            var rightCameraEdge = camera.ViewportToWorldPoint(Vector2.one).x;
            var rightMarkerX = RightMarker.position.x;
            // Moves the dispenser only leftward: if the marker sits at x 5 and the camera's right
            // edge at x 4, it shifts by 1; if the marker is already inside, nothing changes.
            Transform.position += Mathf.Max(0, rightMarkerX - rightCameraEdge) * Vector3.left;
        }

        public void Dispense()
        {
            if (!CurrentSkin)
            {
                var skin = SkinPool.Depool();
                if (skin)
                {
                    // An empty material set pool yields null, which ApplyMaterialSet ignores, so
                    // the skin keeps its previous materials.
                    skin.ApplyMaterialSet(MaterialSetPool.Depool());
                }
            }
        }

        public void Replace(TorsoSkin skin)
        {
            SkinPool.Repool(skin);
            MaterialSetPool.Repool(skin.MaterialSet);
            Dispense();
        }

        float SpringStrength { get { return 0.04f; } }

        float SpringDamping { get { return 0.8f; } }

        TorsoSkinMaterialSetPool MaterialSetPool
        {
            get { return m_MaterialSetPool = m_MaterialSetPool ?? GetComponentInChildren<TorsoSkinMaterialSetPool>(); }
        }

        TorsoSkinPool SkinPool
        {
            get { return m_SkinPool = m_SkinPool ?? GetComponentInChildren<TorsoSkinPool>(); }
        }

        void Start()
        {
            SkinPool.Init();
        }

        void Update()
        {
            UpdateCurrentSkin();
        }

        void UpdateCurrentSkin()
        {
            var skin = CurrentSkin;
            if (skin)
            {
                // Spring then damping: a skin 1 unit away at rest gains 0.04 velocity, damped to
                // 0.032; the skin's own Update then adds that velocity to its position.
                skin.Velocity += SpringStrength * (Position - skin.Position);
                skin.Velocity *= SpringDamping;
            }
        }

        #region Members

        TorsoSkinMaterialSetPool m_MaterialSetPool;
        TorsoSkinPool m_SkinPool;
        Transform m_Transform;

        #endregion
    }
}
