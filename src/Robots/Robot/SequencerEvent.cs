/*
 * Holds a trigger, its on/off type and its record-clock stamp.
 */
using UnityEngine;

namespace Robots.Robot
{
	public class SequencerEvent
    {
        public float Position { get; set; }
        public SequencerTrigger Trigger { get; set; }
        public SequencerEventType Type { get; set; }
	}
}
