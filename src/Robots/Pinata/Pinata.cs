/*
 * Holds the health, look and state of one pinata, chosen at random from its child mesh animators.
 * Hits lower its health, show a matching damage frame and shoot confetti. At zero health it
 * explodes: this starts PinataManager's replacement sequence, marks the pinata empty and drops
 * candy from the current pinata's exit point. PinataManager later calls ReloadPinata and
 * EnablePinata to make it hittable again.
 */
using System;
using System.Collections.Generic;
using Robots.MusicActivity;
using JalteTra;
using MelvoRo;
using UnityEngine;

namespace Robots.Pinata
{
	public class Pinata : MonoBehaviour
	{
		[System.NonSerialized] private AudioSet m_Audio;
		private AudioSet Audio  => m_Audio = m_Audio ?? GetComponent<AudioSet>();
		[System.NonSerialized] private MeshAnimatorMultiplexer m_Multiplexer;
		private MeshAnimatorMultiplexer Multiplexer => m_Multiplexer = m_Multiplexer ?? GetComponentInChildren<MeshAnimatorMultiplexer>();
		
		[System.NonSerialized] private RandomIndexGenerator m_PinataIndex;
		[System.NonSerialized] private PinataManager m_PinataManager;
		private PinataManager PinataManager => m_PinataManager = m_PinataManager ?? GetComponentInParent<PinataManager>();
		[System.NonSerialized] private PinataSequencerTrigger m_RoboSequencer;
		private PinataSequencerTrigger RoboSequencer => m_RoboSequencer = m_RoboSequencer ?? GetComponentInChildren<PinataSequencerTrigger>();
		[System.NonSerialized] private ConfettiManager m_ConfettiManager;
		private ConfettiManager ConfettiManager => m_ConfettiManager = m_ConfettiManager ?? GetComponentInParent<ConfettiManager>();
		
		[System.NonSerialized] private Transform m_Transform;
		public Transform Transform => m_Transform = m_Transform ?? GetComponent<Transform>();
		private Color[] PinataColor { get; set; }
		[System.NonSerialized] private RandomIndexGenerator m_RandomIndexGenerator;
		private RandomIndexGenerator PinataRandomIndexGenerator => m_RandomIndexGenerator = m_RandomIndexGenerator ?? new RandomIndexGenerator(PinataNames.Count);
		
		[System.NonSerialized] private List<string> m_PossiblePinataNames;
		private List<string> PinataNames
		{
			get
			{
				if(m_PossiblePinataNames == null)
				{
					// Collects the names of every child MeshAnimator once, inactive ones included.
					// These names are the keys for Multiplexer.GetAnimator.
					m_PossiblePinataNames = new List<string>();
					MeshAnimator[] animators = GetComponentsInChildren<MeshAnimator>(true);
					foreach (MeshAnimator animator in animators) m_PossiblePinataNames.Add(animator.name);
				}
				return m_PossiblePinataNames;
			}
		}
		private string RandomPinataName => PinataNames[PinataRandomIndexGenerator.GetRandomIndex()];
		private string CurrentPinataName { get; set; }
		
		[System.NonSerialized] private CandyManager m_CandyManager;
		private CandyManager CandyManager => m_CandyManager = m_CandyManager ?? GetComponentInParent<CandyManager>();
		[SerializeField] private int CandyDropAmount = 11;
		private Transform CandyExitPos => CurrentMeshAnimator.GetComponentInChildren<Find_PinataCandyExitPosAndRotation>(true).Transform;
		
		private void Start()
		{
			// Marked full before loading, since DamagePinata ignores health while
			// PinataFullOfCandy is false.
			PinataFullOfCandy = true;
			ReloadPinata();
		}
		public void ReloadPinata()
		{
			HealthPoints = 100;
			CurrentPinataName = RandomPinataName;
			SetPinataFrame();
			PinataColor = CurrentPinataConfig.PinataColor;
		}
		
		private void SetPinataFrame()
		{
			// Maps health to a frame: 100 gives frame 0 and 0 gives the last frame. With 10
			// frames, 50 health gives (int)(9 * 0.5) = 4.
			int frame = (int) ((CurrentMeshAnimator.Animation.Frames.Length - 1) * (1 - (HealthPoints / 100f)));
			Multiplexer.Stop(CurrentMeshAnimator, frame);
		}
		
		[System.NonSerialized] private float m_HealthPoints = 100;
		private float HealthPoints
		{
			get { return m_HealthPoints; }
			set
			{
				// Any value at or below zero explodes the pinata at once, inside the assignment,
				// before the caller's next line runs.
				m_HealthPoints = value;
				if(m_HealthPoints <= 0)	//die~
					ExplodePinata();
			}
		}

		public void DamagePinata(float damage)
		{
			Audio.Play("Audio_Hit");
			
			// The cast applies before the division, so damage 10 gives 1 + 10/4 = 3 bursts and
			// damage 3 gives 1.
			ConfettiManager.ShootConfettiPinataHit(Transform.position, PinataColor, 1 + (int)damage/4);
			// After an explosion the pinata is empty, so later hits only play sound and confetti
			// until EnablePinata.
			if (!PinataFullOfCandy) return;
			HealthPoints -= damage;
			// When this holds, the setter above has already exploded the pinata.
			if (HealthPoints <= 0)
			{
				RoboSequencer.BounceScale.Bounce(0.15f);
				ConfettiManager.ShootConfettiPinataHit(Transform.position, PinataColor, 1 + (int)damage/4);
				DisableSequencerTrigger();
			}
			SetPinataFrame();
		}

		private void ExplodePinata()
		{
			Audio.Play("Audio_Burst");
			Audio.Play("Audio_Burst_Drop");
			// The replacement sequence starts first, but the candy drop below still reads the
			// exploded pinata's config and exit point, because the new look is loaded only after
			// the sequence yields.
			PinataManager.GetNewPinata();
			DisablePinata();
			CandyManager.LetTheCandyDrop(CandyExitPos, CandyDropAmount, CurrentPinataConfig);
		}
		
		private void DisablePinata()
		{
			PinataFullOfCandy = false;
		}

		public void EnablePinata()
		{
			RoboSequencer.EnableSequencer();
			PinataFullOfCandy = true;
		}

		public bool PinataFullOfCandy { get; private set; }

		/// <summary>
		/// Looked up by name on every use, so it follows CurrentPinataName after each reload.
		/// </summary>
		private MeshAnimator CurrentMeshAnimator => Multiplexer.GetAnimator(CurrentPinataName);
		
		private PinataConfig CurrentPinataConfig => CurrentMeshAnimator.GetComponent<PinataConfig>();
		
		public void DisableSequencerTrigger()
		{
			RoboSequencer.DisableSequencer();
		}
	}
}
