/*
 * Lets a player drag the pinata by touch and lets robot limbs hit it, turning both into sequencer
 * triggers, damage and face reactions. A touch turns off the pinata's physics and starts the
 * DragUpdate coroutine. That coroutine eases the pinata toward the finger every frame and fires
 * the sequencer at a quickening rate while the touch is held. Ending the touch stops the coroutine
 * and hands the last drag step back to physics as velocity. A fast enough limb contact pushes and
 * damages the pinata, and DisableSequencer ends any drag in progress and restores physics.
 */
using CalterelTouch;
using Robots.Cupcake;
using UnityEngine;

namespace Robots.Pinata
{
    public class PinataSequencerTrigger : Robots.Robot.SequencerTrigger
    {

    #region         References
        
        [System.NonSerialized]
        private PinataPhysics m_PinataPhysics;
        /// <summary>
        /// Found on this object or a parent on first read and cached in the field; the other
        /// references below follow the same pattern.
        /// </summary>
        public PinataPhysics PinataPhysics
        {
                get { return m_PinataPhysics
                        ?? (m_PinataPhysics = GetComponentInParent<PinataPhysics>()); }
        }

        [System.NonSerialized]
        private Pinata m_Pinata;
        [System.NonSerialized]
        private RobotFaceReactionManager m_RobotFaceReactionManager;
        public RobotFaceReactionManager RobotFaceReactionManager
        {
                get { return m_RobotFaceReactionManager
                        ?? (m_RobotFaceReactionManager = GetComponentInParent<RobotFaceReactionManager>()); }
        }
        [System.NonSerialized]
        private BounceScale m_BounceScale;
        public BounceScale BounceScale
        {
                get { return m_BounceScale
                        ?? (m_BounceScale = GetComponentInParent<BounceScale>()); }
        }

        [System.NonSerialized]
        private PinataManager m_PinataManager;
        private PinataManager PinataManager
        {
            get { return m_PinataManager
                        ?? (m_PinataManager = GetComponentInParent<PinataManager>()); }
        }
        private Pinata Pinata
        {
            get { return m_Pinata
            ?? (m_Pinata = GetComponentInParent<Pinata>());  }
        }

        [System.NonSerialized]
        private Collider2D m_Collider;
        private Collider2D Collider
        {
            get { return m_Collider ?? (m_Collider = GetComponent<Collider2D>()); }
        }


        [System.NonSerialized]
        ConfettiManager m_ConfettiManager;
        ConfettiManager ConfettiManager
        {
            get { return m_ConfettiManager
                        ?? (m_ConfettiManager = GetComponentInParent<ConfettiManager>()); }
        }

        
        [System.NonSerialized]
        private JalteTra.AudioSet m_Audio;
        JalteTra.AudioSet Audio
        {
            get { return m_Audio ?? (m_Audio = GetComponent<JalteTra.AudioSet>()); }
        }


        #endregion references
        
    #region         Touches
        [Header("Tap")]
        [Range(0f, 1f)]
        public float TapTimeLimit = 0.2f;
        [Range(0f, 10f)]
        public float TapDistanceLimit = 1.5f;
        #endregion touches
    #region         Robot Touching Pinata
        /// <summary>
        /// Scales the limb's end velocity into the force pushed onto the pinata physics.
        /// </summary>
        [SerializeField]
        float m_HitForceMultiplier = 0.5f;
        public float HitForceMultiplier { get { return m_HitForceMultiplier; } }
        #endregion
        
        /// <summary>
        /// Handle to the running DragUpdate coroutine, kept so touch end or DisableSequencer can
        /// stop it; set back to null by both.
        /// </summary>
        Coroutine DragUpdateRef { get; set; }
        /// <summary>
        /// World-space offset from the touch point to this trigger's position at grab time, added
        /// to each touch point so the grabbed spot stays under the finger instead of snapping to
        /// it.
        /// </summary>
        Vector3 GrabOffset { get; set; }
        /// <summary>
        /// Per-frame step the drag last applied; on release it becomes the velocity handed to
        /// physics, so the pinata carries the throw.
        /// </summary>
        Vector3 CurrentDragVelocity { get; set; }

        /// <summary>
        /// Speed that deals one point of damage: damage is speed divided by this value, so smaller
        /// values give more damage per hit.
        /// </summary>
        [SerializeField]
        float m_SpeedPerDamagePoint = 0.03f;
        float SpeedPerDamagePoint { get { return m_SpeedPerDamagePoint; } }

        /// <summary>
        /// Base seconds of holding before the first held-touch hit; later hits divide it by a
        /// growing factor.
        /// </summary>
        [SerializeField]
        float m_TapHoldPinataHitInterval = 0.7f;
        float TapHoldPinataHitInterval { get { return m_TapHoldPinataHitInterval; } }

        /// <summary>
        /// Once the shortened hit interval drops below this many seconds, each held-touch hit also
        /// plays the combo face reaction.
        /// </summary>
        [SerializeField]
        float m_RoboReactMadAtHitSpeedInterval = 0.4f;
        float RoboReactMadAtHitSpeedInterval { get { return m_RoboReactMadAtHitSpeedInterval; } }

        float TapHoldCurrentTime { get; set; }


