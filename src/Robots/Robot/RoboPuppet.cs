/*
 * Root component of an assembled robot puppet. It owns a generated Parts container that attached
 * parts are reparented into, and caches its limbs, heads and motorized parts. It fans settings out
 * to every limb or head: detachability, dangling, posing, motor throttle, face expressions, gaze
 * and audio gain. Each frame Update runs the behaviour controller, face-motion tracker, torso and
 * swayer, then updates each limb and lets the torso react to that limb's pull. While parts are
 * detachable, the head and motorized-part sets are rebuilt on every read so they follow parts
 * being added or removed; otherwise they are cached.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Robots.Robot
{
    public class RoboPuppet : MonoBehaviour, ILimbObserver
    {
        #region Private Members

        private BoltEmitter m_BoltEmitter;
        private RoboPuppetFaceMotionTracker m_FaceMotionTracker;
        private RoboPuppetRestPointAnimator m_RestPointAnimator;
        private RoboPuppetJolter m_Jolter;
        private RoboPuppetSwayer m_Swayer;
        private RobotBehaviourController m_BehaviourController;
        /// <summary>
        /// Records the last value passed to SetFaceExpressionType, even if a head skipped it
        /// because it was not loaded.
        /// </summary>
        private FaceExpressionType m_FaceExpressionType;
        private bool m_IsPartsDetachable;
        private bool m_IsLimbsDangleEnabled;
        private bool m_IsLimbsPoseable;
        /// <summary>
        /// Gathered once from the whole hierarchy on first access and never refreshed.
        /// </summary>
        private List<RoboLimb> m_Limbs;
        /// <summary>
        /// This cache and m_MotorizedParts are cleared by SetPartsDetachable and only reused while
        /// parts are not detachable.
        /// </summary>
        private HashSet<Head> m_Heads;
        private HashSet<MotorizedPart> m_MotorizedParts;
        private Transform m_PartsContainer;
        private Torso m_Torso;
        private Transform m_Transform;

        #endregion

        #region Properties

        public BoltEmitter BoltEmitter
        {
            get { return m_BoltEmitter = m_BoltEmitter ?? this.GetComponentInChildren<BoltEmitter>(); }
        }

        public RoboPuppetFaceMotionTracker FaceMotionTracker
        {
            get { return m_FaceMotionTracker = m_FaceMotionTracker ?? this.GetComponent<RoboPuppetFaceMotionTracker>(); }
        }

        public RoboPuppetRestPointAnimator RestPointAnimator
        {
            get { return m_RestPointAnimator = m_RestPointAnimator ?? this.GetComponent<RoboPuppetRestPointAnimator>(); }
        }

        public RoboPuppetJolter Jolter
        {
            get { return m_Jolter = m_Jolter ?? this.GetComponent<RoboPuppetJolter>(); }
        }

        public RoboPuppetSwayer Swayer
        {
            get { return m_Swayer = m_Swayer ?? this.GetComponent<RoboPuppetSwayer>(); }
        }

        public RobotBehaviourController BehaviourController
        {
            get { return m_BehaviourController = m_BehaviourController ?? this.GetComponentInChildren<RobotBehaviourController>(); }
        }

        public bool IsPartsDetachable
        {
            get { return m_IsPartsDetachable; }

            set { SetPartsDetachable(value); }
        }

        public bool IsLimbsDangleEnabled
        {
            get { return m_IsLimbsDangleEnabled; }

            set { SetLimbsDangleEnabled(value); }
        }

        public bool IsLimbsPoseable
        {
            get { return m_IsLimbsPoseable; }

            set { SetLimbsPoseable(value); }
        }

        public HashSet<Head> Heads
        {
            get
            {
                // While parts are detachable, every read allocates a new set from the Parts
                // container, so repeated reads in one frame repeat the component search.
                if (IsPartsDetachable || m_Heads == null)
                    m_Heads = new HashSet<Head>(PartsContainer.GetComponentsInChildren<Head>());

                return m_Heads;
            }
        }

        public HashSet<MotorizedPart> MotorizedParts
        {
            get
            {
                if (IsPartsDetachable || m_MotorizedParts == null)
                    m_MotorizedParts = new HashSet<MotorizedPart>(PartsContainer.GetComponentsInChildren<MotorizedPart>());

                return m_MotorizedParts;
            }
        }

        public List<RoboLimb> Limbs
        {
            // Searches the whole puppet, whereas Heads and MotorizedParts search only the Parts
            // container.
            get { return m_Limbs = m_Limbs ?? new List<RoboLimb>(this.GetComponentsInChildren<RoboLimb>()); }
        }

        public Transform PartsContainer
        {
            // Created on first access, so reading Heads or MotorizedParts or calling AttachPart
            // adds a child object named Parts if none exists yet.
            get { return m_PartsContainer = m_PartsContainer ?? CreatePartsContainer(); }
        }

        public Torso Torso
        {
            get { return m_Torso = m_Torso ?? this.GetComponentInChildren<Torso>(); }
        }

        public Transform Transform
        {
            get { return m_Transform = m_Transform ?? this.GetComponent<Transform>(); }
        }

        #endregion

        #region Methods

        #region Public.API

        public void AttachPart(Part part, PartProng prong)
        {
            // A null or destroyed prong makes this a no-op, and the part is not reparented.
            if (prong)
            {
                // The part is reparented before the prong attaches it.
                part.Transform.SetParent(PartsContainer);
                prong.Attach(part);
            }
        }

        public bool ContainsPart(Part part)
        {
            // False when the part has no attached prong, or when that prong's limb is not one of
            // this robot's limbs.
            return part.AttachedProng && Limbs.Contains(part.AttachedProng.Limb);
        }

        public bool ContainsProng(PartProng prong)
        {
            return Limbs.Contains(prong.Limb);
        }

        public void ClearPartObservers()
        {
            // GetComponentsInChildren skips inactive objects by default, so parts on inactive
            // objects keep their observers.
            foreach (var part in PartsContainer.GetComponentsInChildren<Part>())
                part.ClearObserver();
        }

        public void ClearTorsoSkinObservers()
        {
            foreach (var skin in this.Torso.GetComponentsInChildren<TorsoSkin>())
                skin.ClearObserver();
        }

        public void LockTorsoSkins()
        {
            foreach (var skin in this.Torso.GetComponentsInChildren<TorsoSkin>())
            {
                // Disable components that drive skeletal motion

                skin.enabled = false;
                // The touch area is disabled along with the skin.
                skin.TouchArea.enabled = false;
            }
        }

        public PartProng FindClosestProng(Vector2 worldPoint, bool omitAttached)
        {
            PartProng result = null;
            // Squared distances keep the same ordering as true distances without square roots.
            float closestSqrDistance = float.PositiveInfinity;

            foreach (var limb in Limbs)
            {
                if (omitAttached && limb.Prong.AttachedPart) continue;
                var delta = worldPoint - limb.Prong.Position;
                float sqrDist = delta.sqrMagnitude;
                // A tie is not skipped, so among equally close prongs the later limb in the list
                // wins.
                if (sqrDist > closestSqrDistance) continue;
                closestSqrDistance = sqrDist;
                result = limb.Prong;
            }

            // Null when there are no limbs, or when omitAttached is true and every prong holds a
            // part.
            return result;
        }

        public RoboLimb FindLimbByType(LimbType type)
        {
            foreach (var limb in Limbs)
            {
                // If several limbs share a type, the first one in list order is returned.
                if (limb.Type == type) return limb;
            }

            return null;
        }

        public void SetPartsDetachable(bool value)
        {
            // Every prong gets the flag first; clearing both caches then makes the next read of
            // Heads or MotorizedParts rebuild them.
            foreach (var limb in Limbs) limb.Prong.IsDetachEnabled = value;

            m_IsPartsDetachable = value;
            m_Heads = null;
            m_MotorizedParts = null;
        }

        public void SetLimbsDangleEnabled(bool value)
        {
            foreach (var limb in Limbs) limb.Dangler.IsEnabled = value;

            m_IsLimbsDangleEnabled = value;
        }

        public void SetLimbsPoseable(bool value)
        {
            foreach (var limb in Limbs) limb.Dragger.IsPoseable = value;

            m_IsLimbsPoseable = value;
        }

        public void SetMotorizedPartsThrottle(float value)
        {
            foreach (var part in MotorizedParts) part.Motor.Throttle = value;
        }

        public void SetTorsoPlaybackSpeed(float value)
        {
            this.Torso.Animator.PlaybackSpeed = value;
        }

        public FaceExpressionType GetFaceExpressionType()
        {
            return m_FaceExpressionType;
        }

        public void SetFaceExpressionType(FaceExpressionType value)
        {
            SetFaceExpressionType(value, false);
        }

        public void SetFaceExpressionType(FaceExpressionType value, bool force)
        {
            // A head skips the value if it is not loaded, but m_FaceExpressionType still records
            // it.
            foreach (var head in Heads) head.SetFaceExpressionType(value, force);

            m_FaceExpressionType = value;
        }

        public bool FaceExpressionsAreLoaded(FaceExpressionType[] types)
        {
            foreach (var head in Heads)
            {
                // Returns true when there are no heads.
                if (!head.FaceLoader.IsLoaded(types)) return false;
            }

            return true;
        }

        public void LoadFaceExpressions(FaceExpressionType[] types)
        {
            foreach (var head in Heads) head.FaceLoader.Load(types);
        }

        public void LookAt(Transform target)
        {
            foreach (var head in Heads) head.LookAt(target);
        }

        public void UpdateFaceAudioMix()
        {
            const float kHeadGain = 1f;

            // Off-neck heads split unit gain: with 3 heads, one on the neck, the neck head gets 1
            // and the other two get 1/3 each. Max keeps the divisor at least 1 when there are no
            // heads.
            float perHeadGain = 1f / Mathf.Max(1, 1f * Heads.Count);

            foreach (var head in Heads)
            {
                // Each head must have an attached prong here, or this line throws.
                bool isOnNeck = head.AttachedProng.Limb.Type == LimbType.Neck;

                head.FaceAnimator.AudioGain = isOnNeck ? kHeadGain : perHeadGain;
            }
        }

        #endregion

        #region Private.Callbacks

        private void Update()
        {
            // The behaviour controller runs first; limbs are updated last, and each limb pulls the
            // torso right after its own update.
            BehaviourController.ApplyUpdate();

            FaceMotionTracker.ApplyUpdate();
            Torso.ApplyUpdate();
            Swayer.ApplyUpdate();

            UpdateLimbs();
        }

        #endregion

        #region Private.Methods

        private Transform CreatePartsContainer()
        {
            // A new GameObject always has a Transform. Resetting the local pose puts the container
            // exactly on the robot's frame.
            var result = new GameObject("Parts").GetComponent<Transform>();
            result.parent = Transform;
            result.localPosition = Vector3.zero;
            result.localRotation = Quaternion.identity;
            result.localScale = Vector3.one;

            return result;
        }

        #endregion

        #region ILimbObservable.Implementation

        public void OnGrabLimb(RoboLimb limb)
        {
            // Heads look at the attached part if there is one, otherwise at the bare prong.
            var target = limb.Prong.AttachedPart ? limb.Prong.AttachedPart.Transform : limb.Prong.Transform;
            LookAt(target);
        }

        /// <summary>
        /// Releasing a limb leaves the heads' gaze unchanged.
        /// </summary>
        public void OnReleaseLimb(RoboLimb limb)
        {
        }

        #endregion

        #region Private.Methods.Limbs

        private void UpdateLimbs()
        {
            foreach (var limb in Limbs) UpdateLimb(limb);
        }

        private void UpdateLimb(RoboLimb limb)
        {
            limb.ApplyUpdate();
            PullTorsoWithLimb(limb);
        }

        private void PullTorsoWithLimb(RoboLimb limb)
        {
            Torso.LimbReactor.ReactLimbPull(limb);
        }

        #endregion

        #endregion
    }
}
