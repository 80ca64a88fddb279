/*
 * Queues trigger grab and release events stamped with a record clock and hands each one to a
 * limb's LimbSequencer once the playback position, which trails the record clock by Delay, reaches
 * its stamp. OnGrabTrigger and OnReleaseTrigger feed AddEvent. Each Update first drains the due
 * events through UpdatePlayback and then calls ApplyUpdate on every limb sequencer. A release
 * event goes to the limb already holding that trigger queued. A grab event goes to an eligible
 * limb: the nearest one, or one picked at random from the distance-sorted list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Robots.Robot
{
	public class RobotSequencer : MonoBehaviour
	{
        // Fields //

        // The way robot movements are offset
        [SerializeField]
        [Range(0, 5)]
        public float Delay;

        // Limb assignment behavior
        [SerializeField]
        public bool AssignNearestLimbOnly;

        // Events waiting to be assigned
        private List<SequencerEvent> m_EventQueue;

        // Aggregate robot object
        private RoboPuppet m_Robot;

        // Properties //

        // The number of events waiting to be assigned
        public int Length
        {
            // Counts only events not yet handed to a limb; assigned events are removed from the
            // queue.
            get { return EventQueue.Count; }
        }

        // Methods //

        // Return the limb that is currently targeting the given trigger
        public RoboLimb FindLimbWithTriggerTarget(SequencerTrigger trigger)
        {
            // Returns the first limb in Robot.Limbs whose Triggerer targets the trigger, or null
            // when none does.
            foreach (RoboLimb limb in Robot.Limbs)
            {
                if (limb.Triggerer.TargetTrigger == trigger)
                {
                    return limb;
                }
            }
            return null;
        }

        // Called when a trigger is grabbed
        public void OnGrabTrigger(SequencerTrigger trigger)
        {
            // The stamp is set in AddEvent, not here, so it always reflects the record clock at
            // the moment of queuing.
            SequencerEvent seqEvent = new SequencerEvent();
            seqEvent.Type = SequencerEventType.TriggerOn;
            seqEvent.Trigger = trigger;
            AddEvent(seqEvent);
        }

        // Called when a trigger is released
        public void OnReleaseTrigger(SequencerTrigger trigger)
        {
            SequencerEvent seqEvent = new SequencerEvent();
            seqEvent.Type = SequencerEventType.TriggerOff;
            seqEvent.Trigger = trigger;
            AddEvent(seqEvent);
        }

        // Public Accessors //

        // The robot to which this sequencer pertains
        private RoboPuppet Robot
        {
            get
            {
                // FindObjectOfType searches the scene only while the cached reference is null;
                // after one is found it is reused.
                m_Robot = m_Robot ?? FindObjectOfType<RoboPuppet>();
                return m_Robot;
            }
        }

        // The currently-interpreted event
        private SequencerEvent CurrentEvent
        {
            get
            {
                // Events are appended in stamp order, so the head is always the oldest waiting
                // event; null ends the drain loop in UpdatePlayback.
                return EventQueue.Count > 0 ? EventQueue[0] : null;
            }
        }

        // The events waiting to be interpreted
        private List<SequencerEvent> EventQueue
        {
            get
            {
                m_EventQueue = m_EventQueue ?? new List<SequencerEvent>();
                return m_EventQueue;
            }
        }

        // The record position (the actual, unallocated position of the record)
        private float RecordPosition
        {
            get
            {
                return Time;
            }
        }

        // The playback position (the position currently receiving triggers to pass to limb sequences)
        private float PlaybackPosition
        {
            get
            {
                // Example: with Delay 0.5 and Time 1.2, the playback position is 0.7, so only
                // events stamped at or before 0.7 are released.
                return RecordPosition - Delay;
            }
        }

        // The time passed since the current record started
        private float Time { get; set; }

        // Update //

        private void Update()
        {
            // With no RoboPuppet in the scene, neither the queue nor the limb sequencers advance.
            if (Robot)
            {
                UpdatePlayback();
                UpdateLimbSequencers();
            }
        }

        private void AddEvent(SequencerEvent seqEvent)
        {
            // The clock restarts at zero whenever a new burst starts on an empty queue, so stamps
            // stay small and relative to the first event of the burst.
            if (EventQueue.Count == 0)
            {
                Time = 0;
            }
            seqEvent.Position = RecordPosition;
            EventQueue.Add(seqEvent);
        }

        private void RemoveEvent(SequencerEvent seqEvent)
        {
            EventQueue.Remove(seqEvent);
        }

        private void UpdatePlayback()
        {
            if (EventQueue.Count == 0)
            {
                return;
            }
            // The clock only advances while events wait, because the early return above freezes it
            // once the queue is empty.
            Time += UnityEngine.Time.deltaTime;
            // The loop drains every due event in one frame. An event is removed even when
            // AssignEvent finds no limb sequencer for it, so that event is discarded.
            while (ShouldAssignEvent(CurrentEvent))
            {
                AssignEvent(CurrentEvent);
                RemoveEvent(CurrentEvent);
            }
        }

        private bool ShouldAssignEvent(SequencerEvent seqEvent)
        {
            if (seqEvent == null)
            {
                return false;
            }
            // Events stamped later than the playback position stay queued, and so does everything
            // behind them.
            if (seqEvent.Position > PlaybackPosition)
            {
                return false;
            }
            return true;
        }

        private void AssignEvent(SequencerEvent seqEvent)
        {
            LimbSequencer sequencer = LimbSequencerForEvent(seqEvent);
            // A null sequencer means no limb matched, and the event is dropped without effect.
            if (sequencer)
            {
                sequencer.Add(seqEvent);
            }
        }

        private LimbSequencer LimbSequencerForEvent(SequencerEvent seqEvent)
        {
            // Routing each TriggerOff to the limb that queued the same trigger keeps an on/off
            // pair on one limb.
            return seqEvent.Type == SequencerEventType.TriggerOff ? LimbSequencerWithQueuedTrigger(seqEvent.Trigger) : LimbSequencerForTrigger(seqEvent.Trigger);
        }

        private LimbSequencer LimbSequencerWithQueuedTrigger(SequencerTrigger trigger)
        {
            foreach (RoboLimb limb in Robot.Limbs)
            {
                if (limb.Sequencer.QueuedTrigger == trigger)
                {
                    return limb.Sequencer;
                }
            }
            return null;
        }

        private LimbSequencer LimbSequencerForTrigger(SequencerTrigger trigger)
        {
            List<RoboLimb> limbs = LimbsEligibleForTrigger(trigger);
            if (limbs.Count > 0)
            {
                // Index 0 is the nearest eligible limb because LimbsEligibleForTrigger keeps the
                // distance order.
                int index = 0;
                if (!AssignNearestLimbOnly)
                {
                    float rawLimbValue = UnityEngine.Random.value;
                    // A random value is passed through CalterelEasing.Quartic.EaseIn over the
                    // range 0 to Count-1 and then floored; with a single eligible limb that range
                    // is 0 to 0, so index 0 is picked.
                    float finalLimbValue = CalterelEasing.Quartic.EaseIn(0, limbs.Count - 1, rawLimbValue);
                    index = Mathf.FloorToInt(finalLimbValue);
                }
                return limbs[index].Sequencer;
            }
            return null;
        }

        private List<RoboLimb> LimbsEligibleForTrigger(SequencerTrigger trigger)
        {
            List<RoboLimb> limbs = new List<RoboLimb>();
            foreach (RoboLimb limb in LimbsByDistance(trigger))
            {
                // A limb is skipped if it is being dragged or dangled, has no attached part,
                // already has a queued trigger, already touches this trigger, or is too close; the
                // limbs left keep their distance order.
                if (limb.Dragger.IsActive)
                {
                    continue;
                }
                if (limb.Dangler.IsActive)
                {
                    continue;
                }
                if (!limb.Prong.AttachedPart)
                {
                    continue;
                }
                if (limb.Sequencer.QueuedTrigger)
                {
                    continue;
                }
                if (limb.Triggerer.CurrentTriggers.Contains(trigger))
                {
                    continue;
                }
                // A trigger target inside the limb's reach circle does not qualify the limb.
                if (LimbIsTooCloseToTrigger(limb, trigger))
                {
                    continue;
                }
                limbs.Add(limb);
            }
            return limbs;
        }

        private List<RoboLimb> LimbsByDistance(SequencerTrigger trigger)
        {
            Comparison<RoboLimb> withDistance = new Comparison<RoboLimb>((a, b) => {
                Vector2 triggerPosition = trigger.LimbTargetPosition;
                Vector2 aDifference = triggerPosition - a.EndPoint;
                Vector2 bDifference = triggerPosition - b.EndPoint;
                // Comparing squared lengths gives -1, 0 or 1 and keeps the order without a square
                // root.
                return aDifference.sqrMagnitude.CompareTo(bDifference.sqrMagnitude);
            });

            // The limbs are copied into a new list before sorting, so the order of Robot.Limbs is
            // left as it was.
            List<RoboLimb> limbsByDistance = new List<RoboLimb>(Robot.Limbs.ToArray());
            limbsByDistance.Sort(withDistance);
            return limbsByDistance;
        }

        private bool LimbIsTooCloseToTrigger(RoboLimb limb, SequencerTrigger trigger)
        {
            Vector2 delta = trigger.LimbTargetPosition - limb.Origin;
            // Example: with limb length 2 and a target 1.5 from the origin, 2.25 < 4, so the limb
            // is too close.
            return delta.sqrMagnitude < limb.Length * limb.Length;
        }

        private void UpdateLimbSequencers()
        {
            foreach (RoboLimb limb in Robot.Limbs)
            {
                // Runs after UpdatePlayback, so events assigned this frame are already in the limb
                // sequencers when they update.
                limb.Sequencer.ApplyUpdate();
            }
        }
	}
}
