using UnityEngine;

namespace JalteTra
{
	/// <summary>
	/// Variations of one sound: each Play picks one of the elements at random.
	/// </summary>
	public class AudioSetElementCollection : MonoBehaviour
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

		public AudioPlayer Play()
		{
			return Elements[Random.Range(0, Elements.Length)].Play(Transform);
		}

		#endregion
	}
}
