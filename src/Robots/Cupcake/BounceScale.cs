using UnityEngine;

namespace Robots.Cupcake
{
	/// <summary>
	/// Damped spring that pulls the local scale back to what it was at Awake; Bounce kicks it.
	/// </summary>
	public class BounceScale : MonoBehaviour 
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

		Vector3 GoToScale {
			get ;
			set;
		}

		Vector3 CurrentScale {
			get ;
			set;
		}

		Vector3 Velocity {
			get ;
			set ;
		}

		//---------
		// Methods
		//---------
		void Awake()
		{
			GoToScale = Transform.localScale;
			CurrentScale = GoToScale;
		}

		void Update() 
		{
			Velocity *= (1.0f - m_Damper);
			Velocity += m_ForceStrength * (GoToScale - Transform.localScale);
			CurrentScale += Velocity; 
			Transform.localScale = CurrentScale;
		}

		/// <summary>
		/// Kicks every axis of the scale by the same amount.
		/// </summary>
		public void Bounce( float force )
		{
			Velocity += force * Vector3.one;
		}

		/// <summary>
		/// Back at rest: the scale of Awake, and no motion.
		/// </summary>
		public void NormalizeBounce()
		{
			Velocity = Vector3.zero;
			CurrentScale = GoToScale;
			Transform.localScale = CurrentScale;
		}
	}
}
