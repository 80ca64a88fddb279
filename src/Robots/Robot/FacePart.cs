/*
 * Represents one face part that keeps a resting pose (marker position, rotation and scale)
 * captured in Awake. ApplyTransform rebuilds the part's local transform from that pose, adding a
 * per-type depth offset and the look offset that FaceLook drives. The part also holds the mesh
 * animation and material it hands to the MeshAnimator on the same GameObject, and it reports that
 * animator's bounds in its parent's local space.
 */
using System;
using MelvoRo;
using UnityEngine;

namespace Robots.Robot
{
    public class FacePart : MonoBehaviour, IMeshAnimatorSource
    {
        [SerializeField]
        private MeshAnimation m_Animation;

        [NonSerialized]
        private MeshAnimator m_Animator;

        [NonSerialized]
        private Vector3 m_MarkerPosition;

        [NonSerialized]
        private Quaternion m_MarkerRotation;

        [NonSerialized]
        private Vector3 m_MarkerScale;

        [SerializeField]
        private Material m_Material;

        [NonSerialized]
        private Transform m_Transform;

        [SerializeField]
        private FacePartType m_Type;

        public MeshAnimation Animation
        {
            get {
                return m_Animation;
            }
            set {
                // Pull runs only when the value actually changes and only if a MeshAnimator exists
                // on this object.
                if (m_Animation != value) {
                    m_Animation = value;

                    if (Animator != null) {
                        Animator.Pull();
                    }
                }
            }
        }

        public MeshAnimator Animator
        {
            get {
                m_Animator = m_Animator ?? GetComponent<MeshAnimator>();
                return m_Animator;
            }
        }
        

        /// <summary>
        /// Stacks parts along -z: pupils at 0.03, eyes at 0.02, the mouth at 0.01 and any other
        /// part at 0.
        /// </summary>
        public Vector3 DepthOffset
        {
            get {
                switch (Type) {
                    case FacePartType.LeftPupil:
                    case FacePartType.CenterPupil:
                    case FacePartType.RightPupil:
                        return Vector3.back * 0.03f;
                    case FacePartType.LeftEye:
                    case FacePartType.CenterEye:
                    case FacePartType.RightEye:
                        return Vector3.back * 0.02f;
                    case FacePartType.Mouth:
                        return Vector3.back * 0.01f;
                    default:
                        return Vector3.zero;
                }
            }
        }

        public Vector3 LookOffset { get; set; }

        public Vector3 LookVelocity { get; set; }

        public Vector3 MarkerPosition
        {
            get {
                return m_MarkerPosition;
            }
            set {
                m_MarkerPosition = value;
            }
        }

        public Quaternion MarkerRotation
        {
            get {
                return m_MarkerRotation;
            }
            set {
                m_MarkerRotation = value;
            }
        }

        public Vector3 MarkerScale
        {
            get {
                return m_MarkerScale;
            }
            set {
                m_MarkerScale = value;
            }
        }

        public Bounds LocalBounds
        {
            get {
                // The parent's world rotation is cleared while the min and max corners of the
                // animator's bounds are mapped into parent space, so the result is unrotated; the
                // rotation is then restored.
                Quaternion rotation = Transform.parent.rotation;
                Transform.parent.rotation = Quaternion.identity;

                Bounds bounds = Animator.Bounds;
                bounds.SetMinMax(Transform.parent.InverseTransformPoint(bounds.min), Transform.parent.InverseTransformPoint(bounds.max));

                Transform.parent.rotation = rotation;

                return bounds;
            }
        }

        public Material Material
        {
            get {
                return m_Material;
            }
            set {
                m_Material = value;
            }
        }

        public Transform Transform
        {
            get {
                m_Transform = m_Transform ?? this.GetComponent<Transform>();
                return m_Transform;
            }
        }

        public FacePartType Type
        {
            get {
                return m_Type;
            }
        }

        public void ApplyMaterial()
        {
            if (Material != null) {
                foreach (MeshAnimatorLayer layer in Animator.Layers) {
                    // Sets sharedMaterial on every layer renderer; a null Material leaves the
                    // renderers untouched.
                    layer.Renderer.sharedMaterial = Material;
                }
            }
        }

        public void ApplyTransform()
        {
            Transform.localRotation = MarkerRotation;
            Transform.localPosition = MarkerPosition + DepthOffset + LookOffset;
            Transform.localScale = MarkerScale;
        }

        private void Awake()
        {
            // The Vector2 cast drops z, so the marker sits at depth 0 and DepthOffset alone sets
            // the depth in ApplyTransform.
            this.MarkerPosition = (Vector2)Transform.localPosition;
            this.MarkerRotation = Transform.localRotation;
            this.MarkerScale = Transform.localScale;
        }
    }
}
