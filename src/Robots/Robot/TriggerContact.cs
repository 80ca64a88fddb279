using UnityEngine;

namespace Robots.Robot
{
	/// <summary>
	/// Contact point of a <see cref="Part"/> used with sequencer triggers.
	/// </summary>
	public class TriggerContact : MonoBehaviour
	{
		/// <summary>
		/// Gets the local position relative to the <see cref="Part"/>.
		/// </summary>
		public Vector2 LocalPosition
		{
			// The contact is placed once at the collider centre, so this offset does not change as
			// the part moves.
			get { return Transform.localPosition; }
		}

		/// <summary>
		/// Gets the position in world space.
		/// </summary>
		public Vector2 Position
		{
			get { return Transform.position; }
		}

		/// <summary>
		/// Gets the component transform.
		/// </summary>
		public Transform Transform
		{
			get
			{
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}

		/// <summary>
		/// Transform component.
		/// </summary>
		Transform m_Transform;
	}
}
