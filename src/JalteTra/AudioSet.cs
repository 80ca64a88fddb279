using UnityEngine;

namespace JalteTra
{
	/// <summary>
	/// Sounds played by name, at this object's position.
	/// </summary>
	public class AudioSet : MonoBehaviour
	{
		#region Fields

		[SerializeField]
		public AudioSetElement[] Elements = new AudioSetElement[0];

		[System.NonSerialized]
		private Transform m_Transform;

		#endregion


		#region Properties

		private Transform Transform
		{
			get { return m_Transform ?? (m_Transform = GetComponent<Transform>()); }
		}

		#endregion


		#region Methods

		/// <summary>
		/// Plays the first element with that name; null when the set has none.
		/// </summary>
		public AudioPlayer Play(string name)
		{
			foreach (AudioSetElement element in Elements)
				if (element.Name == name)
					return element.Play(Transform);
			return null;
		}

		#endregion
	}
}
