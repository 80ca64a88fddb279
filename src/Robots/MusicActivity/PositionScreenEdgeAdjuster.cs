/*
 * Moves an object so that, along one axis, it sits on a chosen screen edge, measured from the
 * topmost ancestor of its hierarchy. The edge is located with the camera of the owning spot
 * controller. AdjustPosition keeps the object's offset from that root on the other axes, and
 * replaces only the vertical offset for Up or Down, or only the horizontal offset for Left or
 * Right.
 */
using Robots.Core;
using System;
using UnityEngine;

namespace Robots.MusicActivity
{
	public class PositionScreenEdgeAdjuster : MonoBehaviour 
	{
		#region Inspector
		[SerializeField] ScreenEdge m_Edge;
		#endregion

		#region State
		[NonSerialized] Transform m_Transform;
		[NonSerialized] Transform m_RootParent;
		[NonSerialized] Camera m_Camera;
		#endregion

		#region Accessors
		public Transform Transform
		{
			get 
			{
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}
		/// <summary>
		/// Walks up to the top transform of the hierarchy once and caches it; if the object is
		/// reparented later, the cached root is still used.
		/// </summary>
		Transform RootParent 
		{
			get
			{
				if(m_RootParent == null)
				{
					m_RootParent = Transform;
					while(m_RootParent.parent != null)
					{
						m_RootParent = m_RootParent.parent;
					}
				}
				return m_RootParent;
			}
		}
		ScreenEdge Edge { get { return m_Edge; } }
		Camera Camera 
		{
			get
			{
				m_Camera = m_Camera ?? GetComponentInParent<SpotController>().Camera;
				return m_Camera;
			}
		}
		Vector3 OriginalPosition { get; set; }
		#endregion

		#region Public Methods
		public void AdjustPosition()
		{
			OriginalPosition = Transform.position;
			Vector3 contactVector = OriginalPosition - RootParent.position;
			Vector3 screenPos = Camera.WorldToScreenPoint(RootParent.position);
			Vector3 screenEdgeWorldPosition = new Vector3();

			// Example: with Edge Up, a root at y 1 and the top edge at world y 6, the offset y
			// becomes 5, so the object lands at y 6 while its x and z offsets from the root are
			// kept.
			switch(Edge)
			{
			case ScreenEdge.Up:
				screenEdgeWorldPosition = Camera.ScreenToWorldPoint(new Vector3(screenPos.x, Screen.height, 0));
				contactVector.y = screenEdgeWorldPosition.y - RootParent.position.y;
				break;
			case ScreenEdge.Down:
				screenEdgeWorldPosition = Camera.ScreenToWorldPoint(new Vector3(screenPos.x, 0, 0));
				contactVector.y = screenEdgeWorldPosition.y - RootParent.position.y;
				break;
			case ScreenEdge.Left:
				screenEdgeWorldPosition = Camera.ScreenToWorldPoint(new Vector3(0, screenPos.y, 0));
				contactVector.x = screenEdgeWorldPosition.x - RootParent.position.x;
				break;
			case ScreenEdge.Right:
				screenEdgeWorldPosition = Camera.ScreenToWorldPoint(new Vector3(Screen.width, screenPos.y, 0));
				contactVector.x = screenEdgeWorldPosition.x - RootParent.position.x;
				break;
			}

			Transform.position = RootParent.position + contactVector;
		}
		#endregion
	}
}
