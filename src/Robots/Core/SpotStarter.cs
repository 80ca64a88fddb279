/*
 * Lazily created singleton that orders startup between a spot scene and the additive "World" scene
 * with an Unknown, Start, Complete state. If a spot starts first, it moves to Start, loads World
 * and makes the spot wait; when the WorldController starts, it sets up the robot, registers the
 * spot, goes to it and marks Complete. If the world starts first, it goes to ChooseTorsoSpot and
 * waits until a spot controller arrives and completes the link. WaitAsync lets the first caller's
 * coroutine block until Complete.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;


namespace Robots.Core
{
	
	public class SpotStarter : MonoBehaviour
	{
		#region Singleton
		
		static SpotStarter _Instance;
		
		static bool _IsQuitting;
		
		public static SpotStarter Instance
		{
			get
			{
				// Returns null once quitting so no new hidden object is created while the
				// application shuts down.
				if( _IsQuitting )
					return null;
				
				if ( _Instance == null )
				{
					_Instance = new GameObject().AddComponent< SpotStarter >();
					// HideAndDontSave keeps the object out of the hierarchy and out of saved
					// scenes, and DontDestroyOnLoad keeps it alive across scene loads.
					_Instance.hideFlags = HideFlags.HideAndDontSave;
					_Instance.name = "SpotStarter";
					
					DontDestroyOnLoad( _Instance );
				}
				
				return _Instance;
			}
		}
		
		void OnApplicationQuit()
		{
			_IsQuitting = true;
		}
		
		#endregion


		#region Properties
		
		SpotStarterState State { get; set; }
		
		SpotController SpotController { get; set; }
		
		WorldController WorldController { get; set; }
		
		#endregion
		
		/// <summary>
		/// Resetting to Unknown makes the next controller to start run the full startup sequence
		/// again.
		/// </summary>
		public void Clear()
		{
			SpotController = null;
			WorldController = null;
			State = SpotStarterState.Unknown;
		}
		
		public YieldInstruction OnSpotControllerStarted( SpotController spotController )
		{
			if ( State == SpotStarterState.Unknown )
			{
				State = SpotStarterState.Start;
				
				SpotController = spotController;
				SceneManager.LoadSceneAsync( "World", LoadSceneMode.Additive );
				
				return StartCoroutine( WaitAsync() );
			}
			
			SpotController = spotController;
			WorldController.SetSpotController( SpotController.SpotType, SpotController );
			
			State = SpotStarterState.Complete;
			return null;
		}
		
		public YieldInstruction OnWorldControllerStarted( WorldController worldController )
		{
			// Complete is accepted here as well, so a world that starts after an earlier startup
			// finished begins a new sequence instead of being ignored.
			if ( State == SpotStarterState.Unknown || State == SpotStarterState.Complete )
			{
				State = SpotStarterState.Start;
				
				WorldController = worldController;
				WorldController.GoToSpot( SpotType.ChooseTorsoSpot, false );
				
				return StartCoroutine( WaitAsync() );
			}
			
			if ( State == SpotStarterState.Start )
			{
				InitRobotFromStarter( worldController, SpotController );

				WorldController = worldController;
				WorldController.SetSpotController( SpotController.SpotType, SpotController );
				WorldController.GoToSpot( SpotController.SpotType, false );
				
				State = SpotStarterState.Complete;
			}
			
			return null;
		}

		void InitRobotFromStarter( WorldController world, SpotController spot )
		{
			var starter = spot.Transform.GetComponentInChildren< RobotStarter >( true );
			if ( starter )
				starter.StartRobot( world, spot );
		}
		
		/// <summary>
		/// Polls once per frame until the other side sets the state to Complete.
		/// </summary>
		IEnumerator WaitAsync()
		{
			while ( State != SpotStarterState.Complete ) yield return null;
		}
	}
	
}
