using UnityEngine;

namespace MelvoRo
{
	/// <summary>
	/// A sequence of meshes shown one after another at FramesPerSecond.
	/// </summary>
	public class MeshAnimation : ScriptableObject
	{
		#region Fields
		[SerializeField]
		private MeshAnimationFrame[] m_Frames = new MeshAnimationFrame[0];

		[SerializeField]
		private int m_FramesPerSecond = 30;
		#endregion

		#region Properties
		public MeshAnimationFrame[] Frames
		{
			get { return m_Frames; }
		}

		public int FramesPerSecond
		{
			get { return m_FramesPerSecond; }
		}
		#endregion
	}
}
