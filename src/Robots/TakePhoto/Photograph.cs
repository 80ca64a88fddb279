/*
 * Shows a taken picture on a mesh, and SetPicture swaps which texture is shown.
 */
using UnityEngine;
using CalterelTouch;

namespace Robots.TakePhoto {
	public class Photograph : MonoBehaviour {
		
		[SerializeField]
		public MeshRenderer PhotoRenderer;
		
		#region Properties
		
		private Transform m_Transform;
		public Transform Transform {
			get
			{
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}
		
		private Vector2 Velocity { get; set; }

		#endregion
		
		public void SetPicture(Texture2D tex)
		{
			// Reading .material gives this renderer its own material copy, so other photos are
			// unaffected.
			PhotoRenderer.material.mainTexture = tex;
		}
	}
}
