using UnityEngine;

namespace TalsaVio
{
	/// <summary>
	/// Bounces the object's scale when triggered: it swells by up to Amount, wobbles and settles
	/// back on its resting scale after Duration seconds. Disabling it ends the bounce where it is.
	/// </summary>
	public class BounceScaleBehaviour : MonoBehaviour
	{
		#region Fields

		[SerializeField][Range(0f, 1f)] public float Amount = 0.2f;
		[SerializeField][Range(0.1f, 2f)] public float Duration = 0.5f;

		Transform m_Transform;

		#endregion

		#region Properties

		Transform Transform
		{
			get { return m_Transform ?? (m_Transform = GetComponent<Transform>()); }
		}

		bool IsBouncing { get; set; }

		float Elapsed { get; set; }

		/// <summary>
		/// Taken when a bounce starts; a trigger during a bounce restarts it from the same rest.
		/// </summary>
		Vector3 RestingScale { get; set; }

		#endregion

		#region Methods

		public void Trigger()
		{
			if (!IsBouncing)
			{
				RestingScale = Transform.localScale;
			}
			Elapsed = 0f;
			IsBouncing = true;
		}

		void Update()
		{
			if (IsBouncing)
			{
				Elapsed += Time.deltaTime;
				if (Elapsed < Duration)
				{
					Transform.localScale = (1f + Amount * Wobble(Elapsed / Duration)) * RestingScale;
				}
				else
				{
					Transform.localScale = RestingScale;
					IsBouncing = false;
				}
			}
		}

		void OnDisable()
		{
			IsBouncing = false;
		}

		/// <summary>
		/// A sine dying out over the bounce: 0 at both ends, up to about 0.84 first, then a smaller
		/// dip below and a last small swell.
		/// </summary>
		static float Wobble(float progress)
		{
			return Mathf.Sin(3f * Mathf.PI * progress) * (1f - progress);
		}

		#endregion
	}
}
