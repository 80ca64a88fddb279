using System;
using UnityEngine;

namespace MelvoRo
{
	/// <summary>
	/// A marker's pose in one frame: position, z rotation in degrees and scale. The default frame
	/// is inactive.
	/// </summary>
	[Serializable]
	public struct MarkerAnimationFrame
	{
		[SerializeField]
		public bool Active;

		[SerializeField]
		public Vector2 Position;

		[SerializeField]
		public float Rotation;

		[SerializeField]
		public Vector2 Scale;

		public Vector2 GetPosition()
		{
			return Position;
		}

		public Quaternion GetRotation()
		{
			return Quaternion.Euler(0, 0, Rotation);
		}

		public Vector2 GetScale()
		{
			return Scale;
		}
	}
}
