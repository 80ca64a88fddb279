using System.Collections.Generic;
using UnityEngine;

namespace JalteTra
{
	/// <summary>
	/// Hands out AudioPlayers. A player goes back to the pool once its sound has ended or was
	/// stopped, and the next Play hands it out again, unless it was marked DontPool.
	/// </summary>
	public class AudioManager : MonoBehaviour
	{
		#region Static

		private static AudioManager s_Instance;

		/// <summary>
		/// The manager in the loaded scenes; when there is none, a new one kept across scene loads.
		/// </summary>
		public static AudioManager Instance
		{
			get
			{
				if (s_Instance == null)
				{
					s_Instance = FindObjectOfType<AudioManager>();
					if (s_Instance == null)
					{
						GameObject gameObject = new GameObject("AudioManager");
						s_Instance = gameObject.AddComponent<AudioManager>();
						DontDestroyOnLoad(gameObject);
					}
				}
				return s_Instance;
			}
		}

		#endregion


		#region Fields

		[System.NonSerialized]
		private AudioManagerState m_State;

		[System.NonSerialized]
		private List<AudioPlayer> m_Players;

		[System.NonSerialized]
		private Transform m_Transform;

		#endregion


		#region Properties

		private Transform Transform
		{
			get { return m_Transform ?? (m_Transform = GetComponent<Transform>()); }
		}

		private List<AudioPlayer> Players
		{
			get { return m_Players ?? (m_Players = new List<AudioPlayer>()); }
		}

		#endregion


		#region Methods

		public AudioPlayer Play(AudioClip clip)
		{
			return Play(clip, null);
		}

		/// <summary>
		/// Plays the clip on a pooled or new player, placed at the given transform (under the
		/// manager when there is none). Once the application quits no player is handed out: null.
		/// </summary>
		public AudioPlayer Play(AudioClip clip, Transform parent)
		{
			if (m_State == AudioManagerState.Quit)
				return null;

			AudioPlayer player = Depool();
			if (player == null)
			{
				player = new GameObject("AudioPlayer").AddComponent<AudioPlayer>();
				Players.Add(player);
			}

			player.transform.SetParent(parent != null ? parent : Transform, false);
			player.transform.localPosition = Vector3.zero;
			player.Play(clip);
			return player;
		}

		/// <summary>
		/// The first player that is done and may be pooled. Players destroyed along with the
		/// object they played under are forgotten.
		/// </summary>
		private AudioPlayer Depool()
		{
			for (int i = Players.Count - 1; i >= 0; i--)
			{
				AudioPlayer player = Players[i];
				if (player == null)
					Players.RemoveAt(i);
				else if (!player.DontPool && !player.IsPlaying)
					return player;
			}
			return null;
		}

		void OnApplicationQuit()
		{
			m_State = AudioManagerState.Quit;
		}

		#endregion
	}
}
