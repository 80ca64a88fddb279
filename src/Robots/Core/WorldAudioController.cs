/*
 * Plays background audio per spot. PlaySpotAudio looks up the configured entry for a spot, falling
 * back to the Unknown entry, and compares it with what is playing: the same spot keeps playing,
 * the same clip under another spot is only relabelled, and anything else stops the old entry after
 * its DelayOut and starts a copy of the new one after its DelayIn. Copies are played so the
 * runtime AudioPlayer and any relabelling never change the inspector entries.
 */
using System;
using System.Collections;
using UnityEngine;

using JalteTra;


namespace Robots.Core
{

	[Serializable]
	public class SpotAudio
	{
		
		#region Properties
		
		public AudioPlayer AudioPlayer { get; set; }
			
		#endregion
		
		
		#region Public Member Functions
		
		public void Play( Transform transform )
		{
			// Playback starts at zero volume and fades up to Volume over FadeInDuration.
			AudioPlayer = AudioManager.Instance.Play( AudioClip, transform );
			AudioPlayer.DontPool = true;
			AudioPlayer.Source.loop = Loop;
			
			AudioPlayer.Volume = 0.0f;
			AudioPlayer.FadeVolume( 0.0f, Volume, FadeInDuration );
		}
		
		public void Stop()
		{
			// Does nothing without a playing AudioPlayer; otherwise it fades from the current
			// volume to zero over FadeOutDuration and stops the player once the fade ends.
			if ( AudioPlayer && AudioPlayer.IsPlaying )
				AudioPlayer.FadeVolume( AudioPlayer.Volume, 0.0f, FadeOutDuration, player => player.Stop() );
		}
			
		#endregion
		
		
		#region Member Data
		
		[SerializeField] public SpotType Spot = default(SpotType);
		
		[SerializeField] public AudioClip AudioClip = default(AudioClip);
		
		[SerializeField] public float Volume = default(float);
		
		[SerializeField] public bool Loop = default(bool);
		
		[SerializeField] public float DelayIn = default(float);
		
		[SerializeField] public float FadeInDuration = default(float);
		
		[SerializeField] public float DelayOut = default(float);
		
		[SerializeField] public float FadeOutDuration = default(float);
		
		#endregion
	}

	
	public class WorldAudioController : MonoBehaviour
	{
		
		#region Properties
		
		public Transform Transform
		{
			get
			{
				m_Transform = m_Transform ?? GetComponent< Transform >();
				return m_Transform;
			}
		}
		
		SpotAudio CurrentSpotAudio { get; set; }
		
		#endregion
		
		
		#region Public Member Functions
		
		public void PlaySpotAudio( SpotType spotType )
		{
			SpotAudio requestedSpotAudio = AudioForSpot( spotType );
			if ( requestedSpotAudio == null )
				return;
			
			if ( CurrentSpotAudio != null )
			{
				bool spotsEqual = CurrentSpotAudio.Spot == requestedSpotAudio.Spot;
				bool clipsEqual = CurrentSpotAudio.AudioClip == requestedSpotAudio.AudioClip;
				if ( spotsEqual )
					return;
				
				// For example, two spots sharing one clip: moving between them keeps the music
				// running and only updates the spot label.
				if ( clipsEqual )
				{
					CurrentSpotAudio.Spot = requestedSpotAudio.Spot;
					return;
				}
				
				// The coroutine runs up to its first yield right away, so it captures the old
				// entry before CurrentSpotAudio is replaced below.
				StartCoroutine( StopCurrentSpotAudio() );
			}
			
			CurrentSpotAudio = CopyRequested( requestedSpotAudio );
			if ( CurrentSpotAudio != null )
				StartCoroutine( PlaySpotAudio( CurrentSpotAudio ) );
		}
			
		SpotAudio CopyRequested( SpotAudio spotAudio )
		{
			SpotAudio copySpotAudio = new SpotAudio();
			copySpotAudio.Spot = spotAudio.Spot;
			copySpotAudio.AudioClip = spotAudio.AudioClip;
			copySpotAudio.Volume = spotAudio.Volume;
			copySpotAudio.Loop = spotAudio.Loop;
			copySpotAudio.DelayIn = spotAudio.DelayIn;
			copySpotAudio.FadeInDuration = spotAudio.FadeInDuration;
			copySpotAudio.DelayOut = spotAudio.DelayOut;
			copySpotAudio.FadeOutDuration = spotAudio.FadeOutDuration;
			return copySpotAudio;
		}
		
		SpotAudio AudioForSpot( SpotType spotType )
		{
			for ( int i = 0; i < SpotAudios.Length; i++ )
				if ( SpotAudios[ i ].Spot == spotType )
					return SpotAudios[ i ];
				
			// A spot with no entry falls back to the Unknown entry; the recursion stops there
			// because Unknown itself never recurses.
			if ( spotType == SpotType.Unknown )
			{
				Debug.Log( "Add a SpotAudio for 'SpotType: Unkown' to the WorldAudioController to play music for generic spots!" );
				return null;
			}
			
			return AudioForSpot( SpotType.Unknown );
		}
		
		IEnumerator PlaySpotAudio( SpotAudio spotAudio )
		{
			if ( spotAudio == null )
				yield break;
			
			yield return new WaitForSeconds( spotAudio.DelayIn );
			// An entry that was switched away from during its DelayIn never starts.
			if ( AudioManager.Instance && spotAudio == CurrentSpotAudio )
				spotAudio.Play( Transform );
		}
		
		IEnumerator StopCurrentSpotAudio()
		{
			SpotAudio spotAudio = CurrentSpotAudio;
			
			// The old entry keeps playing through DelayOut, so it can overlap with the new entry's
			// DelayIn and fade-in.
			yield return new WaitForSeconds( spotAudio.DelayOut );
			spotAudio.Stop();
		}
			
		#endregion
		
		
		#region Member Data
		
		/// <summary>
		/// Configured in the inspector; when several entries share a spot, the first in the array
		/// is used.
		/// </summary>
		[SerializeField] public SpotAudio[] SpotAudios = new SpotAudio[]
		{
		};
		
		Transform m_Transform = default(Transform);
		
		#endregion
	}
	
}
