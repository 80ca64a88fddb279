/*
 * Shakes a rod around the angle it had at Start and finds points between its foot and cap
 * children. UpdateShake sets the z angle on each call, and CalculateArcPoint interpolates the two
 * child positions by power level.
 */
using UnityEngine;
using CalterelEasing;
using TalveLio;

namespace Robots.PowerUp
{
	public class GeneratorRod : MonoBehaviour
	{

		#region Properties (3) 

		public float Rotation {
			get {
				return MathUtil.WrappedAngle(Transform.eulerAngles.z);
			}
			set {
				Transform.eulerAngles = value * Vector3.forward;
			}
		}

		public Transform Transform {
			get {
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}

		float StartRotation { get; set; }

		#endregion Properties 


		#region Fields (4) 

		[SerializeField, Range(-10.0f, 10.0f)]
		public float MaxShake;
		[SerializeField, Range(0, 5)]
		public float ShakeFreq;

		GeneratorRodCap m_Cap;
		GeneratorRodFoot m_Foot;
		Transform m_Transform;

		#endregion Fields 


		#region Properties (2) 

		GeneratorRodCap Cap {
			get {
				m_Cap = m_Cap ?? GetComponentInChildren<GeneratorRodCap>();
				return m_Cap;
			}
		}

		GeneratorRodFoot Foot {
			get {
				m_Foot = m_Foot ?? GetComponentInChildren<GeneratorRodFoot>();
				return m_Foot;
			}
		}

		#endregion Properties 

		void Start()
		{
			StartRotation = Rotation;
		}

		#region Methods (2) 

		public void UpdateShake(float powerLevel)
		{
			float scale = Sine.EaseInOut(0.0f, MaxShake, powerLevel);
			// The phase comes from Time.time, so ShakeFreq 2 gives two full swings per second
			// whatever the frame rate. The amplitude is eased between 0 and MaxShake by
			// powerLevel.
			float cycle = ShakeFreq * Time.time * 2f * Mathf.PI;

			Rotation = StartRotation + scale * Mathf.Sin(cycle);
		}

		public Vector2 CalculateArcPoint(float powerLevel)
		{
			// Vector2.Lerp clamps, so 0 gives the foot, 1 the cap and 0.5 the midpoint.
			return Vector2.Lerp(Foot.Position, Cap.Position, powerLevel);
		}

		#endregion Methods 
	}
}
