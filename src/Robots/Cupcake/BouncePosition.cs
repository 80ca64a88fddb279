/*
 * Springs this object's local position back toward where it sat at Awake, so a push given through
 * Bounce plays out as a damped wobble. Bounce only adds to the velocity. Each frame, Update
 * shrinks that velocity by m_Damper, pulls it toward the rest position by m_ForceStrength, and
 * writes the result to the transform.
 */
using UnityEngine;

namespace Robots.Cupcake
{
	public class BouncePosition : MonoBehaviour 
	{
		[System.NonSerialized]
		Transform					m_Transform;

		[SerializeField]
		float						m_Damper 			= 0.1f;

		[SerializeField]
		float						m_ForceStrength 	= 0.2f;

		//------------
		// Properties
		//------------
		public Transform Transform
		{
			get { return m_Transform = m_Transform ?? GetComponent<Transform>(); }
		}

		Vector3 GoToPosition {
			get ;
			set;
		}

		Vector3 CurrentPosition {
			get ;
			set;
		}

		float Damper{
			get {
				return m_Damper;
			}
			set {
				m_Damper = value;
			}
		}

		Vector3 Velocity {
			get ;
			set ;
		}

		float ForceStrength{
			get {
				return m_ForceStrength;
			}
			set {
				m_ForceStrength = value;
			}
		}

		//---------
		// Methods
		//---------
		void Awake()
		{
			// The rest position is taken once here. Velocity starts at zero, so the object stays
			// still until Bounce is called.
			GoToPosition = transform.localPosition;
			CurrentPosition = GoToPosition;
		}

		void Update() 
		{
			// Each step is applied per frame without Time.deltaTime, so both factors act per
			// frame. Example with the defaults: a bounce of 1 at the rest position becomes 0.9 on
			// the next frame, then turns back as the offset grows. Because CurrentPosition
			// overwrites localPosition every frame, any other movement of this transform is lost.
			Velocity *= (1.0f - Damper);
			Velocity += ForceStrength * (GoToPosition - Transform.localPosition);
			CurrentPosition += Velocity; 
			Transform.localPosition = CurrentPosition;
		}

		public void Bounce( Vector3 force )
		{
			Velocity += force;
		}
	}
}
