/*
 * A spot component that registers itself with the scene's WorldController on Awake and, on Start,
 * reports to SpotStarter, which may load the World scene and hold Start until both sides are
 * linked. AppearAsync and DisappearAsync raise their will and did events back to back, so
 * subclasses can override them to run work between the two notifications. The camera and robot
 * accessors all reach through the lazily found WorldController and return null when any link in
 * that chain is missing.
 */
using System;
using System.Collections;
using UnityEngine;
using CalterelTouch;
using Robots.Robot;


namespace Robots.Core
{
	
	public class SpotController : MonoBehaviour
	{

		#region Events
		
		public event Action< SpotController, bool > OnSpotControllerWillAppear;

		public event Action< SpotController, bool > OnSpotControllerDidAppear;
		
		
		public event Action< SpotController, bool > OnSpotControllerWillDisappear;
		
		public event Action< SpotController, bool > OnSpotControllerDidDisappear;
		
		#endregion
		
		
		#region Properties

		public Camera Camera
		{
			// The Unity bool test on each link treats a destroyed object as missing, so the chain
			// yields null rather than touching a dead component.
			get { return CameraController ? CameraController.Camera : null; }
		}

		public CameraController CameraController
		{
			get { return WorldController ? WorldController.CameraController : null; }
		}

		public Transform CameraTransform
		{
			get { return CameraController ? CameraController.Transform : null; }
		}
		
		
		public ContinueButton ContinueButton
		{
			get
			{
				// The ?? operator tests for a real null reference, so the child search repeats
				// only while no ContinueButton has been found.
				m_ContinueButton = m_ContinueButton ?? GetComponentInChildren< ContinueButton >();
				return m_ContinueButton;
			}
		}
		
		
		public RoboPuppet Robot
		{
			get { return RobotController ? RobotController.Robot : null; }
		}

		public RobotController RobotController
		{
			get { return WorldController ? WorldController.RobotController : null; }
		}
		
		
		public SpotType SpotType
		{
			get { return m_SpotType; }
			set { m_SpotType = value; }
		}
		
		
		public Transform Transform
		{
			get
			{
				m_Transform = m_Transform ?? GetComponent< Transform >();
				return m_Transform;
			}
		}
		
		
		public WorldController WorldController
		{
			get
			{
				// The whole scene is searched on each access until a WorldController exists, then
				// the result is cached.
				m_WorldController = m_WorldController ?? GameObject.FindObjectOfType< WorldController >();
				return m_WorldController;
			}
		}
		
		#endregion
		
		
		#region Public Member Functions
		
		protected virtual void Awake()
		{
			// If the World scene is not loaded yet, this registration is skipped and SpotStarter
			// performs it later with the same SpotType.
			if ( WorldController != null )
				WorldController.SetSpotController( SpotType, this );
		}

		protected virtual IEnumerator Start()
		{
			// Start runs as a coroutine that waits on whatever SpotStarter returns; a null return
			// lets Start finish in the same frame.
			if ( SpotStarter.Instance != null )
				yield return SpotStarter.Instance.OnSpotControllerStarted( this );
		}
		
		/// <summary>
		/// The base version fires Will then Did in one frame; an override can yield between them,
		/// for example for an animation.
		/// </summary>
		public virtual IEnumerator AppearAsync( bool animated )
		{
			NotifySpotControllerWillAppear( animated );
			
			NotifySpotControllerDidAppear( animated );
			yield break;
		}
		
		public virtual IEnumerator DisappearAsync( bool animated )
		{
			NotifySpotControllerWillDisappear( animated );
			
			NotifySpotControllerDidDisappear( animated );
			yield break;
		}
		
		protected void NotifySpotControllerWillAppear( bool animated )
		{
			// With no subscribers the event delegate is null, so it is only invoked when something
			// is attached.
			if ( OnSpotControllerWillAppear != null )
				OnSpotControllerWillAppear( this, animated );
		}
		
		protected void NotifySpotControllerDidAppear( bool animated )
		{
			if ( OnSpotControllerDidAppear != null )
				OnSpotControllerDidAppear( this, animated );
		}
		
		protected void NotifySpotControllerWillDisappear( bool animated )
		{
			if ( OnSpotControllerWillDisappear != null )
				OnSpotControllerWillDisappear( this, animated );
		}

		protected void NotifySpotControllerDidDisappear( bool animated )
		{
			if ( OnSpotControllerDidDisappear != null )
				OnSpotControllerDidDisappear( this, animated );
		}

		protected void SetTouchAreaCameras()
		{
			// Passing true includes inactive children, and only areas with no camera yet get this
			// one, so cameras already assigned are kept.
			TouchArea[] touchAreas = GetComponentsInChildren< TouchArea >( true );
			for ( int i = 0; i < touchAreas.Length; i++ )
				if ( !touchAreas[ i ].Camera )
					touchAreas[ i ].Camera = Camera;
		}

		#endregion
		
		
		#region Member Data
		
		[NonSerialized] private ContinueButton m_ContinueButton = default(ContinueButton);
		
		/// <summary>
		/// Set in the inspector; it is the key this controller is registered under with
		/// WorldController.
		/// </summary>
		[SerializeField] private SpotType m_SpotType = default(SpotType);
		
		[NonSerialized] private Transform m_Transform = default(Transform);
		
		[NonSerialized] private WorldController m_WorldController = default(WorldController);
		
		#endregion
	}
	
}
