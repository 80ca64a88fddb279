/*
 * Moves the pinata each frame with a simple spring. Beyond DangleDistance from DanglePosition it
 * is pulled back; then Gravity is subtracted, Velocity is damped and added to the position, and
 * the rope end follows. PinataManager also drives rope updates and final placement during reloads.
 */
using Robots.MusicActivity;
using TalveLio;
using UnityEngine;

namespace Robots.Pinata
{
	public class PinataPhysics : MonoBehaviour 
	{
		[System.NonSerialized] private Transform m_Transform;
		public Transform Transform => m_Transform = m_Transform ?? GetComponent<Transform>();
		public Vector3 Velocity { get; set; }
		
		[System.NonSerialized] private Transform m_CameraTransform;
		private Transform CameraTransform => m_CameraTransform = m_CameraTransform ?? GetComponentInParent<Robots.Core.SpotController>().Camera.transform;
		
		[SerializeField] private Transform m_DanglePosition;
		[SerializeField] private float m_DangleDistance = 5;
		
		[SerializeField] private float m_ForceStrength = .08f;
		[SerializeField] private float m_OffsetYWhenReloaded = -5;
		
		[SerializeField] private float m_Damping = .95f;
		[SerializeField] private Vector3 m_Gravity = new Vector3(0, 0.003f, 0);
		private Vector3 Gravity => m_Gravity;
		
		[SerializeField] private TalveLio.KnobAndTubeBezierRenderer m_Rope;

		public Transform DanglePosition => m_DanglePosition;
		public float DangleDistance => m_DangleDistance;
		public float ForceStrength => m_ForceStrength;
		public float Damping => m_Damping;
		public TalveLio.KnobAndTubeBezierRenderer Rope => m_Rope;
		
		private float OffsetYWhenReloaded => m_OffsetYWhenReloaded;	
		
		private void Update()
		{
			// The pull grows with the stretch past DangleDistance. At distance 6 with the
			// defaults, the excess of 1 adds 0.08 along the unit direction.
			if (Vector3.Distance(DanglePosition.position, Transform.position) > DangleDistance)
			{
				Vector3 dir =  DanglePosition.position - Transform.position;
				dir = dir.normalized * (dir.magnitude - DangleDistance); 
				Velocity += dir * ForceStrength;
			}
			
			Velocity -= Gravity;
			// Applied once per frame with no frame time; at 0.95, about 5 percent of speed is lost
			// each frame.
			Velocity *= Damping;
			
			Transform.position += Velocity;
			
			UpdateRopeEndPointPosition();
		}

		public void AddForce(Vector3 force)
		{
			Velocity += force;
		}
		
		public void UpdateRopeEndPointPosition()
		{
			// The end point sits one world unit along z from the pinata before the rope is
			// redrawn.
			Rope.EndPoint.position = Transform.position + Vector3.forward; 		
			Rope.ManualUpdate();
		}

		public void ForceFinalPosition()
		{
			Velocity = Vector3.zero;
			// Places the pinata at rest at DanglePosition's local x, shifted by
			// OffsetYWhenReloaded in y, keeping its own z.
			Transform.localPosition = new Vector3(DanglePosition.localPosition.x, DanglePosition.localPosition.y + OffsetYWhenReloaded, Transform.localPosition.z);
		}
		
		public void EnablePhysics(Vector3 startVelocity)
		{
			// Toggling enabled starts or stops Update, so the spring and rope following pause
			// while physics is disabled.
			this.enabled = true;
			Velocity = startVelocity;
		}

		public void DisablePhysics()
		{
			this.enabled = false;
			Velocity = Vector3.zero;
		}
	}
}
