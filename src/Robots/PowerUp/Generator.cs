using System.Collections.Generic;
using CalterelTouch;
using TalveLio;
using UnityEngine;

namespace Robots.PowerUp {

    /// <summary>
    /// This class models a generator powerup.  
    ///
    /// This class is responsible for managing game state.  It handles player input, and
    /// calculates updates to be applied to the game state each frame.  It does not handle
    /// rendering though.  It updates the generator component game objects, which are
    /// responsible for rendering themselves and have no understanding of the game state of
    /// the generator.
    /// 
    /// Some examples of the game state managed by this class are the angle of the crank, the
    /// current charge of the device, the current speed of the flywheel and whether or not
    /// the charge can be dissipated.  As the player changes this state, the component
    /// behaviors are updated to visually reflect the state.
    /// 
    /// The nature of this method of managing game state is somewhat in between a component
    /// and a system.  This class relies on composition as well as a system structure
    /// internally since the components cannot independently control themselves.  But from an
    /// external perspective (ie, from the view of another class calling this one), it is
    /// treated as a component since it has no external dependencies and all of its internal
    /// dependencies are handled by this class.
    /// 
    /// It is also the intention of this script that this is the only one of its type in the
    /// game and that it operates independent of the framerate and operates from some external
    /// source of timed updates.
    /// </summary>
    public class Generator : MonoBehaviour, ITouchAreaObserver
    {

#region         Delegated Properties
        /// <summary>
        /// Returns true if the crank is spinning
        /// </summary>
        public bool IsCrankMoving { 
                // The 0.1 dead zone keeps tiny residual velocity from counting as spinning.
                get { return Mathf.Abs(Crank.Velocity) > 0.1f; }
        }
        
        /// <summary>
        /// Returns true if the crank is being touched by the player
        /// </summary>
        public bool IsGrabbed { get { return Touch != null; } }

        /// <summary>
        /// Gets/Sets if the "arc dissipation latch" is active.  If the latch is off, then
        /// any arcs that have been stored up will build until they discharge in an
        /// explosion.
        /// </summary>
        public bool IsLatched
        {
                get { return Latch.IsActive;  }
                set { Latch.IsActive = value; }
        }

        /// <summary>
        /// The current world positions of the generator arc points.  (ie, from the rods)
        /// </summary>
        public List<Vector2> ArcPoints
        {
                get {
                        List<Vector2> points = new List<Vector2>() ;
                        foreach (GeneratorRod rod in Rods)
                        {
                                points.Add(rod.CalculateArcPoint(ArcPowerLevel));
                        }
                        return points;
                }
        }

        /// <summary>
        /// Get the current charge level of the device from 0-1 where 0 is no charge and 1
        /// is a fully charged device.
        /// </summary>
        public float ArcPowerLevel { get { return ArcController.PowerLevel; } }

        /// <summary>
        /// Get the charge level of the flywheel from 0-1 where 0 means it is not charged at
        /// all and 1 means it is fully charged.
        /// </summary>
        public float FlywheelPowerLevel { get { return Flywheel.PowerLevel; } }
#endregion delegated properties

#region         References
        /// <summary>
        /// Core component that manages the charge that the generator discharges as an arc
        /// </summary>
        GeneratorArcController m_ArcController;
        GeneratorArcController ArcController
        {               
                get
                {
                        m_ArcController = m_ArcController ?? GetComponentInChildren<GeneratorArcController>();
                        return m_ArcController;
                }
        }


        /// <summary>
        /// Core component for managing the state of the crank
        /// </summary>
        GeneratorCrank m_Crank;
        GeneratorCrank Crank
        {               
                get
                {
                        m_Crank = m_Crank ?? GetComponentInChildren<GeneratorCrank>();
                        return m_Crank;
                }
        }

        /// <summary>
        /// Core component for managing the state of the flywheel that determines how charged
        /// the arc is
        /// </summary>
        GeneratorFlywheel m_Flywheel;
        GeneratorFlywheel Flywheel
        {               
                get
                {
                        m_Flywheel = m_Flywheel ?? GetComponentInChildren<GeneratorFlywheel>();
                        return m_Flywheel;
                }
        }

        /// <summary>
        /// Core game component for managing the state of the arc discharge latch
        /// </summary>
        GeneratorLatch m_Latch;
        GeneratorLatch Latch
        {               
                get
                {
                        m_Latch = m_Latch ?? GetComponentInChildren<GeneratorLatch>();
                        return m_Latch;
                }
        }

        GeneratorRod[] m_Rods;
        GeneratorRod[] Rods
        {
                get
                {
                        m_Rods = m_Rods ?? GetComponentsInChildren<GeneratorRod>();
                        return m_Rods;
                }
        }

