/*
 * Moves an object along one axis so that its offset from its topmost ancestor follows the current
 * screen shape instead of a fixed reference ratio. Nothing runs on its own: each AdjustPosition
 * call reads the cached transform and root and rewrites the world position once.
 */
using UnityEngine;

namespace Robots.Cupcake {
	public class PositionRelativeToScreenSizeAdjuster : MonoBehaviour {
		
		[SerializeField]
		Axis m_Axis;

		[System.NonSerialized]
		Transform m_Transform;
		
		[System.NonSerialized]
		Transform m_RootParent;
		
		[SerializeField]
		Vector2 m_DefaultAspectRatio = new Vector2(4,3);

		public Transform Transform {
			get {
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}

		Transform RootParent {
			get {
				if (m_RootParent == null) {
					m_RootParent = Transform;
					while (m_RootParent.parent != null) {
						m_RootParent = m_RootParent.parent;
					}
				}
				return m_RootParent;
			}
		}

		Vector2 DefaultAspectRatio {
			get {
				return m_DefaultAspectRatio;
			}
		}

		//
		// Public
		//

		public void AdjustPosition () {
			Vector3 localPos = Transform.position - RootParent.position;
			float flatAspect = DefaultAspectRatio.x/DefaultAspectRatio.y;
			float tallAspect = DefaultAspectRatio.y/DefaultAspectRatio.x;

			// Dividing by the reference ratio and then multiplying by the screen ratio rescales
			// the offset. With the default 4:3, an x offset of 4 becomes 3, and on a 16:9 screen
			// it ends as about 5.33.
			float x = localPos.x/flatAspect;
			float y = localPos.y/tallAspect;

			float aspect = Screen.width/(float)Screen.height;
			float tallAspectInv = Screen.height/(float)Screen.width;

			// Only the chosen axis is scaled; both keep the offset's z.
			Transform.position = RootParent.position + (m_Axis == Axis.X ? new Vector3(x*aspect, localPos.y, localPos.z) : new Vector3(localPos.x, y*tallAspectInv, localPos.z));
		}
	}
}
