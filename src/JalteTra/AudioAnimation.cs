using System.Collections.Generic;
using UnityEngine;

namespace JalteTra
{
	/// <summary>
	/// Sounds keyed to the frames of an animation.
	/// </summary>
	public class AudioAnimation : ScriptableObject
	{
		[SerializeField]
		public AudioAnimationElement[] Elements = new AudioAnimationElement[0];

		public IEnumerable<AudioAnimationElement> ElementsAt(int frame)
		{
			foreach (AudioAnimationElement element in Elements)
				if (element.FrameIndex == frame)
					yield return element;
		}
	}
}
