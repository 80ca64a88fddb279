/*
 * Analytics observer that, when an "App Exit" event is tracked, adds the current spot's name from
 * the scene's WorldController to the event info under the key "Spot".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using TalsaVio.Analytics;


namespace Robots.Core
{
	public class SpotExitObserver : MonoBehaviour, IAnalyticsObserver
	{
			
		#region Properties
		
		public string Key
		{
			get { return "Spot"; }
		}
		
		public int Priority
		{
			get { return m_Priority; }
			set { m_Priority = value; }
		}
		
		#endregion
		
		
		#region Public Member Functions
		
		public void OnTrackEvent( String eventName, Dictionary< String, object > eventInfo )
		{
			if( eventName == "App Exit" )
			{
				var worldController = (WorldController) GameObject.FindObjectOfType( typeof( WorldController ) );
				if( worldController != null )
				{
					var spotType = worldController.SpotType;
					var spotName = spotType.ToString();
					
					// Dictionary.Add throws if the event info already holds a "Spot" entry.
					eventInfo.Add( Key, spotName );
				}
			}
		}
		
		#endregion
		
		
		#region Member Data
		
		/// <summary>
		/// Only the inspector limits this to -100 to 100; the setter accepts any int.
		/// </summary>
		[Range( -100, 100 )]
		[SerializeField] int m_Priority = default(int);
		
		#endregion
		
	}

}
