/*
 * Sequencer event kinds: TriggerOn (zero) or TriggerOff.
 */
namespace Robots.Robot 
{
	public enum SequencerEventType
	{
		TriggerOn			= 0,
		TriggerOff			= 1
	}
}
