/*
 * A pooled confetti piece that moves itself each frame with its own gravity and drag, and returns
 * to the ConfettiManager's pool once it falls below a fixed height. The manager depools a piece,
 * which activates it, then calls one of the two Shoot methods. That call places the piece, sets
 * its velocity, picks a random color and animation frame, and restarts the rotation and scale
 * flutter of its Effect_Rotate and Effect_SineScale components.
 */
using UnityEngine;
using MelvoRo;
using TalveLio;

namespace Robots.Pinata
{
	public class Confetti : MonoBehaviour, IComponentPoolElement
	{
		#region CachedFields
		/// <summary>
		/// Drag factor picked again in the range 0.2 to 0.3 by each Shoot call; it is zero until
		/// then.
		/// </summary>
		[System.NonSerialized] private float m_FlatAirResistance = 0f;
		
		[System.NonSerialized] private Transform m_Transform = null;
		
		[System.NonSerialized] private ConfettiManager m_ConfettiManager = null;
		
		[System.NonSerialized] private Effect_Rotate m_RotateEffect = null;
		[System.NonSerialized] private Effect_SineScale m_ScaleEffect = null;
		
		[System.NonSerialized] private MeshAnimatorMultiplexer m_Multiplexer;
		
		[System.NonSerialized] private MeshAnimator m_Animator;
		#endregion
		
		#region SerializedFields
		
		[SerializeField] private Color[] Colors;
		
		[SerializeField] private float m_AirResistanceMultiplier = 0.5f;
		
		/// <summary>
		/// Subtracted from velocity every frame, so a positive y pulls the piece down. Units are
		/// per frame, not per second.
		/// </summary>
		[SerializeField] private Vector3 m_Gravity = new Vector3(0f, 0.01f, 0f);
		
		#endregion
		#region Properties
		private Vector3 Velocity { get; set; }
		private Vector3 Gravity { get { return m_Gravity; } }
		
		public Transform Transform { get { m_Transform = m_Transform ?? GetComponent<Transform>(); return m_Transform; } }
		
		private float AirResistance { get { return m_FlatAirResistance; } }

		private float AirResistanceMultiplier { get { return m_AirResistanceMultiplier; } }
		
		private ConfettiManager ConfettiManager { get { m_ConfettiManager = m_ConfettiManager ?? GetComponentInParent<ConfettiManager>(); return m_ConfettiManager; } }
		private Effect_Rotate RotateEffect { get { m_RotateEffect = m_RotateEffect ?? GetComponent<Effect_Rotate>(); return m_RotateEffect; } }
		private Effect_SineScale ScaleEffect { get { m_ScaleEffect = m_ScaleEffect ?? GetComponent<Effect_SineScale>(); return m_ScaleEffect; } }
		
		private MeshAnimatorMultiplexer Multiplexer { get { m_Multiplexer = m_Multiplexer ?? GetComponent<MeshAnimatorMultiplexer>(); return m_Multiplexer; } }
		/// <summary>
		/// Cached animator named Confetti. The pinata path instead looks up its own animator by
		/// name on each call.
		/// </summary>
		private MeshAnimator Animator { get { m_Animator = m_Animator ?? Multiplexer.GetAnimator("Confetti"); return m_Animator; } }
		
		#endregion

		#region Implementation

		public void OnDepool(IComponentPool pool)
		{
			gameObject.SetActive(true);
			
			// Shows a random frame so pieces from one burst do not all look alike.
			Multiplexer.Stop(Animator, Random.Range(0, Animator.Animation.Frames.Length));
		}
		
		public void OnRepool(IComponentPool pool)
		{
			gameObject.SetActive(false);
		}
		
		private void Update()
		{
			Velocity -= Gravity;
			// Normalized times magnitude is the velocity itself, so this scales velocity by 1
			// minus drag times multiplier. With drag 0.25 and the default 0.5, the piece keeps
			// 87.5 percent of its velocity each frame. A zero velocity stays zero.
			Velocity -= Velocity.normalized * AirResistance * Velocity.magnitude * AirResistanceMultiplier;
			
			Transform.position += Velocity;
			
			// Adds 4.8 percent horizontal damping per frame and forces z to zero, keeping motion
			// in the XY plane. For example, an x of 3 becomes 2.625 after drag and about 2.5 here.
			Velocity = new Vector3(Velocity.x - Velocity.x * 0.016f*3f, Velocity.y, 0);
			
			// Below a world y of -3.3 the piece goes back to the pool, whose OnRepool callback
			// deactivates it. This needs a ConfettiManager in a parent.
			if(Transform.position.y < -3.3f)
				ConfettiManager.Pool.Repool(this);
		}

		#endregion

			
		public void ShootConfetti(Vector3 position, Vector3 velocity)
		{
			Transform.position = position;
			Velocity = velocity;
			
			RotateEffect.RandomizeRotationSpeed();
			ScaleEffect.RandomizeFrequency();
			
			m_FlatAirResistance = Random.Range(0.2f, 0.3f);
			
			MaterialPropertyBlock propBlock = new MaterialPropertyBlock();
			// The int overload of Random.Range excludes the upper bound, so every color can be
			// picked; an empty array throws here.
			propBlock.SetColor("_Color", Colors[Random.Range(0, Colors.Length)]);
			// A property block sets the color on this renderer without creating a new material.
			Multiplexer.GetAnimator("Confetti").GetComponentInChildren<MeshRenderer>().SetPropertyBlock(propBlock);
			
			Multiplexer.Stop(Multiplexer.GetAnimator("Confetti"), Random.Range(0, Multiplexer.GetAnimator("Confetti").Animation.Frames.Length));
		}
		
		public void ShootPinataConfetti(Vector3 position, Vector3 velocity, Color[] colors)
		{
			Transform.position = position;
			Velocity = velocity;
			
			RotateEffect.RandomizeRotationSpeed();
			ScaleEffect.RandomizeFrequency();
			
			m_FlatAirResistance = Random.Range(0.2f, 0.3f);
			
			MaterialPropertyBlock propBlock = new MaterialPropertyBlock();
			// Colors come from the caller instead of the serialized array.
			propBlock.SetColor("_Color", colors[Random.Range(0, colors.Length)]);
			Multiplexer.GetAnimator("PinataConfetti").GetComponentInChildren<MeshRenderer>().SetPropertyBlock(propBlock);
			
			// The upper bound is Length minus 1 and exclusive, so this picks frames 0 to Length
			// minus 2.
			Multiplexer.Stop(Multiplexer.GetAnimator("PinataConfetti"), Random.Range(0, Multiplexer.GetAnimator("PinataConfetti").Animation.Frames.Length - 1));
		}

		private void RandomizeConfetti()
		{
			
		}
		
		private void RandomizePinataConfetti()
		{
			
		}
	}
}
