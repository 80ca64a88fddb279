/*
 * Base component for a transition out of a spot, giving subclasses access to the world's camera,
 * characters, robot and spot markers through the WorldController above it in the hierarchy. The
 * default TransitionFromSpot returns null, which a caller yielding on it does not have to wait
 * for.
 */
using UnityEngine;


namespace Robots.Core
{
	public class SpotTransition : MonoBehaviour
	{
		
		#region Properties
		
		protected CameraController CameraController
		{
			get { return WorldController.CameraController; }
		}
		
		protected DrHarvey DrHarvey
		{
			get { return WorldController.DrHarvey;	}
		}
		
		protected HugbotArm HugbotArm
		{
			get { return WorldController.HugbotArm; }
		}
		
		protected RobotController RobotController
		{
			get { return WorldController.RobotController; }
		}
		
		protected WorldController WorldController
		{
			get
			{
				// GetComponentInParent checks this object first and then its ancestors; the result
				// is cached once found.
				m_WorldController = m_WorldController ?? GetComponentInParent< WorldController >();
				return m_WorldController;
			}
		}
		
		#endregion
		
		
		#region Public Member Functions
		
		public virtual YieldInstruction TransitionFromSpot( SpotType spotType, bool animated )
		{
			return null;
		}
		
		protected SpotMarker GetSpotMarker( SpotType spotType )
		{
			return WorldController.GetSpotMarker( spotType );
		}
		
		#endregion
		
		
		#region Member Data
		
		[SerializeField] public SpotType SpotType = default(SpotType);
		
		WorldController m_WorldController = default(WorldController);
		
		#endregion
	}
	
	
}
