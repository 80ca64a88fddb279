/*
 * Simulates one pooled sprinkle. On depool it gets a random velocity, spin, fall limit, colour and
 * mesh. Each frame it then falls, spins and, while sticky, circle-casts for Frost to stick to.
 * Sticking parents it to a frost location and disables its updates. It goes back to its pool after
 * falling below y -5 or on Unstick, while UnstickToWorld throws it back into motion.
 */
namespace Robots.Cupcake
{
	using UnityEngine;
	using TalveLio;

	public class Sprinkle : MonoBehaviour, IComponentPoolElement
	{
		[UnityEngine.SerializeField]
		private Color[] m_Colors;
		[UnityEngine.SerializeField]
		private Mesh[] m_Meshes;

		[System.NonSerialized]
		private Transform m_Transform;
		[System.NonSerialized]
		private Vector3 m_Velocity;

		[System.NonSerialized]
		private MeshRenderer m_MeshRenderer;
		[System.NonSerialized]
		private MeshFilter m_MeshFilter;
		[System.NonSerialized]
		private JalteTra.AudioSetElementCollection m_Audio;
		[System.NonSerialized]
		private Core.SpotController m_SpotController;

		[UnityEngine.SerializeField]
		private float m_Radius = 0.1f;
		private Vector3 m_Gravity = new Vector3(0,-0.1f,0);
		private Vector3 m_MaximumFallSpeed = new Vector3(0,-0.1f,0);

		public Transform Transform
		{
			get
			{
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}
		public SprinklePool SprinklePoolRef { get; set; }
		public Frost FrostStuckedTo { get; set; }
		public Vector3 Velocity
		{
			get { return m_Velocity; }
			set { m_Velocity = value; }
		}
		private float Radius
		{
			get { return m_Radius; }
		}
		private float Rotation { get; set; }
		private Vector3 MaximumFallSpeed
		{
			get { return m_MaximumFallSpeed; }
			set { m_MaximumFallSpeed = value; }
		}

		public MeshRenderer MeshRenderer
		{
			get
			{
				return m_MeshRenderer = m_MeshRenderer ?? GetComponent<MeshRenderer>();
			}
		}
		public Color[] Colors
		{
			get
			{
				return m_Colors;
			}
		}
		private MeshFilter MeshFilter
		{
			get
			{
				return m_MeshFilter = m_MeshFilter ?? GetComponent<MeshFilter>();
			}
		}

		private Mesh[] Meshes
		{
			get { return m_Meshes; }
		}
		private Vector3 Gravity
		{
			get { return m_Gravity; }
		}
		private JalteTra.AudioSetElementCollection Audio
		{
			get { return m_Audio = m_Audio ?? GetComponentInChildren<JalteTra.AudioSetElementCollection>(); } 
		}

		private bool IsSticky { get; set; }
		private Core.SpotController SpotController
		{
			get { return m_SpotController = m_SpotController ?? GetComponentInParent<Core.SpotController>(); } 
		}
		private void Update()
		{
			// Spin per frame grows with how far the velocity passes 80% of the fall limit. With a
			// limit of -0.05 and velocity -0.05 it turns 0.2*Rotation, which is 4 degrees at
			// Rotation 20. At velocity -0.2 it turns 64 degrees.
			Transform.Rotate(new UnityEngine.Vector3(0,0,((Velocity.y - MaximumFallSpeed.y*0.8f)/MaximumFallSpeed.y)*Rotation));
			// Position moves by Velocity each frame, not scaled by time. Above the limit the
			// velocity eases back toward it, otherwise the -0.1 gravity is added.
			if(Velocity.y < MaximumFallSpeed.y)
			{
				Velocity = Vector3.Lerp(Velocity, MaximumFallSpeed, Time.deltaTime*12);
			}
			else
			{
				Velocity += m_Gravity;
			}
			Transform.position += Velocity;

			if(Transform.position.y < -5)
			{
				RepoolSprinkle();
				return;
			}
			if(IsSticky)
			{
				var cast = Physics2D.CircleCastAll(Transform.position, Radius, Vector2.up, Radius);
				// Only the first hit that carries a Frost component is used.
				foreach(var c in cast)
				{
					if(c.collider != null)
					{
						var frost = c.collider.GetComponent<Frost>();
						if(frost != null)
						{
							StickToFrost(frost);
							break;
						}
					}
				}
			}
		}

		public void OnDepool(IComponentPool pool)
		{
			gameObject.SetActive(true);
			this.enabled = true;
			Velocity = new Vector3(UnityEngine.Random.Range(-0.2f,0.2f), UnityEngine.Random.Range(-0.2f,-0.3f),0);

			base.transform.eulerAngles = new Vector3(0,0,UnityEngine.Random.Range(0, 360));
			// Integer Range(-1,1) yields -1 or 0, so the spin is -20 or 20 degrees with equal
			// chance.
			Rotation = UnityEngine.Random.Range(-1,1) < 0 ? -20 : 20;

			MaximumFallSpeed = new UnityEngine.Vector3(0,UnityEngine.Random.Range(-0.03f,-0.07f),0);

			MeshRenderer.material.SetColor("_Color", Colors[UnityEngine.Random.Range(0, Colors.Length)]);
			MeshFilter.mesh = Meshes[UnityEngine.Random.Range(0, Meshes.Length)];

			IsSticky = true;
		}

		public void OnRepool(IComponentPool pool)
		{
			gameObject.SetActive(false);
			Transform.localScale = UnityEngine.Vector3.one;
			this.enabled = false;
		}

		public void StickToFrost(Frost frost)
		{
			// If no stick location comes back, nothing changes and the sprinkle stays sticky,
			// trying again next frame as it falls.
			var stickLocation = frost.GetRandomStickLocation(Transform);
			if(stickLocation != null)
			{
				FrostStuckedTo = frost;
				FrostStuckedTo.RegisterSprinkle(this);
				this.enabled = false;
				Transform.parent = stickLocation;
				transform.localScale = Vector3.one;
				// Keeps the sprinkle's world offset from the stick location but flattens its z to
				// zero in local space.
				var pos = Transform.position - Transform.parent.position;
				pos.z = 0;
				Transform.localPosition = pos;
				frost.SprinkleBounce();
				Audio.Play();
				IsSticky = false;	
			}
		}

		public void Unstick()
		{
			FrostStuckedTo.UnregisterSprinkle(this);
			RepoolSprinkle();
		}
		public void UnstickToWorld()
		{
			FrostStuckedTo.UnregisterSprinkle(this);
			// Re-enabling Update resumes falling from an upward velocity. IsSticky stays false, so
			// the sprinkle cannot stick again until it is depooled.
			this.enabled = true;
			this.Velocity = RandomUpVelocity;
			Transform.parent = SpotController.Transform;
			Transform.localScale = UnityEngine.Vector3.one;
		}

		private void RepoolSprinkle()
		{
			SprinklePoolRef.Repool(this);
		}

		private Vector3 RandomUpVelocity
		{
			get
			{
				return new Vector3(UnityEngine.Random.Range(0.1f,-0.1f), UnityEngine.Random.Range(0f,1f),0);
			}
		}
	}
}