        #region         Touches
                /// <summary>
                /// Physics is switched off before the drag starts so the coroutine alone moves the
                /// pinata; the touch point's depth is set to the pinata's so the offset is taken in
                /// its plane.
                /// </summary>
                protected override void OnUserTouchBegin()
                {
                        base.OnUserTouchBegin();
                        BounceScale.Bounce(0.06f);
                        Audio.Play("Audio_Tap");
                        RobotFaceReactionManager.Look(Transform, true);

                        PinataPhysics.DisablePhysics();

                        Vector3 grabPosition = TouchArea.Camera.ScreenToWorldPoint(
                                Touch.Position);
                        grabPosition.z = Pinata.Transform.position.z;

                        GrabOffset = Transform.position - grabPosition;
                        DragUpdateRef = StartCoroutine(DragUpdate());
                }

                /// <summary>
                /// A quick flick therefore throws the pinata, since the last per-frame drag step
                /// becomes its velocity.
                /// </summary>
                protected override void OnUserTouchEnd()
                {
                        base.OnUserTouchEnd();
                        StopCoroutine(DragUpdateRef);
                        DragUpdateRef = null;
                        PinataPhysics.EnablePhysics(CurrentDragVelocity);
                        RobotFaceReactionManager.ReleaseLockedLookAt();
                }
        #endregion


        #region         Limbs
                /// <summary>
                /// Only limbs with end velocity above 0.05 count as a hit on entry, while exit
                /// always ends the touch.
                /// </summary>
                protected override void OnLimbEnter(Robots.Robot.RoboLimb limb)
                {
                        if (limb.Mover.EndVelocity.magnitude > .05f)
                        {
                                OnRobotTouchBegin(limb);                        
                        }
                }

                protected override void OnLimbExit(Robots.Robot.RoboLimb limb)
                {
                        OnRobotTouchEnd(limb);
                }

                /// <summary>
                /// Example: with the default SpeedPerDamagePoint of 0.03 and multiplier 0.5, a limb
                /// moving at 0.3 deals 10 damage and pushes with half its velocity.
                /// </summary>
                protected override void OnRobotTouchBegin(Robots.Robot.RoboLimb limb)
                {
                        base.OnRobotTouchBegin(limb);
                        BounceScale.Bounce(0.06f);
                        PinataPhysics.AddForce(limb.Mover.EndVelocity * HitForceMultiplier);
                        RobotFaceReactionManager.React_PinataHit(Transform);
                        Pinata.DamagePinata(limb.Mover.EndVelocity.magnitude / SpeedPerDamagePoint);
                }

                protected override void OnRobotTouchEnd(Robots.Robot.RoboLimb limb)
                {
                        base.OnRobotTouchEnd(limb);
                }
        #endregion

        #region
                /// <summary>
                /// Runs once per frame while a touch is held; the loop ends when Touch becomes
                /// null, and the coroutine may also be stopped from outside.
                /// </summary>
                System.Collections.IEnumerator DragUpdate()
                {
                        // Divisor for the hit interval, raised by 0.2 per held-touch hit, so hits
                        // come faster the longer the touch is held.
                        float tapHoldHitStack = 1;
                        TapHoldCurrentTime = 0f;

                        while (Touch != null)
                        {
                                Vector3 newPos = TouchArea.Camera.ScreenToWorldPoint(
                                        Touch.Position);
                                newPos.z = Pinata.Transform.position.z;
                                newPos += GrabOffset;
                                // Moves half the remaining gap each frame: a pinata 2 units behind
                                // a still finger steps 1, then 0.5, easing in.
                                CurrentDragVelocity = (newPos - Pinata.Transform.position) * 0.5f;
                                Pinata.Transform.position += CurrentDragVelocity;

                                PinataPhysics.UpdateRopeEndPointPosition();

                                TapHoldCurrentTime += Time.deltaTime;
                                // With defaults 0.7 and 0.4, hits land after 0.7, 0.583, 0.5 and
                                // 0.4375 s as the divisor climbs to 1.2, 1.4, 1.6 and 1.8. On the
                                // fourth hit 0.7 / 1.8 ≈ 0.389 falls under 0.4, so the combo
                                // reaction starts there and repeats on every later hit.
                                if(TapHoldCurrentTime >= TapHoldPinataHitInterval / tapHoldHitStack) {

                                        // difficulty increases each time trigger is activated
                                        tapHoldHitStack += 0.2f;
                                        TapHoldCurrentTime = 0;
                                        // Grab and release are fired back to back in the same
                                        // frame, counting as one hit for this trigger.
                                        Sequencer.OnGrabTrigger(this);
                                        Sequencer.OnReleaseTrigger(this);

                                        if(TapHoldPinataHitInterval / tapHoldHitStack < RoboReactMadAtHitSpeedInterval) {
                                                RobotFaceReactionManager.React_PinataHitCombo(Pinata.Transform);
                                        }
                                }

                                yield return null;
                        }
                }
        #endregion
               

        public void EnableSequencer()
        {
                IsSequencerEnabled = true;
                TouchArea.enabled = true;
        }
        
        /// <summary>
        /// Forces the current touch to release before input goes off, stops any drag still running,
        /// and returns the pinata to physics at rest rather than with the last drag step.
        /// </summary>
        public void DisableSequencer()
        {
            ForceRelease();
            IsSequencerEnabled = false;
            TouchArea.enabled = false;
            
            if (DragUpdateRef != null)
            {
                StopCoroutine(DragUpdateRef);
                DragUpdateRef = null;
            }

            PinataPhysics.EnablePhysics(Vector3.zero);
        }
    }
}
