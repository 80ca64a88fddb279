/*
 * Pulls the limb's end toward a sequencer trigger chosen by the sequencer. While a usable target
 * is set and the user is neither dragging nor dangling the limb, it adds a capped spring pull to
 * the mover's velocity and damps it. It uses the restorer's damping for this. Enter and exit
 * callbacks keep the set of triggers the limb is touching, which tells the sequencer when a target
 * has been reached.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Robots.Robot
{
    public class LimbTriggerer : LimbController
    {
        [Range(0, 1)]
        [SerializeField]
        public float Strength;

        [Range(0, 5)]
        [SerializeField]
        public float DistanceLimit;

        /// <summary>
        /// Created on first use through CurrentTriggers.
        /// </summary>
        private HashSet<SequencerTrigger> m_CurrentTriggers;

        public HashSet<SequencerTrigger> CurrentTriggers
        {
            get
            {
                m_CurrentTriggers = m_CurrentTriggers ?? new HashSet<SequencerTrigger>();
                return m_CurrentTriggers;
            }
        }

        public SequencerTrigger TargetTrigger
        {
            get;
            private set;
        }

        public bool IsActive
        {
            get
            {
                // A target counts only while it exists, allows sequencing and is active and
                // enabled.
                return TargetTrigger && TargetTrigger.IsSequencerEnabled && TargetTrigger.isActiveAndEnabled;
            }
        }

        public bool IsReachedTarget
        {
            get
            {
                // The target is reached once its enter callback has fired and no exit callback has
                // followed.
                return CurrentTriggers.Contains(TargetTrigger);
            }
        }

        public void SetTargetTrigger(SequencerTrigger trigger)
        {
            TargetTrigger = trigger;
        }

        public void OnEnterTrigger(SequencerTrigger trigger)
        {
            CurrentTriggers.Add(trigger);
        }

        public void OnExitTrigger(SequencerTrigger trigger)
        {
            CurrentTriggers.Remove(trigger);
        }

        //-------------------------- LimbController Methods --------------------------------

        public override void ApplyUpdate()
        {
            if (!IsActive || Dragger.IsActive || Dangler.IsActive)
            {
                // Drops the target for good, so a drag or a disabled trigger cancels the move
                // instead of pausing it.
                SetTargetTrigger(null);
            }

            if (IsActive)
            {
                PullTowardTarget(TargetTrigger);
                ApplyDamping();
            }
        }

        //------------------------------- Private Methods ----------------------------------

        private void PullTowardTarget(SequencerTrigger trigger)
        {
            // Each trigger scales the base strength and distance limit, so different targets can
            // pull harder or reach further.
            Mover.PullEndToward(CalculateTarget(trigger), trigger.LimbTriggererStrengthScale * Strength, trigger.LimbTriggererDistanceLimitScale * DistanceLimit);
        }

        private void ApplyDamping()
        {
            // Reuses the restorer's damping so both springs settle alike.
            Mover.DampEndVelocity(Restorer.Damping);
        }
        
        private Vector2 CalculateTarget(SequencerTrigger trigger)
        {
            // Without a trigger the target is the current end point, which makes the pull zero.
            Vector2 target = Limb.EndPoint;

            if (trigger)
            {
                target = trigger.LimbTargetPosition;

                Part part = Limb.Prong.AttachedPart;
                if (part)
                {
                    Vector2 axis = Limb.Origin - target;
                    // The attached part's contact offset is rotated so that its x axis points from
                    // the target back toward the origin. For example, with the contact at local
                    // (0.5, 0) and the origin straight above the target, the target moves 0.5
                    // upward, toward the origin.
                    Vector2 delta = Quaternion.FromToRotation(Vector2.right, axis) * part.TriggerContact.LocalPosition;
                    target += delta;
                }
            }

            return target;
        }
    }
}
