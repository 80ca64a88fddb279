using System;
using UnityEngine;

namespace MelvoRo
{
	/// <summary>
	/// One frame of a MeshAnimation: the mesh it shows and the clips tied to it.
	/// </summary>
	[Serializable]
	public class MeshAnimationFrame
	{
		[SerializeField]
		public Mesh Mesh;

		[SerializeField]
		public AudioClip[] AudioClips = new AudioClip[0];
	}
}
