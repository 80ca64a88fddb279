/*
 * Drives one shared RoboPuppet's gaze and face from game events and from an idle timer. Each
 * public React_ method points the puppet at a target, picks an expression from its own list and
 * resets the idle count. While no reaction lock is set, Update counts idle ticks and escalates
 * from the normal list to the waiting list to the bored list, each time looking at a random child
 * marker. Look counts long gaze jumps and turns the thirteenth into an exhausted reaction, and the
 * two lock flags decide whether the idle loop runs and whether gaze may change.
 */
using UnityEngine;
using System.Collections.Generic;
using Robots.Robot;

namespace Robots.Cupcake {
	public class RobotFaceReactionManager : MonoBehaviour {
		
		/// <summary>
		/// Found by a scene-wide search on first use of RobotPuppet, then cached.
		/// </summary>
		[System.NonSerialized]
		RoboPuppet m_RoboPuppet;

		[System.NonSerialized]
		Transform m_Transform;
		
		[SerializeField]
		float m_AutomaticLookAroundDelay = 1.5f;

		/// <summary>
		/// Built once from the marker components under this object, inactive ones included, so
		/// markers added afterward are not picked up.
		/// </summary>
		[System.NonSerialized]
		List<Transform> m_WhenIdleLookAtObjectTransforms;
		
		/// <summary>
		/// Idle tick thresholds. The count is raised before the compare, so with 5 and 9, ticks 1
		/// to 4 use the normal list, ticks 5 to 8 use the waiting list and tick 9 onward uses the
		/// bored list; at the 1.5 s default, boredom starts 13.5 s after the last reset.
		/// </summary>
		[SerializeField]
		int m_IdleNormalAmount = 5;
		
		[SerializeField]
		int m_IdleWaitingAmount = 9;

		[Range(0.2f, 6.0f), SerializeField]
		float m_EmotionDelay = 1;

		[Header("Shared ----------------------------------------------------------------"), SerializeField]
		FaceExpressionType[] m_NormalAction = new FaceExpressionType[] {
			FaceExpressionType.Idle,
			FaceExpressionType.Happy
		};
		
		[SerializeField]
		FaceExpressionType[] m_Waiting = new FaceExpressionType[] {
			FaceExpressionType.Miffed,
			FaceExpressionType.Wary
		};
		
		[SerializeField]
		FaceExpressionType[] m_Bored = new FaceExpressionType[] {
			FaceExpressionType.Sleep,
			FaceExpressionType.Wince,
			FaceExpressionType.Miffed
		};

		[SerializeField]
		FaceExpressionType[] m_Exausted = new FaceExpressionType[] {
			FaceExpressionType.Derp,
			FaceExpressionType.Dizzy,
			FaceExpressionType.Silly
		};

		[SerializeField]
		FaceExpressionType[] m_TransitionInOutGameElements = new FaceExpressionType[] {
			FaceExpressionType.Happy,
			FaceExpressionType.Giggle,
			FaceExpressionType.Kawaii
		};

		[SerializeField]
		FaceExpressionType[] m_LeaveActivity = new FaceExpressionType[] {
			FaceExpressionType.Shocked,
			FaceExpressionType.Giggle
		};
		
		[Header("Cupcake Activity ----------------------------------------------------------------"), SerializeField]
		FaceExpressionType[] m_DispenseFrost = new FaceExpressionType[] {
			FaceExpressionType.Shocked,
			FaceExpressionType.Whoa
		};
		
		[SerializeField]
		FaceExpressionType[] m_DispenseSprinkles = new FaceExpressionType[] {
			FaceExpressionType.Shocked,
			FaceExpressionType.Whoa
		};

		[SerializeField]
		FaceExpressionType[] m_SmashCupcake = new FaceExpressionType[] {
			FaceExpressionType.Laugh,
			FaceExpressionType.Kawaii,
			FaceExpressionType.Giggle,
			FaceExpressionType.Happy
		};

		[SerializeField]
		FaceExpressionType[] m_FrostStick = new FaceExpressionType[] {
			FaceExpressionType.Laugh,
			FaceExpressionType.Kawaii,
			FaceExpressionType.Giggle,
			FaceExpressionType.Happy
		};
		
