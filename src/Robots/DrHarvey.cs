/*
 * Runs a host note-taking routine and can park itself against a screen edge near a spot. TakeNotes
 * starts a coroutine that waits for BringIn, then waits for the "Takes Notes" sequence, then calls
 * Dismiss.
 */
using System.Collections;
using UnityEngine;

/*
 * Very simple class to drive the notes on screen.
 */

namespace Robots
{
	public class DrHarvey : HostController {
		[SerializeField]
		public AlignVertical VerticalAlignment;

		[SerializeField]
		public AlignHorizontal HorizontalAlignment;
	

		[SerializeField]
		public Bounds Bounds;
		void Awake()
		{

		}

		public void TakeNotes() {
			StartCoroutine(TakeNotesAsync());
		}

		public void AlignToSpot(Vector3 spotPos) {
			
			float aspect = (float) Screen.width / (float) Screen.height;
			float orthoSize = Camera.main.orthographicSize;

			var size = new Vector2 (orthoSize * aspect, orthoSize);

			// The enum values act as signs: the offset is half the view width or height minus the
			// bounds' half-size, pushed toward the chosen edge. With orthographic size 5 on a 16:9
			// screen, Right and an extents.x of 1 give an x of about 7.89.
			float x = 0f;
			if (HorizontalAlignment != AlignHorizontal.None)
				x = (size.x * (int) HorizontalAlignment) - (Bounds.extents.x * (int) HorizontalAlignment);

			float y = 0f;
			if (VerticalAlignment != AlignVertical.None)
				y = (size.y * (int) VerticalAlignment) - (Bounds.extents.y * (int) VerticalAlignment);


			Transform.position = spotPos + new Vector3 (x, y, 1f);
		}

		IEnumerator TakeNotesAsync() {
			
			yield return BringIn ();
			yield return PlaySequence ("Takes Notes");
			Dismiss ();
		}

		public enum AlignHorizontal {
			Left = -1,
			Right = 1,
			None = 0
		}
		public enum AlignVertical {
			Bottom = -1,
			Top = 1,
			None = 0
		}
	}
}
