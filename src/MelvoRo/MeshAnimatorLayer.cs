using System;
using UnityEngine;

namespace MelvoRo
{
	/// <summary>
	/// A mesh filter and renderer under a MeshAnimator that show its current frame.
	/// </summary>
	public class MeshAnimatorLayer : MonoBehaviour
	{
		#region Fields
		[NonSerialized]
		private MeshFilter m_MeshFilter;

		[NonSerialized]
		private Renderer m_Renderer;
		#endregion

		#region Properties
		public MeshFilter MeshFilter
		{
			get { return m_MeshFilter ?? (m_MeshFilter = GetComponent<MeshFilter>()); }
		}

		public Renderer Renderer
		{
			get { return m_Renderer ?? (m_Renderer = GetComponent<Renderer>()); }
		}
		#endregion
	}
}
