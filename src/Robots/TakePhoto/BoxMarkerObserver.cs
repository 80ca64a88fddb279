/*
 * Keeps a photo object in step with an animated marker. Whenever the observed mesh animator jumps,
 * plays or stops, the marker frame at the animator's current index gives the photo's position and
 * rotation.
 */
using MelvoRo;
using UnityEngine;

namespace Robots.TakePhoto
{
    public class BoxMarkerObserver : MonoBehaviour, IMeshAnimatorObserver
    {
        [SerializeField] public MarkerAnimation HugbotMarker;
        [SerializeField] public Transform Photo;

        public Transform Transform
        {
            get { return m_Transform = m_Transform ?? GetComponent<Transform>(); }
        }

        public void OnMeshAnimatorJump(MeshAnimator animator)
        {
            MovePhoto(animator);
        }

        public void OnMeshAnimatorPlay(MeshAnimator animator)
        {
            MovePhoto(animator);
        }

        public void OnMeshAnimatorStop(MeshAnimator animator)
        {
            MovePhoto(animator);
        }

        void MovePhoto(MeshAnimator animator)
        {
            var frame = HugbotMarker.FrameAt(animator.CurrentIndex);
            var position = (Vector3)frame.Position;
            // The photo keeps its own depth so only x and y follow the marker.
            position.z = Photo.localPosition.z;
            Photo.localPosition = position;
            // Position is set in local space but rotation in world space, as an angle about the z
            // axis.
            Photo.eulerAngles = Vector3.forward * frame.Rotation;
        }

        Transform m_Transform;
    }
}
