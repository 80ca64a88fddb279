using UnityEngine;

namespace MelvoRo
{
	/// <summary>
	/// The poses of one marker, a frame each.
	/// </summary>
	public class MarkerAnimation : ScriptableObject
	{
		[SerializeField]
		private MarkerAnimationFrame[] m_Frames = new MarkerAnimationFrame[0];

		public MarkerAnimationFrame[] Frames
		{
			get { return m_Frames; }
			set { m_Frames = value; }
		}

		/// <summary>
		/// The frame at index; past either end the marker is absent, so the frame is inactive.
		/// </summary>
		public MarkerAnimationFrame FrameAt(int index)
		{
			return index >= 0 && index < Frames.Length ? Frames[index] : new MarkerAnimationFrame();
		}
	}
}
