/*
 * Spawns bursts of pooled Confetti and drives the robot face reaction to them. ShootConfettiParty
 * takes a fixed number of pieces from the child ConfettiPool and fires them all from one random
 * point between two marked spawn transforms. It also counts how fast calls arrive, so a rapid
 * series ends in an exhausted reaction. ShootConfettiPinataHit fires a caller-given amount from a
 * given point with given colors and has no reaction logic.
 */
using UnityEngine;
using TalveLio;
using Robots.Cupcake;

namespace Robots.Pinata
{
	public class ConfettiManager : MonoBehaviour
	{

		#region CachedFields

		[System.NonSerialized] private Transform m_Transform = null;
		
		[System.NonSerialized] private ConfettiPool m_ConfettiPool;
		
		[System.NonSerialized]private Transform m_ShootConfettiLeftHorizontalPosition = null;
		[System.NonSerialized] private Transform m_ShootConfettiRightHorizontalPosition = null;
		
		[System.NonSerialized] private RobotFaceReactionManager m_RobotFaceReactionManager = null;

		#endregion

		#region SerializedFields
		
		[SerializeField] private Transform LookAtOnConfettiShoot = null;
		
		/// <summary>
		/// Pieces per party burst; if the pool runs out, the rest are skipped.
		/// </summary>
		[SerializeField] private int m_ShootConfettiAmountParty = 35;
		
		/// <summary>
		/// Bounds of the random per-frame velocity. The party burst uses both x and y bounds; the
		/// pinata burst reuses the x bounds and only the min y.
		/// </summary>
		[SerializeField] private Vector3 m_ShootForceMin = new Vector3(-3, 1, 0);
		[SerializeField] private Vector3 m_ShootForceMax = new Vector3(3, 3, 0);

		#endregion

		#region Properties

		private Transform ShootConfettiLeftHorizontalPosition { get { m_ShootConfettiLeftHorizontalPosition = m_ShootConfettiLeftHorizontalPosition ?? GetComponentInChildren<Find_ConfettiSpawnPosLeft>().Transform; return m_ShootConfettiLeftHorizontalPosition; } }
		private Transform ShootConfettiRightHorizontalPosition { get { m_ShootConfettiRightHorizontalPosition = m_ShootConfettiRightHorizontalPosition ?? GetComponentInChildren<Find_ConfettiSpawnPosRight>().Transform; return m_ShootConfettiRightHorizontalPosition; } }

		private int ShootConfettiAmountParty { get { return m_ShootConfettiAmountParty; } }
		
		public ConfettiPool Pool { get { m_ConfettiPool = m_ConfettiPool ?? GetComponentInChildren<ConfettiPool>(); return m_ConfettiPool; } }
		private int ShootConfettiStack { get; set; }
		private float TimeLastConfettiExplosion { get; set; }
		
		private RobotFaceReactionManager RobotFaceReactionManager { get { m_RobotFaceReactionManager = m_RobotFaceReactionManager ?? GetComponentInParent<RobotFaceReactionManager>(); return m_RobotFaceReactionManager; } }
		
		public Transform Transform { get { m_Transform = m_Transform ?? GetComponent<Transform>(); return m_Transform; } }
		
		#endregion
		
		public void ShootConfettiParty()
		{	
			// Random.value in 0 to 1 picks one point on the segment between the spawn markers, and
			// every piece of this burst shares it.
			Vector3 from = Vector3.Lerp(ShootConfettiRightHorizontalPosition.position , ShootConfettiLeftHorizontalPosition.position, Random.value);
			
			for (int i = 0; i < ShootConfettiAmountParty; i++)
			{
				Confetti confetti = Pool.Depool();
				// A null from Depool is skipped, so a burst may be smaller than asked.
				if(confetti != null)
					confetti.ShootConfetti(from, 
					                       new Vector3(	Random.Range(m_ShootForceMin.x, m_ShootForceMax.x),
					                                   	Random.Range(m_ShootForceMin.y, m_ShootForceMax.y),
					                                   	0));
			}
			
			// Calls less than 0.2 seconds apart form a chain. The first call of a chain resets the
			// count and plays the confetti reaction; each quick follow-up adds one. For example,
			// calls at 0, 0.1, 0.2, 0.3, 0.4 and 0.5 seconds reach a count of 5 on the sixth and
			// switch to the exhausted reaction. TimeLastConfettiExplosion starts at 0, so a call
			// within 0.2 seconds of startup counts as a follow-up.
			if(Time.time - TimeLastConfettiExplosion < 0.2f)
			{
				ShootConfettiStack++;
			}
			else
			{
				ShootConfettiStack = 0;
				RobotFaceReactionManager.React_Confetti(Transform);
			}
				
			if(ShootConfettiStack > 4)
			{
				RobotFaceReactionManager.React_Exausted(LookAtOnConfettiShoot);
				ShootConfettiStack = 0;
			}
			TimeLastConfettiExplosion = Time.time;
		}
		
		public void ShootConfettiPinataHit(Vector3 from, Color[] colors, int amount)
		{
			for (int i = 0; i < amount; i++)
			{
				Confetti confetti = Pool.Depool();
				if(confetti != null)
					confetti.ShootPinataConfetti(	from - Vector3.forward,
					                             	new Vector3(Random.Range(m_ShootForceMin.x, m_ShootForceMax.x),
					                            	           	Random.Range(m_ShootForceMin.y, -m_ShootForceMin.y),
					                            	           	0),
					                             	colors);
			}
		}
	}
}
