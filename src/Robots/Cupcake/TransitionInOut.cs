/*
 * Moves this object between two marker positions with a coroutine and a sound. TransitionIn snaps
 * to the out marker, waits Delay, plays its sound, can trigger the face reaction, and springs
 * toward the in marker with overshoot. TransitionOut eases straight to the out marker with no wait
 * or reaction. Starting either one stops the running coroutine first, so only one moves the
 * object, and IsRunning stays true until the target is reached.
 */
using UnityEngine;
using System.Collections;
using Robots.Robot;

namespace Robots.Cupcake {
	[RequireComponent(typeof(JalteTra.AudioSet))]
	public class TransitionInOut : MonoBehaviour {
		
		[SerializeField]
		Transform m_PositionIn;

		[SerializeField]
		Transform m_PositionOut;

		[SerializeField]
		float m_Delay;
		
		[System.NonSerialized]
		Transform m_Transform;
		
		[System.NonSerialized]
		RoboPuppet m_RoboPuppet;
		
		[System.NonSerialized]
		RobotFaceReactionManager m_RobotFaceReactionManager;
		
		[System.NonSerialized]
		JalteTra.AudioSet m_AudioSet;
		
		[SerializeField]
		float m_Ease = 1f;
		
		[SerializeField]
		bool m_DefaultTransitionIn = true;
		
		[SerializeField]
		bool m_ReactToTransition = true;

		[SerializeField]
		Transform m_RobotLookAtTransform;

		public Transform Transform {
			get {
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}

		Vector3 PositionIn {
			get {
				return m_PositionIn.position;
			}
			set {
				m_PositionIn.position = value;
			}
		}

		Vector3 PositionOut {
			get {
				return m_PositionOut.position;
			}
			set {
				m_PositionOut.position = value;
			}
		}

		float Ease {
			get {
				return m_Ease;
			}
		}

		/// <summary>
		/// Read every frame by the coroutine, so the transition heads for whatever was set last.
		/// </summary>
		Vector3 CurrentGoToPosition {
			get;
			set;
		}

		public bool IsRunning {
			get;
			private set;
		}
		
		float Delay {
			get {
				return m_Delay;
			}
		}
		
		RoboPuppet RobotPuppet {
			get {
				return m_RoboPuppet ?? (m_RoboPuppet = FindObjectOfType<RoboPuppet>());
			}
		}
		
		Transform RobotLookAtTransform {
			get {
				return m_RobotLookAtTransform;
			}
		}

		System.Collections.IEnumerator TransitionCoroutineRef {
			get; set;
		}

		public RobotFaceReactionManager RobotFaceReactionManager {
			get {
				return m_RobotFaceReactionManager ?? (m_RobotFaceReactionManager = GetComponentInParent<RobotFaceReactionManager>());
			}
		}

		JalteTra.AudioSet AudioSet {
			get {
				return m_AudioSet ?? (m_AudioSet = GetComponent<JalteTra.AudioSet>());
			}
		}

		public bool DefaultTransitionIn {
			get { return m_DefaultTransitionIn; }
		}
		
		public bool ReactToTransition {
			get { return m_ReactToTransition; }
		}
		
		//
		// Public
		//

		public void TransitionIn () {
			SnapToTransitionOutPos();

			CurrentGoToPosition = PositionIn;
			if (TransitionCoroutineRef != null) {
				StopCoroutine(TransitionCoroutineRef);
				TransitionCoroutineRef = null;
			}
			IsRunning = true;
			TransitionCoroutineRef = Transition(true, "Audio_TransitionIn", true);
			StartCoroutine(TransitionCoroutineRef);
		}

		public void TransitionOut () {
			CurrentGoToPosition = PositionOut;
			if (TransitionCoroutineRef != null) {
				StopCoroutine(TransitionCoroutineRef);
				TransitionCoroutineRef = null;
			}
			IsRunning = true;
			TransitionCoroutineRef = Transition(false, "Audio_TransitionOut", false);
			StartCoroutine(TransitionCoroutineRef);
		}

		public void SnapToTransitionOutPos () {
			CurrentGoToPosition = PositionOut;
			Transform.position = CurrentGoToPosition;
		}
		
		//
		// Internal
		//
		
		System.Collections.IEnumerator Transition (bool bounce, string soundName, bool roboReact) {
			
			if (roboReact) {
				yield return new WaitForSeconds(Delay);
			}
			
			// For TransitionOut this runs at once, because a coroutine executes up to its first
			// yield inside StartCoroutine.
			AudioSet.Play(soundName);
			
			if (ReactToTransition && roboReact) {
				RobotFaceReactionManager.React_TransitionInOut(m_RobotLookAtTransform);
			}
			
			// The spring advances once per frame and is not scaled by Time.deltaTime: velocity
			// keeps 70% of itself and gains 10% of the remaining offset. Starting 10 units from
			// the target, speed goes 1, 1.7, 2.02 and the offset goes 10, 8.3, 6.28 before it
			// overshoots and settles. The loop stops when either speed or distance drops to 0.001.
			var currentValue = (Transform.position - CurrentGoToPosition);
			
			const float damper = 0.3f;
			const float forceStrength = 0.1f;
			var velocity = forceStrength * (CurrentGoToPosition - Transform.position);
			const float velocityStopValue = 0.001f;
			const float distanceStopValueBounce = 0.001f;
			const float distanceStopValueLerp = 0.4f;
			if (bounce) {
				while (velocity.magnitude > velocityStopValue && Vector3.Distance(CurrentGoToPosition, Transform.position) > distanceStopValueBounce) {
					velocity *= (1 - damper);
					velocity += (forceStrength * (CurrentGoToPosition - Transform.position));
					currentValue += velocity;
					Transform.position = (CurrentGoToPosition + currentValue);
					yield return null;
				}
			} else {
				// Each frame covers TimeStep.Value times Ease of the remaining distance, which is
				// 1.6% with the defaults, so from 40 units away the first frame moves 0.64. Within
				// 0.4 units the loop ends.
				while (Vector3.Distance(Transform.position, CurrentGoToPosition) > distanceStopValueLerp) {
					Transform.position = Vector3.Lerp(Transform.position, CurrentGoToPosition, TimeStep.Value * Ease);
					yield return null;
				}
			}
			
			// Snapping here makes both modes finish exactly on the target.
			Transform.position = CurrentGoToPosition;
			IsRunning = false;
		}
	}
}
