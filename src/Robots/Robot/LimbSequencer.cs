/*
 * Plays a queue of timed events that steer the triggerer. Adding the first event starts a local
 * clock at that event's position. Each update the clock advances by the frame time, and events at
 * the head of the queue are applied in turn once their position has passed. Any drag or dangle
 * wipes the queue, so user input always cancels a running sequence.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Robots.Robot
{
    public class LimbSequencer : LimbController
    {
        /// <summary>
        /// Created on first use through EventQueue.
        /// </summary>
        private List<SequencerEvent> m_EventQueue;

        /// <summary>
        /// The trigger of the most recently added event. It is null when that event does not switch
        /// a trigger on.
        /// </summary>
        public SequencerTrigger QueuedTrigger
        {
            get;
            private set;
        }

        //-------------------------- LimbController Methods -------------------------------

        public override void ApplyUpdate()
        {
            // Grab detection runs before playback, so an event that falls due on the same frame as
            // a grab is dropped, not applied.
            DetectGrabbed();
            UpdatePlayback();
        }

        //---------------------------------- Public Methods -------------------------------

        public void Add(SequencerEvent seqEvent)
        {
            AddEvent(seqEvent);
        }

        //------------------------------- Private Properties ------------------------------

        private List<SequencerEvent> EventQueue
        {
            get
            {
                m_EventQueue = m_EventQueue ?? new List<SequencerEvent>();
                return m_EventQueue;
            }
        }

        private SequencerEvent CurrentEvent
        {
            get
            {
                return EventQueue.Count > 0 ? EventQueue[0] : null;
            }
        }

        private SequencerEvent FinalEvent
        {
            get
            {
                return EventQueue.Count > 0 ? EventQueue[EventQueue.Count - 1] : null;
            }
        }

        private float PlaybackPosition
        {
            get
            {
                return Time;
            }
        }

        private float Time
        {
            get;
            set;
        }

        //---------------------------- Private Event Methods -------------------------------

        private void AddEvent(SequencerEvent seqEvent)
        {
            if (EventQueue.Count == 0)
            {
                // The clock jumps to the first event's position, so the first event is due right
                // away and later positions count from it.
                Time = seqEvent.Position;
            }

            EventQueue.Add(seqEvent);
            QueuedTrigger = GetTriggerFromEvent(seqEvent);
        }

        private void RemoveEvent(SequencerEvent seqEvent)
        {
            EventQueue.Remove(seqEvent);
        }

        //----------------------------- Private Update Methods -----------------------------

        private void DetectGrabbed()
        {
            if (Dragger.IsActive || Dangler.IsActive)
            {
                // The queued trigger is cleared together with the queue.
                EventQueue.Clear();
                QueuedTrigger = null;
            }
        }

        private void UpdatePlayback()
        {
            if (EventQueue.Count == 0)
            {
                // The clock only runs while events are queued and restarts from the next first
                // event.
                return;
            }

            // The full name is needed because the Time property here hides Unity's Time class.
            Time += UnityEngine.Time.deltaTime;

            // Only the head is checked. An event later in the list with an earlier position waits
            // until every event before it has been applied.
            while (ShouldApplyEvent(CurrentEvent))
            {
                ApplyEvent(CurrentEvent);
                RemoveEvent(CurrentEvent);
            }
        }

        private void ApplyEvent(SequencerEvent seqEvent)
        {
            // For a non-TriggerOn event this passes null, which clears the target and turns the
            // triggerer off.
            Triggerer.SetTargetTrigger(GetTriggerFromEvent(seqEvent));
        }

        private bool ShouldApplyEvent(SequencerEvent seqEvent)
        {
            if (seqEvent == null)
            {
                return false;
            }

            if (seqEvent.Position > PlaybackPosition)
            {
                return false;
            }

            // A TriggerOff for the trigger currently being chased is held back until the end point
            // has reached it, so the limb completes its move before the next event runs.
            if (seqEvent.Type == SequencerEventType.TriggerOff && seqEvent.Trigger == Triggerer.TargetTrigger && Triggerer.IsActive)
            {
                return Triggerer.IsReachedTarget;
            }

            return true;
        }

        private SequencerTrigger GetTriggerFromEvent(SequencerEvent seqEvent)
        {
            // Only TriggerOn carries a trigger through. Every other type maps to null.
            return seqEvent.Type == SequencerEventType.TriggerOn ? seqEvent.Trigger : null;
        }
    }
}
