using UnityEngine;

namespace MelvoRo
{
	/// <summary>
	/// Holds the animation the MeshAnimator on the same object pulls.
	/// </summary>
	public class MeshAnimationSource : MonoBehaviour, IMeshAnimatorSource
	{
		[SerializeField]
		private MeshAnimation m_Animation;

		public MeshAnimation Animation
		{
			get { return m_Animation; }
			set { m_Animation = value; }
		}
	}
}
