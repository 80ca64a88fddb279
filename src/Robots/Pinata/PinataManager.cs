/*
 * Runs the swap after a pinata bursts. GetNewPinata restarts one coroutine that drops the rope,
 * waits, and moves the pinata-and-rope container off screen. It then reloads the pinata's look and
 * physics and brings the container back on screen. Each movement frame steps
 * UpdateLerpPinataToLocation and lets PinataPhysics redraw the rope.
 */
using System.Collections;
using TalveLio;
using UnityEngine;

namespace Robots.Pinata
{
	public class PinataManager : MonoBehaviour
	{
		[System.NonSerialized] private Transform m_Transform;
		public Transform Transform => m_Transform = m_Transform ?? GetComponent<Transform>();

		
		[System.NonSerialized] private Transform m_PinataAndRopeContainer;
		private Transform PinataAndRopeContainer => m_PinataAndRopeContainer = m_PinataAndRopeContainer ?? GetComponentInChildren<Find_PinataAndRopeContainer>().Transform;
		
		[System.NonSerialized] private PinataPhysics m_PinataPhysics;
		private PinataPhysics PinataPhysics => m_PinataPhysics = m_PinataPhysics ?? GetComponentInChildren<PinataPhysics>();
		
		[System.NonSerialized] private Transform m_PinataRope;
		private Transform PinataRope => m_PinataRope = m_PinataRope ?? GetComponentInChildren<Find_PinataRope>().GetComponent<Transform>();
		
		[System.NonSerialized] private Pinata m_Pinata;
		private Pinata Pinata => m_Pinata = m_Pinata ?? GetComponentInChildren<Pinata>();
		
		[System.NonSerialized] private Robots.Cupcake.RobotFaceReactionManager m_RobotFaceReactionManager;
		private Robots.Cupcake.RobotFaceReactionManager RobotFaceReactionManager => m_RobotFaceReactionManager = m_RobotFaceReactionManager ?? GetComponentInParent<Robots.Cupcake.RobotFaceReactionManager>();
		[SerializeField] private Transform m_OnScreenPosition;
		[SerializeField] private Transform m_OffScreenPosition;
		[SerializeField] private float m_WankBackDelayAfterDestroyed = 1;
		private float WankBackDelayAfterDestroyed => m_WankBackDelayAfterDestroyed;
		[SerializeField] private float m_OnPinataDestroyedDropDistance = -.5f;
		private float OnPinataDestroyedDropDistance => m_OnPinataDestroyedDropDistance;
		private bool ReloadingPinata { get; set; }
		private Coroutine PinataReloadRef { get; set; }
		[SerializeField] private float m_LerpEase = 3;
		private float LerpEase => m_LerpEase;
		private Vector3 LerpPinataGoToPos { get; set; }
		
		public void GetNewPinata()
		{
			ReloadPinata();
		}

		void ReloadPinata()
		{
			// Stopping a running sequence first means a new call restarts it from the beginning
			// instead of running two at once.
			if(PinataReloadRef != null)
			{
				StopCoroutine(PinataReloadRef);
				PinataReloadRef = null;
			}

			PinataReloadRef = StartCoroutine(PinataReload());
		}

		IEnumerator PinataReload()
		{
			// StartCoroutine runs this part synchronously up to the first yield, so these calls
			// and the rope drop happen inside the caller's GetNewPinata call.
			RobotFaceReactionManager.React_PinataComeIn(Transform);
			RobotFaceReactionManager.Look(PinataPhysics.Transform, false);
			
			//Drop!
			PinataRope.localPosition = new Vector3(0, OnPinataDestroyedDropDistance, PinataRope.localPosition.z);
			yield return new WaitForSeconds(WankBackDelayAfterDestroyed);
			Pinata.DisableSequencerTrigger(); 
			
			//Move away!
			LerpPinataGoToPos = m_OffScreenPosition.localPosition;
			// The lerp steps once before each check, so the container moves at least one frame
			// even when it is already near the target.
			while(UpdateLerpPinataToLocation())
			{
				PinataPhysics.UpdateRopeEndPointPosition();
				yield return null;
			}

			//Get new appearance!
			PinataRope.localPosition = new Vector3(0, -OnPinataDestroyedDropDistance, PinataRope.localPosition.z);
			Pinata.ReloadPinata();
			PinataPhysics.ForceFinalPosition();
			Pinata.EnablePinata();
			
			//Move back!
			LerpPinataGoToPos = m_OnScreenPosition.localPosition;
			// Gives the newly placed pinata a small push along x.
			PinataPhysics.AddForce(Vector3.right * .05f);
			while(UpdateLerpPinataToLocation()) 
			{
				PinataPhysics.UpdateRopeEndPointPosition();
				yield return null;
			}
			PinataRope.localPosition = new Vector3(0, 0, PinataRope.localPosition.z);
			PinataPhysics.UpdateRopeEndPointPosition();
			RobotFaceReactionManager.DoneLookingAt(Pinata.Transform);
		}
		
		bool UpdateLerpPinataToLocation()
		{
			// Covers Time.deltaTime * LerpEase of the remaining gap each call; at 0.016 seconds
			// and ease 3 that is 4.8 percent per frame. Only the y gap is tested, so the loop ends
			// once it is 0.2 or less.
			PinataAndRopeContainer.localPosition = Vector3.Lerp(PinataAndRopeContainer.localPosition, 
				LerpPinataGoToPos, Time.deltaTime*LerpEase);
			return  Mathf.Abs(PinataAndRopeContainer.localPosition.y - LerpPinataGoToPos.y) > .2f;
		}
	}
}
