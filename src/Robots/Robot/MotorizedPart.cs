/*
 * Gives a part a motor that drives every gear beneath it. Each frame the motor is updated first,
 * then each gear reads from it, and then the base part update runs. Taps, trigger entries and
 * attachment power the motor for 60 frames, and detaching zeroes its throttle and power.
 */
using UnityEngine;

namespace Robots.Robot
{
    public class MotorizedPart : Part
    {
        private PartGear[] m_Gears;
        private PartMotor m_Motor;

        public PartMotor Motor
        {
            get
            {
                // Uses an existing motor component or adds one, so Motor is never null once read.
                m_Motor = m_Motor ?? GetComponent<PartMotor>() ?? gameObject.AddComponent<PartMotor>();
                return m_Motor;
            }
        }

        protected PartGear[] Gears
        {
            get
            {
                // Looked up once, so gears added to the hierarchy later are not driven.
                m_Gears = m_Gears ?? GetComponentsInChildren<PartGear>();
                return m_Gears;
            }
        }

        //----------------------------- Unity Methods ----------------------------------
        
        protected override void Update()
        {
            Motor.ApplyUpdate();

            // Gears are driven after the motor's update, so every gear sees the same motor state
            // for the frame.
            foreach (PartGear gear in Gears)
            {
                gear.ApplyMotor(Motor);
            }

            base.Update();
        }
        
        //--------------------------- IPartObserver Methods -----------------------------
        
        public override void OnTapTorso()
        {
            // Powered for 60 frames after each tap.
            Motor.PoweredFrames = 60;
        }

        public override void OnEnterTrigger(SequencerTrigger trigger)
        {
            // Entering a sequencer trigger behaves like a tap.
            OnTapTorso();
        }

        //---------------------------- Part Methods ------------------------------------

        protected override void OnAttachToRobot()
        {
            // The throttle is set before powering, so the first powered frames already run at full
            // throttle.
            Motor.Throttle = 1;
            OnTapTorso();
        }

        protected override void OnDragAttachedToRobot()
        {
            OnTapTorso();
        }

        protected override void OnDetachFromRobot()
        {
            Motor.Throttle = 0;
            Motor.PoweredFrames = 0;
        }
    }
}
