/*
 * Marks the top end of a generator rod and reports its world position as a 2D point with z
 * dropped.
 */
using UnityEngine;

namespace Robots.PowerUp
{
	public class GeneratorRodCap : MonoBehaviour
	{
		#region Properties (2) 

		public Vector2 Position {
			get {
				return (Vector2)this.transform.position;
			}
		}

		public Transform Transform {
			get {
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}

		#endregion Properties 


		#region Fields (1) 

		Transform m_Transform;

		#endregion Fields 

	}
}
