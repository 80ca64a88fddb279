using UnityEngine;

namespace Robots.Robot
{
	/// <summary>
	/// A prong used to attach and remove body parts.
	/// </summary>
	public class PartProng : MonoBehaviour
	{
		/// <summary>
		/// Gets the single attached part reference. Use <see cref="Attach"/> to set this property.
		/// </summary>
		public Part AttachedPart { get; private set; }

		/// <summary>
		/// Gets the component limb.
		/// </summary>
		public RoboLimb Limb
		{
			get
			{
				m_Limb = m_Limb ?? GetComponentInParent<RoboLimb>();
				return m_Limb;
			}
		}

		/// <summary>
		/// Gets or sets the prong x-y position.
		/// </summary>
		public Vector2 Position
		{
			get { return Transform.position; }
			set { Transform.position = (Vector3)value + Transform.position.z * Vector3.forward; }
		}

		/// <summary>
		/// Gets or sets the prong z-rotation.
		/// </summary>
		public float Rotation
		{
			get { return TalveLio.MathUtil.WrappedAngle(Transform.eulerAngles.z); }
			set { Transform.eulerAngles = value * Vector3.forward; }
		}

		/// <summary>
		/// Gets the square distance used to snap a part to its attachment point.
		/// </summary>
		public float SqrSnapDistance { get { return SnapDistance * SnapDistance; } }

		/// <summary>
		/// Gets the square of <see cref="SnapSpeed"/>.
		/// </summary>
		public float SqrSnapSpeed { get { return SnapSpeed * SnapSpeed; } }

		/// <summary>
		/// Gets the transform component.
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
		/// Applies the current transform position to the attached part.
		/// </summary>
		public void Apply()
		{
			if (AttachedPart)
			{
				AttachedPart.ApplyProng(this);
				DetectDetach();
			}
		}

		/// <summary>
		/// Attaches the given part.
		/// </summary>
		/// <param name="part"></param>
		public void Attach(Part part)
		{
			if (!AttachedPart)
			{
				AttachedPart = part;
				// The dragger stays off while a part is held, so touches go through the part.
				Limb.Dragger.enabled = false;
				// The limb end is pulled toward the part before the part is snapped onto the
				// prong.
				ApplyAttachForce();
				Apply();
			}
		}

		/// <summary>
		/// Detaches the attached part.
		/// </summary>
		public void DetachPart()
		{
			var part = AttachedPart;
			if (part)
			{
				AttachedPart = null;
				Limb.Dragger.enabled = true;
				part.Detach();
			}
		}

		/// <summary>
		/// Returns true if the given point is within <see cref="SnapDistance"/> of this prong.
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		public bool IsWithinSnapDistance(Vector2 point)
		{
			return (point - Position).sqrMagnitude <= SqrSnapDistance;
		}

		/// <summary>
		/// Returns true if the given velocity is <= to <see cref="SnapSpeed"/>.
		/// </summary>
		/// <param name="velocity"></param>
		/// <returns></returns>
		public bool IsWithinSnapSpeed(Vector2 velocity)
		{
			return velocity.sqrMagnitude <= SqrSnapSpeed;
		}

		void ApplyAttachForce()
		{
			var delta = AttachedPart.Position - Position;
			// Normalising makes the push the same size however far away the part is; if the part
			// already sits on the prong the push is zero.
			Limb.Mover.EndVelocity += AttachForceStrength * delta.normalized;
		}

		void DetectDetach()
		{
			// Only an active drag can pull off a part. Motion from the swayer or motors never
			// detaches it.
			if (AttachedPart && IsDetachEnabled && Limb.Dragger.IsActive)
			{
				var delta = Limb.EndPoint - Limb.Origin;
				var stretchableLength = Limb.Length + StretchLength;
				// With a length of 2 and a stretch of 0.5, the part detaches once the end is over
				// 2.5 from the origin.
				if (delta.sqrMagnitude > stretchableLength * stretchableLength)
				{
					DetachPart();
				}
			}
		}

		/// <summary>
		/// Distance within which a part will snap to this prong.
		/// </summary>
		[SerializeField, Header("Attach"), Range(0f, 5f)]
		public float SnapDistance;
		/// <summary>
		/// Snap speed below which a part will snap to this prong.
		/// </summary>
		[SerializeField, Range(0f, 1f)]
		public float SnapSpeed;
		/// <summary>
		/// Force applied to limb that pulls it toward the attached part.
		/// </summary>
		[SerializeField, Range(0f, 1f)]
		public float AttachForceStrength;
		/// <summary>
		/// <para>Determines whether a drag force at the prong has the chance to detach a part. If so, it will detach it.
		/// </para><para>You will always want this to be false when you e.g. would like to use motors to drive attached parts.</para>
		/// </summary>
		[SerializeField, Header("Detach")]
		public bool IsDetachEnabled;
		/// <summary>
		/// Amount of allowable stretching distance before detaching.
		/// </summary>
		[SerializeField, Range(0f, 5f)]
		public float StretchLength;

		/// <summary>
		/// Limb component.
		/// </summary>
		RoboLimb m_Limb;
		/// <summary>
		/// The <see cref="Transform"/> component.
		/// </summary>
		Transform m_Transform;
	}
}
