using System;
using UnityEngine;

namespace MelvoRo
{
	/// <summary>
	/// Forwards the stop of the MeshAnimator on the same object to a delegate set from code.
	/// </summary>
	public class MeshAnimatorObserver : MonoBehaviour, IMeshAnimatorObserver
	{
		public Action<MeshAnimator> StopDelegate { get; set; }

		public void OnMeshAnimatorJump(MeshAnimator animator)
		{
		}

		public void OnMeshAnimatorPlay(MeshAnimator animator)
		{
		}

		public void OnMeshAnimatorStop(MeshAnimator animator)
		{
			if (StopDelegate != null)
			{
				StopDelegate(animator);
			}
		}
	}
}