        GeneratorAudioController m_AudioController;
        GeneratorAudioController AudioController
        {               
                get
                {
                        m_AudioController = m_AudioController
                                ?? GetComponentInChildren<GeneratorAudioController>();
                        return m_AudioController;
                }
        }


        TouchArea m_TouchArea;
        public TouchArea TouchArea
        {
            get { return m_TouchArea ?? (m_TouchArea = GetComponent<TouchArea>()); }
        }

        Transform m_Transform;
        public Transform Transform
        {
            get { return m_Transform ?? (m_Transform = GetComponent<Transform>()); }
        }
#endregion references

        /// <summary>
        /// The single touch driving the crank; null when not grabbed.
        /// </summary>
        Touch Touch { get; set; }
        /// <summary>
        /// Angle of the touch around the crank from the previous frame, used to compute the
        /// per-frame delta.
        /// </summary>
        float TouchAngle { get; set; }

#region         ITouchAreaObserver
        public void OnTouchCancelled(TouchArea touchArea, Touch touch) {
                Release(touch);
        }

        public void OnTouchDown(TouchArea touchArea, Touch touch) {
                Grab(touch);
        }

        /// <summary>
        /// Sliding onto the crank grabs it just as a touch-down does.
        /// </summary>
        public void OnTouchEnter(TouchArea touchArea, Touch touch) {
                Grab(touch);
        }

        /// <summary>
        /// Leaving the area keeps the grab, so the player can keep cranking outside the touch area.
        /// </summary>
        public void OnTouchExit(TouchArea touchArea, Touch touch) {
                // NOTE: Intentionally left blank.
        }

        public void OnTouchUp(TouchArea touchArea, Touch touch) {
                Release(touch);
        }
#endregion

        /// <summary>
        /// Only the first touch is taken; others are ignored until it is released.
        /// </summary>
        void Grab(Touch touch)
        {
                if (!IsGrabbed)
                {
                        Touch = touch;
                        // Seeds the reference angle so the first update has no jump.
                        TouchAngle = CalculateTouchAngle(Touch);
                }
        }

        void Release(Touch touch)
        {
                // Only the touch that grabbed may release, so a second finger lifting does not
                // drop the crank.
                if (IsGrabbed && (Touch == touch))
                {
                        if (Touch.IsTap) { Tap(); }
                        Touch = null;
                }
        }

        /// <summary>
        /// A tap nudges the crank in the flywheel's current spin direction, or negative when the
        /// flywheel is below 0.1 speed.
        /// </summary>
        void Tap()
        {
                float velocityInactiveThreshold = 0.1f;
                float direction = Mathf.Abs(Flywheel.RotationVelocity) < velocityInactiveThreshold ? -1 :
                        Mathf.Sign(Flywheel.RotationVelocity);
                Crank.ScrollTarget += direction * Crank.ScrollPerTap;
        }

        /// <summary>
        /// Order matters: crank input feeds the flywheel, the flywheel drives rod shake and arc
        /// charge, and audio reads the updated levels.
        /// </summary>
        public void ApplyUpdate()
        {
                UpdateCrank();
                UpdateFlywheel();
                UpdateRods();
                UpdateArc();
                UpdateAudio();
        }

        void UpdateCrank()
        {
                if (IsGrabbed) {
                        float touchAngle = CalculateTouchAngle(Touch);
                        // Wrapping avoids a near-full-turn jump when the angle crosses the wrap
                        // boundary.
                        float angleDelta = MathUtil.WrappedAngle(touchAngle - TouchAngle);
                        Crank.ScrollTarget += angleDelta;
                        TouchAngle = touchAngle;
                }
                Crank.UpdateScroll();
        }


        float CalculateTouchAngle(Touch touch)
        {
                Vector2 touchPoint = TouchArea.Camera.ScreenToWorldPoint(touch.Position);
                Vector2 localPoint = touchPoint - Crank.Position;
                return MathUtil.SignedAngle(Vector2.right, localPoint);
        }

        void UpdateFlywheel()
        {
                Flywheel.ApplyTorque(Crank.Velocity);
                Flywheel.UpdateRotation();
        }

        void UpdateRods()
        {
                foreach (var rod in Rods)
                {
                        rod.UpdateShake(Flywheel.PowerLevel);
                }
        }

        void UpdateArc()
        {
                // While latched the arc keeps its stored charge and never falls below it;
                // unlatched it follows the flywheel.
                float arcCharge = IsLatched ? Mathf.Max(ArcPowerLevel, FlywheelPowerLevel) :
                        FlywheelPowerLevel;
                ArcController.UpdateArc(ArcPoints, arcCharge);
        }

        public void PlayInSound() { AudioController.TurnOnArc(); }
        public void QuietArc() { AudioController.ReduceArcSound(); }

        void UpdateAudio()
        {
                AudioController.UpdateSpinSound(Flywheel.PowerLevel);
                AudioController.UpdateArcSound(ArcPowerLevel);
        }
    }
}
