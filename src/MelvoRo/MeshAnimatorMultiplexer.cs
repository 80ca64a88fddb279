using System;
using UnityEngine;

namespace MelvoRo
{
	/// <summary>
	/// Switches between the MeshAnimators among its children, found by their object names. Only the
	/// current animator is shown and runs: the others have their layer renderers and their
	/// animator behaviour disabled, so they hold their frame unseen.
	/// </summary>
	public class MeshAnimatorMultiplexer : MonoBehaviour
	{
		#region Fields
		[NonSerialized]
		private MeshAnimator m_Animator;

		[NonSerialized]
		private MeshAnimator[] m_Animators;
		#endregion

		#region Properties
		/// <summary>
		/// The current animator; the first one among the children until another is chosen.
		/// </summary>
		public MeshAnimator Animator
		{
			get { return m_Animator ?? (m_Animator = Animators.Length > 0 ? Animators[0] : null); }
		}

		private MeshAnimator[] Animators
		{
			get { return m_Animators ?? (m_Animators = GetComponentsInChildren<MeshAnimator>(true)); }
		}
		#endregion

		#region Methods
		public MeshAnimator GetAnimator(string name)
		{
			foreach (MeshAnimator animator in Animators)
			{
				if (animator.name == name)
				{
					return animator;
				}
			}
			return null;
		}

		public void Play(MeshAnimator animator)
		{
			Solo(animator);
			animator.Play();
		}

		public void Play(MeshAnimator animator, int index)
		{
			Solo(animator);
			animator.Play(index);
		}

		/// <summary>
		/// Makes the animator the current one and the only one shown. Calling it again for the
		/// current animator changes nothing.
		/// </summary>
		public void Solo(MeshAnimator animator)
		{
			m_Animator = animator;

			foreach (MeshAnimator other in Animators)
			{
				bool isCurrent = other == animator;
				other.enabled = isCurrent;
				foreach (MeshAnimatorLayer layer in other.Layers)
				{
					layer.Renderer.enabled = isCurrent;
				}
			}
		}

		public void Stop(MeshAnimator animator)
		{
			Solo(animator);
			animator.Stop();
		}

		public void Stop(MeshAnimator animator, int index)
		{
			Solo(animator);
			animator.Stop(index);
		}

		private void Awake()
		{
			Solo(Animator);
		}
		#endregion
	}
}
