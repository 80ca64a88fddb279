/*
 * Gathers the torso's controller components and builds its child objects lazily on first access: a
 * sockets container, one LimbSocket per robot limb, a sibling anchor and an anchor socket.
 * ApplyUpdate runs the animator, dragger, restorer and mover in that order, then pushes socket
 * transforms to the limbs. Length stretches the torso vertically and squeezes it horizontally by
 * the inverse factor. NaturalLength comes from the socket named "Neck", so building the anchor
 * socket or reading the length forces all limb sockets to be created.
 */
using MelvoRo;
using TalveLio;
using UnityEngine;
using System.Collections.Generic;

namespace Robots.Robot
{
	public class Torso : MonoBehaviour
	{
        // Controllers

        private TorsoAnimator m_Animator;
        private TorsoDragger m_Dragger;
        private TorsoLimbReactor m_LimbReactor;
        private TorsoRestorer m_Restorer;
        private TorsoMover m_Mover;

        // Instances

        private RoboPuppet m_Robot;
        private TorsoShape m_Shape;
        private TorsoAnchor m_Anchor;
        private TorsoAnchorSocket m_AnchorSocket;
        private LimbSocket m_NeckSocket;
        private HashSet<LimbSocket> m_LimbSockets;

        // Containers

        private Transform m_SocketsContainer;

        // Transform Instances

        private Transform m_Transform;

        // Controller Accessors

        public TorsoAnimator Animator
        {
            get
            {
                // Each controller getter caches a GetComponent lookup on this same object;
                // ApplyUpdate relies on all four controllers being present.
                m_Animator = m_Animator ?? GetComponent<TorsoAnimator>();
                return m_Animator;
            }
        }

        public TorsoDragger Dragger
        {
            get
            {
                m_Dragger = m_Dragger ?? GetComponent<TorsoDragger>();
                return m_Dragger;
            }
        }

        public TorsoLimbReactor LimbReactor
        {
            get
            {
                m_LimbReactor = m_LimbReactor ?? GetComponent<TorsoLimbReactor>();
                return m_LimbReactor;
            }
        }

        public TorsoRestorer Restorer
        {
            get
            {
                m_Restorer = m_Restorer ?? GetComponent<TorsoRestorer>();
                return m_Restorer;
            }
        }

        public TorsoMover Mover
        {
            get
            {
                m_Mover = m_Mover ?? GetComponent<TorsoMover>();
                return m_Mover;
            }
        }

        // Public Accessors //

        // The position of the torso
        public Vector2 Position
        {
            get
            {
                return Transform.position;
            }
            set
            {
                // Only x and y change; the current z depth is kept.
                Transform.position = (Vector3)value + (Transform.position.z * Vector3.forward);
            }
        }

        // The rotation of the torso
        public float Rotation
        {
            get
            {
                // Reads the z Euler angle through MathUtil.WrappedAngle. The setter writes only
                // the z angle, so any x or y rotation is reset to zero.
                return MathUtil.WrappedAngle(Transform.eulerAngles.z);
            }
            set
            {
                Transform.eulerAngles = value * Vector3.forward;
            }
        }

        // The body vertical scale
        public float Length
        {
            get { return GetLength(); }
            set { SetLength(value); }
        }

        // The unscaled body vertical size
        public float NaturalLength
        {
            get
            {
                // The sockets container has unit local scale under the torso, so this value is in
                // torso-local units and does not change when Length rescales the torso.
                return NeckSocket.Transform.localPosition.y;
            }
        }

        // The robot to which the body pertains
        public RoboPuppet Robot
        {
            get
            {
                m_Robot = m_Robot ?? GetComponentInParent<RoboPuppet>();
                return m_Robot;
            }
        }

        // The part's shape
        public TorsoShape Shape
        {
            get
            {
                m_Shape = m_Shape ?? GetComponentInChildren<TorsoShape>();
                return m_Shape;
            }
        }

        // The base of the torso
        public TorsoAnchor Anchor
        {
            get
            {
                m_Anchor = m_Anchor ?? CreateAnchor();
                return m_Anchor;
            }
        }

        // The point at which the torso attaches to its anchor
        public TorsoAnchorSocket AnchorSocket
        {
            get
            {
                // The anchor socket is placed at NaturalLength above the container origin, which
                // is the same height as the neck socket.
                m_AnchorSocket = m_AnchorSocket ?? CreateAnchorSocket();
                return m_AnchorSocket;
            }
        }

