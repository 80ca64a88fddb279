/*
 * Scene marker for one spot that finds its child CameraMarker and RobotMarker to supply camera and
 * robot positions, and draws the spot's bounds as editor gizmos.
 */
using UnityEngine;


namespace Robots.Core
{
	public class SpotMarker : MonoBehaviour
	{
		
		#region Properties
		
		public SpotType SpotType
		{
			get { return m_SpotType; }
			set { m_SpotType = value; }
		}

		public CameraMarker CameraMarker
		{
			get
			{
				m_CameraMarker = m_CameraMarker ?? GetComponentInChildren< CameraMarker >();
				return m_CameraMarker;
			}
		}
		
		public Vector3 CameraPosition
		{
			// A NullReferenceException is thrown here when no CameraMarker child exists;
			// RobotPosition behaves the same way for a missing RobotMarker.
			get { return CameraMarker.Transform.position; }
		}
		

		public RobotMarker RobotMarker
		{
			get
			{
				m_RobotMarker = m_RobotMarker ?? GetComponentInChildren< RobotMarker >();
				return m_RobotMarker;
			}
		}
		
		public Vector3 RobotPosition
		{
			get { return RobotMarker.Transform.position; }
		}
		

		public Transform Transform
		{
			get
			{
				m_Transform = m_Transform ?? GetComponent< Transform >();
				return m_Transform;
			}
		}
        #endregion 
		
		
		#region Unity Event Handling
		
		void OnDrawGizmos()
		{
			// Spot bounds
			Gizmos.color = Color.yellow;
			// 512 / 40 and 256 / 40 give a 12.8 by 6.4 unit yellow outline centred on the marker.
			Gizmos.DrawWireCube( Transform.position, new Vector2( 512.0f / 40.0f, 256.0f / 40.0f ) );
			
			{
				// Each of the two blocks draws only the left and right edges of a 6.4 unit tall
				// box; here the edges sit at x ± 4.265, and in the next block at x ± 5.68.
				var size = new Vector2( 8.53f, 256.0f / 40.0f );
				var halfSize = size * 0.5f;
				// Casting to Vector2 drops z, so these lines are drawn at z = 0 whatever the
				// marker's depth.
				var position = (Vector2) Transform.position;
				
				var color = Color.cyan;
				color.a = 0.25f;
				Gizmos.color = color;
				
				Gizmos.DrawLine( position + new Vector2( -halfSize.x, -halfSize.y ), position + new Vector2( -halfSize.x, halfSize.y ) );
				Gizmos.DrawLine( position + new Vector2( halfSize.x, -halfSize.y ), position + new Vector2( halfSize.x, halfSize.y ) );
			}
			
			{
				var size = new Vector2( 11.36f, 256.0f / 40.0f );
				var halfSize = size * 0.5f;
				var position = (Vector2) Transform.position;
				
				var color = Color.cyan;
				color.a = 0.25f;
				Gizmos.color = color;
				
				Gizmos.DrawLine( position + new Vector2( -halfSize.x, -halfSize.y ), position + new Vector2( -halfSize.x, halfSize.y ) );
				Gizmos.DrawLine( position + new Vector2( halfSize.x, -halfSize.y ), position + new Vector2( halfSize.x, halfSize.y ) ); 
			}
		}
		
		#endregion
		
		
		#region Member Data
		
		[SerializeField] private SpotType m_SpotType = default(SpotType);
		
		[System.NonSerialized] private CameraMarker m_CameraMarker = default(CameraMarker);
		
		[System.NonSerialized] private RobotMarker m_RobotMarker = default(RobotMarker);
		
		[System.NonSerialized] private Transform m_Transform = default(Transform);
		
		#endregion
	}
	
}
