using System.Collections;
using UnityEngine;

namespace JalteTra
{
	/// <summary>
	/// One sound at a time through its AudioSource. Handed out and pooled by the AudioManager.
	/// </summary>
	[RequireComponent(typeof(AudioSource))]
	public class AudioPlayer : MonoBehaviour
	{
		public delegate void Delegate(AudioPlayer player);


		#region Fields

		[System.NonSerialized]
		private AudioSource m_Source;

		[System.NonSerialized]
		private bool m_DontPool;

		[System.NonSerialized]
		private Coroutine m_Fade;

		#endregion


		#region Properties

		public AudioSource Source
		{
			get { return m_Source ?? (m_Source = GetComponent<AudioSource>()); }
		}

		public float Volume
		{
			get { return Source.volume; }
			set { Source.volume = value; }
		}

		public bool IsPlaying
		{
			get { return Source.isPlaying; }
		}

		/// <summary>
		/// Keeps the manager from handing this player out again, even after its sound ends.
		/// </summary>
		public bool DontPool
		{
			get { return m_DontPool; }
			set { m_DontPool = value; }
		}

		#endregion


		#region Methods

		/// <summary>
		/// Starts the clip from a clean state: any fade still running is dropped and loop, pitch
		/// and volume go back to their defaults.
		/// </summary>
		internal void Play(AudioClip clip)
		{
			StopAllCoroutines();
			m_Fade = null;
			Source.clip = clip;
			Source.loop = false;
			Source.pitch = 1f;
			Source.volume = 1f;
			Source.Play();
		}

		public void Stop()
		{
			Source.Stop();
		}

		public void FadeVolume(float from, float to, float seconds)
		{
			FadeVolume(from, to, seconds, null);
		}

		/// <summary>
		/// Moves the volume linearly from one value to the other over the given seconds, replacing
		/// any fade still running, then calls back with this player.
		/// </summary>
		public void FadeVolume(float from, float to, float seconds, Delegate callback)
		{
			if (m_Fade != null)
				StopCoroutine(m_Fade);
			m_Fade = StartCoroutine(FadeVolumeAsync(from, to, seconds, callback));
		}

		private IEnumerator FadeVolumeAsync(float from, float to, float seconds, Delegate callback)
		{
			float timer = 0f;
			while (timer < seconds)
			{
				Volume = Mathf.Lerp(from, to, timer / seconds);
				yield return null;
				timer += Time.deltaTime;
			}

			Volume = to;
			m_Fade = null;
			if (callback != null)
				callback(this);
		}

		#endregion
	}
}