		[SerializeField]
		FaceExpressionType[] m_NewCupcake = new FaceExpressionType[] {
			FaceExpressionType.Laugh,
			FaceExpressionType.Kawaii,
			FaceExpressionType.Giggle,
			FaceExpressionType.Happy
		};
		
		[SerializeField]
		FaceExpressionType[] m_NewWierdCupcake = new FaceExpressionType[] {
			FaceExpressionType.Shocked,
			FaceExpressionType.Wary
		};

		[SerializeField]
		FaceExpressionType[] m_CupcakeGrabbed = new FaceExpressionType[] {
			FaceExpressionType.Happy
		};
		
		[SerializeField]
		FaceExpressionType[] m_EatCupcake = new FaceExpressionType[1];

		[Header("Music Activity ----------------------------------------------------------------"), SerializeField]
		FaceExpressionType[] m_InstrumentPlays = new FaceExpressionType[] {
			FaceExpressionType.Shocked,
			FaceExpressionType.Whoa
		};
		
		[Header("Party Activity ----------------------------------------------------------------"), SerializeField]
		FaceExpressionType[] m_PinataComeIn = new FaceExpressionType[] {
			FaceExpressionType.Laugh,
			FaceExpressionType.Kawaii,
			FaceExpressionType.Giggle,
			FaceExpressionType.Happy
		};

		[SerializeField]
		FaceExpressionType[] m_PinataExplode = new FaceExpressionType[] {
			FaceExpressionType.Laugh,
			FaceExpressionType.Kawaii,
			FaceExpressionType.Giggle,
			FaceExpressionType.Happy
		};

		[SerializeField]
		FaceExpressionType[] m_PinataHit = new FaceExpressionType[] {
			FaceExpressionType.Laugh,
			FaceExpressionType.Kawaii,
			FaceExpressionType.Giggle,
			FaceExpressionType.Happy
		};
		
		[SerializeField]
		FaceExpressionType[] m_PinataHitComboMad = new FaceExpressionType[] {
			FaceExpressionType.Angry
		};
		
		[SerializeField]
		FaceExpressionType[] m_Confetti = new FaceExpressionType[] {
			FaceExpressionType.Laugh,
			FaceExpressionType.Kawaii,
			FaceExpressionType.Giggle,
			FaceExpressionType.Happy
		};
		
		[SerializeField]
		FaceExpressionType[] m_Balloons = new FaceExpressionType[] {
			FaceExpressionType.Laugh,
			FaceExpressionType.Kawaii,
			FaceExpressionType.Giggle,
			FaceExpressionType.Happy
		};
		
		[SerializeField]
		FaceExpressionType[] m_BalloonPop = new FaceExpressionType[] {
			FaceExpressionType.Laugh,
			FaceExpressionType.Kawaii,
			FaceExpressionType.Giggle,
			FaceExpressionType.Happy
		};

		/// <summary>
		/// Index of the last marker looked at while idle, -1 until one is chosen; it keeps idle
		/// looks from repeating the same marker.
		/// </summary>
		int m_LastLookedAtTransformIndex = -1;

		RoboPuppet RobotPuppet {
			get {
				return m_RoboPuppet ?? (m_RoboPuppet = FindObjectOfType<RoboPuppet>());
			}
		}