        // The point where the neck is connected to the torso
        public LimbSocket NeckSocket
        {
            get
            {
                if (!m_NeckSocket)
                {
                    // A negative check rather than a cached null, so the lookup repeats on each
                    // access until a socket is found. It only succeeds if a limb's GameObject is
                    // named "Neck", because sockets take their limb's name.
                    m_NeckSocket = GetLimbSocketByName("Neck");
                }
                return m_NeckSocket;
            }
        }

        // All limb sockets
        public HashSet<LimbSocket> LimbSockets
        {
            get
            {
                // Sockets are built once from Robot.Limbs on first access; a limb added later gets
                // no socket.
                m_LimbSockets = m_LimbSockets ?? CreateSockets();
                return m_LimbSockets;
            }
        }

        // The container for sockets
        public Transform SocketsContainer
        {
            get
            {
                m_SocketsContainer = m_SocketsContainer ?? CreateSocketsContainer();
                return m_SocketsContainer;
            }
        }

        // The Unity transform
        public Transform Transform
        {
            get
            {
                m_Transform = m_Transform ?? GetComponent<Transform>();
                return m_Transform;
            }
        }

        // Methods //
        
        // Called by the robot update
        public void ApplyUpdate()
        {
            Animator.ApplyUpdate();
            Dragger.ApplyUpdate();
            Restorer.ApplyUpdate();
            Mover.ApplyUpdate();
            // Sockets are applied last so the limbs follow the torso pose that the controllers
            // produced this frame.
            ApplySockets();
        }

        // Find a socket by its name
        public LimbSocket GetLimbSocketByName(string name)
        {
            foreach (LimbSocket socket in LimbSockets)
            {
                // Returns the first match in HashSet enumeration order, which is unspecified, so
                // duplicate names give an arbitrary pick.
                if (socket.name == name)
                {
                    return socket;
                }
            }
            return null;
        }

        // Create the anchor that our torso will use as its base
        private TorsoAnchor CreateAnchor()
        {
            TorsoAnchor anchor = new GameObject("TorsoAnchor").AddComponent<TorsoAnchor>();
            // The anchor is parented to the torso's parent, so it does not inherit the torso's
            // rotation or length scaling.
            anchor.Transform.parent = Transform.parent;
            return anchor;
        }

        // Create the point that will be connected to the anchor
        private TorsoAnchorSocket CreateAnchorSocket()
        {
            TorsoAnchorSocket socket = new GameObject("AnchorSocket").AddComponent<TorsoAnchorSocket>();
            socket.Transform.parent = SocketsContainer;
            socket.Transform.localPosition = NaturalLength * Vector2.up;
            return socket;
        }

        // Apply the socket transformations to the limbs
        private void ApplySockets()
        {
            foreach (LimbSocket socket in LimbSockets)
            {
                socket.Apply();
            }
        }

        // The container for sockets
        private Transform CreateSocketsContainer()
        {
            // An identity local transform makes coordinates in the container equal to torso-local
            // coordinates.
            Transform container = new GameObject("Sockets").GetComponent<Transform>();
            container.parent = Transform;
            container.localPosition = Vector3.zero;
            container.localRotation = Quaternion.identity;
            container.localScale = Vector3.one;
            return container;
        }
        
        // Create the list of sockets from the parent robot's limbs
        private HashSet<LimbSocket> CreateSockets()
        {
            HashSet<LimbSocket> sockets = new HashSet<LimbSocket>();
            foreach (RoboLimb limb in Robot.Limbs)
            {
                sockets.Add(CreateSocketForLimb(limb));
            }
            return sockets;
        }

        // Create a socket to connect the given limb to the torso
        private LimbSocket CreateSocketForLimb(RoboLimb limb)
        {
            LimbSocket socket = new GameObject(limb.name).AddComponent<LimbSocket>();
            socket.Transform.parent = SocketsContainer;
            socket.Transform.localPosition = Vector3.zero;
            socket.Transform.localRotation = Quaternion.identity;
            socket.Limb = limb;
            // The socket is parented and zeroed first, then moved to the limb's origin.
            socket.Position = limb.Origin;
            return socket;
        }

		// The length of this body
		private float GetLength()
		{
            // Example: with NaturalLength 2 and y scale 1.5, the length is 3.
            return NaturalLength * Transform.localScale.y;
        }

		// Set this body's length
		private void SetLength(float value)
		{
            // The length is floored at 10% of the natural length. Example: with natural 2 and
            // value 3, y = 1.5 and x ≈ 0.667. A value of 0.1 is raised to 0.2, giving y = 0.1 and
            // x = 10, so x·y stays 1.
            value = Mathf.Max(0.1f * NaturalLength, value);
            Vector3 localScale = Vector3.one;
            localScale.x = NaturalLength / value;
            localScale.y = value / NaturalLength;
            Transform.localScale = localScale;
        }
	}
}
