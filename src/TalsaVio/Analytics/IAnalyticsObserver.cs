/*
 * Receives tracked events as a name plus an info dictionary, and exposes a Priority.
 */
using System.Collections.Generic;
 
namespace TalsaVio.Analytics
{
	public interface IAnalyticsObserver 
	{
		int Priority { get; }

		void OnTrackEvent(string eventName, Dictionary<string, object> eventInfo);
	}
}
