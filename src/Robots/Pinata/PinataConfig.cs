/*
 * Per-pinata confetti colors and local spawn offset ranges for dropped candy.
 */
using UnityEngine;

namespace Robots.Pinata
{
	public class PinataConfig : MonoBehaviour
	{
		public Color[] PinataColor;
		
		public float SpawnXMin = -0.4f;
		public float SpawnXMax = 0.4f;
		public float SpawnYMin = 0.6f;
		public float SpawnYMax = 0.8f;
	}
}
