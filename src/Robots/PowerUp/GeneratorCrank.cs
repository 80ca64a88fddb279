/*
 * Turns a crank toward a scroll target that is kept periodic over RotationsPerScroll full turns.
 * Each UpdateScroll call moves Scroll a fixed fraction of the periodic gap to ScrollTarget,
 * records that step as Velocity and writes Scroll into the transform's z angle. Start seeds the
 * target from StartScrollTarget while Scroll begins at 0.
 */
using UnityEngine;
using TalveLio;

namespace Robots.PowerUp
{
	public class GeneratorCrank : MonoBehaviour
	{
		#region Properties (4) 
		public Vector2 Position {
			get {
				return (Vector2)Transform.position;
			}
		}

		public float Velocity { get; private set; }

		public float ScrollPeriod {
			get {
				return 360 * RotationsPerScroll;
			}
		}

		public float ScrollTarget {
			get {
				return m_ScrollTarget;
			}
			set {
				m_ScrollTarget = MathUtil.WrappedPeriodic(value, ScrollPeriod);
			}
		} 

		#endregion Properties 


		#region Fields (6) 

		[SerializeField, Range(1, 10)]
		public int RotationsPerScroll;
		[SerializeField, Range(0, 360)]
		public float ScrollPerTap;
		[SerializeField, Range(0, 1)]
		public float ScrollResponse;

		[SerializeField, Range(-180, 180)]
		public float StartScrollTarget;

		float m_RotationTarget;
		float m_Scroll;
		float m_ScrollTarget;
		Transform m_Transform;

		#endregion Fields 


		#region Properties (2) 


		public float Scroll {
			get {
				return m_Scroll;
			}
			set {
				m_Scroll = MathUtil.WrappedPeriodic(value, ScrollPeriod);
			}
		}

		public float Rotation {
			get {
				return MathUtil.WrappedAngle(Transform.eulerAngles.z);
			}
			private set {
				Transform.eulerAngles = value * Vector3.forward;
			}
		}

		#endregion Properties 

		#region Properties (1) 

		public Transform Transform {
			get {
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}

		#endregion Properties 

		void Start()
		{
			ScrollTarget = StartScrollTarget;
		}

		#region Methods (1) 

		public void UpdateScroll()
		{
			// This is a proportional step. With ScrollResponse 0.2, Scroll 0 and ScrollTarget 100
			// the step is 20, so the gap shrinks by a fifth per call.
			Velocity = ScrollResponse * MathUtil.WrappedPeriodic(ScrollTarget - Scroll, ScrollPeriod);
			Scroll += Velocity;

			Rotation = Scroll;
		}

		#endregion Methods 
	}
}
