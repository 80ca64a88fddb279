/*
 * Drives two looping generator sounds, spin and arc. Callers only set targets and flags, and
 * Update then eases the spin volume toward its target. Once the arc is allowed, Update also ramps
 * the arc volume and sets its pitch. ReduceArcSound stops that ramp and fades both loops until
 * either is nearly silent, then stops both, while OnDisable stops and drops the players.
 */
using UnityEngine;
using System.Collections;
using JalteTra;

namespace Robots.PowerUp
{
	public class GeneratorAudioController : MonoBehaviour
	{

		#region Properties (6) 

		/// <summary>
		/// With no player yet, this getter asks AudioManager for one, so any read (including from
		/// Update) starts the loop at volume 0. It returns null when there is no AudioManager
		/// instance.
		/// </summary>
		public AudioPlayer SpinLoop {
			get {
				if(m_SpinLoop == null && AudioManager.Instance){
					m_SpinLoop = AudioManager.Instance.Play(SpinAudioClip);
					m_SpinLoop.Source.loop = true;
					m_SpinLoop.Volume = 0.0f;
				}
				
				return m_SpinLoop;
			}
		}
		
		public AudioPlayer ArcLoop {
			get {
				if(m_ArcLoop == null && AudioManager.Instance){
					m_ArcLoop = AudioManager.Instance.Play(ArcAudioClip);
					m_ArcLoop.Source.loop = true;
					m_ArcLoop.Volume = 0.0f;
				}
				
				return m_ArcLoop;
			}
		}

		public float SpinVolumeResponse { get { return 0.1f; } }
		public float ArcVolumeResponse { get { return 0.1f; } }
		
		public float VolumeDecay { get { return 0.9f; } }

		float SpinTarget { get; set; }

		float ArcTarget { get; set; }

		bool ShouldArcPlay { get; set; }

		#endregion Properties 


		#region Fields (3) 


		[SerializeField]
		public AudioClip SpinAudioClip;
		[SerializeField]
		public AudioClip ArcAudioClip;

		AudioPlayer m_SpinLoop;
		AudioPlayer m_ArcLoop;

		#endregion Fields 

		public GeneratorAudioController() : base() { }

		#region Methods (4) 

		/// <summary>
		/// Each frame moves 10% toward SpinTarget, then keeps 90%, so the volume settles near 0.47
		/// of the target. With amount 1 (target 2) it goes 0, 0.18, 0.33 and on toward about 0.95.
		/// </summary>
		void PlaySpinSound()
		{
			float distance = SpinTarget - SpinLoop.Volume;

			SpinLoop.Volume += distance * SpinVolumeResponse;
			SpinLoop.Volume *= VolumeDecay;
		}

		void PlayArcSound()
		{
			if (!ShouldArcPlay)
				return;

			float increment = 0.05f;
			float maxVolume = 1.0f;
			ArcLoop.Volume += (maxVolume - ArcLoop.Volume) * increment;

			// ArcTarget picks the pitch linearly, so 0.5 gives 1.1, and Mathf.Lerp holds values
			// above 1 at 1.5.
			float minPitch = 0.7f;
			float maxPitch = 1.5f;
			ArcLoop.Source.pitch = Mathf.Lerp(minPitch, maxPitch, ArcTarget);
		}
		
		IEnumerator PlayArcSoundAsync()
		{
			float delay = 2.0f;
			yield return new WaitForSeconds(delay);
			ShouldArcPlay = true;
		}

		IEnumerator QuietArcAsync()
		{
			float decay = 0.06f;
			while (ArcLoop.Volume > 0.001f && SpinLoop.Volume > 0.001f){
				ArcLoop.Volume -= ArcLoop.Volume * decay;
				SpinLoop.Volume -= SpinLoop.Volume * decay;
				yield return null;
			}
			
			SpinLoop.Stop();
			ArcLoop.Stop();
		}

		void Awake()
		{
			SpinTarget = 0.0f;
			ArcTarget = 0.0f;
			ShouldArcPlay = false;
		}

		void OnDisable()
		{
			if (SpinLoop != null)
				SpinLoop.Stop();
			if (ArcLoop != null)
				ArcLoop.Stop();
			// Stopped players go back to the pool, so the loops are played afresh once enabled.
			m_SpinLoop = null;
			m_ArcLoop = null;
		}

		public void TurnOnArc()
		{
			ShouldArcPlay = true;
		}

		public void UpdateSpinSound(float amount)
		{
		    SpinTarget = Mathf.Abs(amount) * 2.0f;
		}

		public void UpdateArcSound(float amount)
		{
			ArcTarget = Mathf.Abs(amount);
		}

		public void ReduceArcSound ()
		{
			ShouldArcPlay = false;
			StartCoroutine(QuietArcAsync());
		}

		void Update()
		{
			PlaySpinSound();
			PlayArcSound();
		}

		#endregion Methods 
	}
}
