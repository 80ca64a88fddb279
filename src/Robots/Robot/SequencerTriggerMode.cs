/*
 * Sequencer trigger input: TouchDown (zero), TouchUp or Tap.
 */
namespace Robots.Robot 
{
	public enum SequencerTriggerMode
	{
		TouchDown			= 0,
		TouchUp				= 1,
		Tap					= 2
	}
}