		public Transform Transform {
			get {
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}

		List<Transform> WhenIdleLookAtObjectTransforms {
			get {
				if (m_WhenIdleLookAtObjectTransforms == null) {
					m_WhenIdleLookAtObjectTransforms = new List<Transform>();
					var lookAtMarkers = GetComponentsInChildren<Find_RoboRandomLookAtTransform>(true);
					for (int i = 0; i < lookAtMarkers.Length; i++) {
						m_WhenIdleLookAtObjectTransforms.Add(lookAtMarkers[i].transform);
					}
				}
				return m_WhenIdleLookAtObjectTransforms;
			}
		}

		/// <summary>
		/// Falls back to this object's own Transform when there are no markers; otherwise it picks
		/// an index other than the last one and records it.
		/// </summary>
		Transform RandomLookAtSceneObjectTransform {
			get {
				int randomObjectIndex = GetRandomIndexUnrepeatValue(m_LastLookedAtTransformIndex, WhenIdleLookAtObjectTransforms.Count);
				if (randomObjectIndex < 0) {
					return Transform;
				}
				m_LastLookedAtTransformIndex = randomObjectIndex;
				return WhenIdleLookAtObjectTransforms[randomObjectIndex];
			}
		}

		FaceExpressionType CurrentFaceExpression {
			get; set;
		}

		Transform CurrentLookAtTransform {
			get; set;
		}

		/// <summary>
		/// LastExpressionIndex and LastExpressionList together avoid repeating a face, but only
		/// within the same list; a new list starts fresh.
		/// </summary>
		int LastExpressionIndex {
			get; set;
		}

		FaceExpressionType[] LastExpressionList {
			get; set;
		}
		
		int IdleNormalAmount {
			get {
				return m_IdleNormalAmount;
			}
		}
		
		int IdleWaitingAmount {
			get {
				return m_IdleWaitingAmount;
			}
		}

		float AutomaticLookAroundDelay {
			get {
				return m_AutomaticLookAroundDelay;
			}
		}

		int CurrentLookAroundTimes {
			get; set;
		}

		float AutoLookAroundTimer {
			get; set;
		}

		/// <summary>
		/// Number of gaze jumps longer than 20 units since the last reset; Look triggers the
		/// exhausted reaction once it passes 12.
		/// </summary>
		float CurrentDistanceLookStack {
			get; set;
		}

		float EmotionDelay {
			get { return m_EmotionDelay; }
		}

		float LastTime {
			get; set;
		}

		/// <summary>
		/// The single pending re-enable coroutine, kept so that a new one can stop the old one
		/// before starting.
		/// </summary>
		System.Collections.IEnumerator WaitToEnterIdleRef {
			get; set;
		}

		/// <summary>
		/// Blocks only the idle loop in Update; explicit React_ calls still run.
		/// </summary>
		bool ReactionLocked {
			get; set;
		}

		/// <summary>
		/// While set, Look ignores new targets unless called with lockLookAt, and React_Internal
		/// skips its Look call.
		/// </summary>
		bool LookAtLocked {
			get; set;
		}

		//
		// MonoBehaviour Callbacks
		//

		void Start () {
			LastExpressionIndex = -1;
			// Starting LastTime one EmotionDelay before zero keeps the delay check in
			// SetExpression from holding back the first expression.
			LastTime = -EmotionDelay;
		}
		
		/// <summary>
		/// Runs each frame unless the component is disabled. Every AutomaticLookAroundDelay seconds
		/// without a Look call, it adds one idle tick and reacts.
		/// </summary>
		void Update () {
			if (ReactionLocked) {
				return;
			}
			AutoLookAroundTimer += Time.deltaTime;
			if (AutoLookAroundTimer >= AutomaticLookAroundDelay) {
				AutoLookAroundTimer = 0;
				CurrentLookAroundTimes ++;
				if (CurrentLookAroundTimes < IdleNormalAmount) {
					React_Internal(RandomLookAtSceneObjectTransform, m_NormalAction);
				} else if (CurrentLookAroundTimes < IdleWaitingAmount) {
					React_Internal(RandomLookAtSceneObjectTransform, m_Waiting);
				} else {
					React_Internal(RandomLookAtSceneObjectTransform, m_Bored);
				}
			}
		}
		
		//
		// Public
		//

		public void React_Normal (Transform lookAt) {
			// Each React_ method follows the same order: gaze first, then a face from the matching
			// list, then ResetIdle so the idle escalation starts over from the normal list.
			Look(lookAt);
			SetExpression(m_NormalAction);
			ResetIdle();
		}

		public void React_DispenseFrost (Transform lookAt) {
			Look(lookAt);
			SetExpression(m_DispenseFrost);
			ResetIdle();
		}

		public void React_DispenseSprinkles (Transform lookAt) {
			Look(lookAt);
			SetExpression(m_DispenseSprinkles);
			ResetIdle();
		}

		public void React_SmashCupcake (Transform lookAt) {
			Look(lookAt);
			SetExpression(m_SmashCupcake);
			ResetIdle();
		}

		public void React_FrostStick (Transform lookAt) {
			Look(lookAt);
			SetExpression(m_FrostStick);
			ResetIdle();
		}
		
		public void React_NewCupcake (Transform lookAt) {
			Look(lookAt);
			SetExpression(m_NewCupcake);
			ResetIdle();
		}

		public void React_NewWierdCupcake (Transform lookAt) {
			Look(lookAt);
			SetExpression(m_NewWierdCupcake);
			ResetIdle();
		}

		public void React_Waiting(Transform lookAt) {
			Look(lookAt);
			SetExpression(m_Waiting);
			ResetIdle();
		}

		public void React_Bored (Transform lookAt) {
			Look(lookAt);
			SetExpression(m_Bored);
			ResetIdle();
		}

		public void React_Exausted (Transform lookAt) {
			Look(lookAt);
			SetExpression(m_Exausted);
			ResetIdle();
		}

		public void React_PinataHit (Transform lookAt) {
			Look(lookAt);
			SetExpression(m_PinataHit);
			ResetIdle();
		}

		public void React_PinataHitCombo (Transform lookAt) {
			Look(lookAt);
			SetExpression(m_PinataHitComboMad);
			ResetIdle();
		}

		public void React_PinataExplode (Transform lookAt) {
			Look(lookAt);
			SetExpression(m_PinataExplode);
			ResetIdle();
		}

		public void React_PinataComeIn (Transform lookAt) {
			Look(lookAt);
			SetExpression(m_PinataComeIn);
			ResetIdle();
		}

		public void React_Balloons (Transform lookAt) {
			Look(lookAt);
			SetExpression(m_Balloons);
			ResetIdle();
		}

		public void React_BalloonPop (Transform lookAt) {
			Look(lookAt);
			SetExpression(m_BalloonPop);
			ResetIdle();
		}

		public void React_Confetti (Transform lookAt) {
			Look(lookAt);
			SetExpression(m_Confetti);
			ResetIdle();
		}

		public void React_InstrumentPlays (Transform lookAt) {
			Look(lookAt);
			SetExpression(m_InstrumentPlays);
			ResetIdle();
		}

		public void React_TransitionInOut (Transform lookAt) {
			Look(lookAt);
			SetExpression(m_TransitionInOutGameElements);
			ResetIdle();
		}

		public void React_LeaveActivity (Transform lookAt) {
			Look(lookAt);
			SetExpression(m_LeaveActivity);
			ResetIdle();
		}
		
		public void React_CupcakeGrabbed (Transform lookAt) {
			Look(lookAt);
			// Only this method and React_EatCupcake pass force as true through to the puppet.
			SetExpression(m_CupcakeGrabbed, true);
			ResetIdle();
		}
		
		public void React_EatCupcake (Transform lookAt) {
			Look(lookAt);
			SetExpression(m_EatCupcake, true);
			ResetIdle();
		}

		/// <summary>
		/// The caller supplies the list, which must be non-null and non-empty because SetExpression
		/// indexes into it.
		/// </summary>
		public void React_Manual (Transform lookAt, FaceExpressionType[] faceType) {
			Look(lookAt);
			SetExpression(faceType);
			ResetIdle();
		}

		/// <summary>
		/// With lockLookAt, the gaze is set and pinned, and the second block is skipped because the
		/// lock is now set. The pin holds until ReleaseLockedLookAt, or until DoneLookingAt is
		/// called on the same target. A null target leaves the gaze alone but still resets the idle
		/// timer.
		/// </summary>
		public void Look (Transform lookAt, bool lockLookAt = false) {
			if (lockLookAt) {
				LookAtLocked = true;
				CurrentLookAtTransform = lookAt;
				RobotPuppet.LookAt(lookAt);
			}
			if (!LookAtLocked && lookAt != null) {
				if (CurrentLookAtTransform != null) {
					float dist = Vector3.Distance(lookAt.position, CurrentLookAtTransform.position);
					// Only jumps over 20 world units count. React_Internal zeroes the count before
					// its own Look call, so that nested call cannot trigger again; the outer call
					// then continues and looks at lookAt.
					CurrentDistanceLookStack += dist > 20 ? 1 : 0;
					if (CurrentDistanceLookStack > 12) {
						CurrentDistanceLookStack = 0;
						React_Internal(RandomLookAtSceneObjectTransform, m_Exausted);
					}
				}
				LookAtLocked = false;
				CurrentLookAtTransform = lookAt;
				RobotPuppet.LookAt(lookAt);
			}
			// Any Look call, even an ignored one, restarts the idle timer, so frequent targets
			// keep Update from ticking.
			AutoLookAroundTimer = 0;
		}

		/// <summary>
		/// Only the current target can clear the lock; the waiting reaction then looks at this
		/// object's own Transform.
		/// </summary>
		public void DoneLookingAt (Transform lookAt) {
			if (lookAt == CurrentLookAtTransform) {
				LookAtLocked = false;
				React_Waiting(Transform);
			}
		}

		public void LockReaction () {
			ReactionLocked = true;
		}

		public void ReleaseReactionLock () {
			ReactionLocked = false;
		}

		public void ReleaseLockedLookAt () {
			LookAtLocked = false;
		}

		//
		// Internal
		//

		void React_Internal(Transform lookAt, FaceExpressionType[] faceType) {
			CurrentDistanceLookStack = 0;
			if (!LookAtLocked) {
				Look(lookAt);
			}
			SetExpression(faceType); 
		}

		public void ReleaseReaction () {
			RobotPuppet.LookAt(null);
		}

		void ResetIdle () {
			CurrentLookAroundTimes = 0;
			AutoLookAroundTimer = 0;
		}

		/// <summary>
		/// Returns a random index in [0, arrayCount), or -1 when the array is empty. Random.Range
		/// on ints excludes its maximum, so the step is between 1 and arrayCount-1. With a count of
		/// 4 and a previous index of 3, the step is 1, 2 or 3, giving 0, 1 or 2.
		/// </summary>
		int GetRandomIndexUnrepeatValue (int previousIndex, int arrayCount) {
			if (arrayCount <= 0) { return -1; }
			if (arrayCount == 1) { return 0; }
			int newIndex = previousIndex + Random.Range(1, arrayCount);
			if (newIndex >= arrayCount) { newIndex -= arrayCount; }
			if (newIndex < 0) { newIndex = 0; }
			return newIndex;
		}

		/// <summary>
		/// Picks a face from fetArray, avoiding the last one when the same list is reused, and
		/// sends it to the puppet. fetArray must be non-null and non-empty.
		/// </summary>
		void SetExpression(FaceExpressionType[] fetArray, bool force = false) {
			float timeSinceLastTime = Time.time - LastTime;
			// When less than EmotionDelay has passed since LastTime, no face is set. Instead the
			// component is disabled, which stops Update, and a fresh coroutine re-enables it after
			// EmotionDelay.
			if (timeSinceLastTime < EmotionDelay) {
				enabled = false;
				if (WaitToEnterIdleRef != null) {
					StopCoroutine(WaitToEnterIdleRef);
				}
				WaitToEnterIdleRef = WaitToEnterIdle();
				StartCoroutine(WaitToEnterIdleRef);
				return;
			}
			// This is a reference comparison: a different array, even one with the same entries,
			// starts with no previous index. If the same array has shrunk below the stored index,
			// a random start inside the array is chosen.
			if (LastExpressionList != fetArray) {
				LastExpressionIndex = -1;
			} else if (LastExpressionIndex >= fetArray.Length) {
				LastExpressionIndex = Random.Range(0, fetArray.Length - 1);
			}
			// With m_SmashCupcake's four entries and a previous index of 2, the next index is 3, 0
			// or 1.
			int index = GetRandomIndexUnrepeatValue(LastExpressionIndex, fetArray.Length);
			LastExpressionIndex = index;
			FaceExpressionType faceExp = fetArray[index];
			RobotPuppet.SetFaceExpressionType(faceExp, force);
			CurrentFaceExpression = faceExp;
			LastExpressionList = fetArray;
		}

		/// <summary>
		/// Resets the idle count before re-enabling, so Update resumes from the normal list.
		/// </summary>
		System.Collections.IEnumerator WaitToEnterIdle () {
			yield return new WaitForSeconds(EmotionDelay);
			ResetIdle();
			enabled = true;
		}
	}
}
