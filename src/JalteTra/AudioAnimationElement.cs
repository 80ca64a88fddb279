/*
 * Serializable struct tying an AudioClip to an animation frame index, with loop, pitch and volume
 * settings; Range limits only the Inspector sliders, and GUID is serialized but hidden there.
 */
using UnityEngine;

namespace JalteTra 
{
	[System.Serializable]
	public struct AudioAnimationElement 
	{
		[SerializeField]
		public AudioClip AudioClip;

		[SerializeField]
		public int FrameIndex;

		[SerializeField]
		[HideInInspector]
		public string GUID;

		[SerializeField]
		public bool IsLoop;

		[SerializeField]
		[Range(0.1f, 2.0f)]
		public float Pitch;

		[SerializeField]
		[Range(0.0f, 1.0f)]
		public float Volume;
	}
}
