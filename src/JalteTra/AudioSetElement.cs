using UnityEngine;

namespace JalteTra
{
	/// <summary>
	/// A named clip of an AudioSet or an AudioSetElementCollection.
	/// </summary>
	[System.Serializable]
	public class AudioSetElement
	{
		[SerializeField]
		public string Name;

		[SerializeField]
		public AudioClip AudioClip;

		[SerializeField]
		public bool IsLoop;

		/// <summary>
		/// Plays the clip at the given transform; null once the AudioManager hands out no more
		/// players.
		/// </summary>
		internal AudioPlayer Play(Transform parent)
		{
			AudioPlayer player = AudioManager.Instance.Play(AudioClip, parent);
			if (player)
				player.Source.loop = IsLoop;
			return player;
		}
	}
}
