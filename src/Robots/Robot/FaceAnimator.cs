/*
 * Drives a face through the In, Loop and Out phases of FaceExpression animations. Setting
 * Expression either starts the In phase or queues the new expression in Next. The queued one takes
 * over after the current In or Out phase ends, or at once when a Loop is running. A timer,
 * advanced only when OnUpdate is called, reports frame changes that repaint every face part and
 * fire that frame's audio. It also reports stops, which move In on to Loop or Out and move Out on
 * to the next In, and events announce each phase's start and finish.
 */
using JalteTra;
using MelvoRo;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Robots.Robot
{
	public class FaceAnimator : MonoBehaviour
	{
		#region Events		
		public event Action<FaceAnimator> OnInAnimationDidStart;
		public event Action<FaceAnimator> OnInAnimationDidFinish;
		public event Action<FaceAnimator> OnLoopAnimationDidStart;
		public event Action<FaceAnimator> OnLoopAnimationDidFinish;
		public event Action<FaceAnimator> OnOutAnimationDidStart;
		public event Action<FaceAnimator> OnOutAnimationDidFinish;
		#endregion
		#region Properties
		/// <summary>
		/// Direct access to FaceExpressionAnimation. Useful for unit testing.
		/// </summary>
		public FaceExpressionAnimation Animation {
			get {
				return m_Animation;
			}
		}

		public float AudioGain{ get; set; }

		public FaceExpression Current {
			get {
				return m_Current;
			}
			private set {
				m_Current = value;
			}
		}

		public FaceExpression Expression {
			get {
				return Current;
			}
			set {
				if(Application.isPlaying) {
					// Setting the expression already shown or queued does nothing. While In or Out
					// runs, a newer value replaces the queued one, so only the latest waits.
					if(Current != value && Next != value) {
						switch(State) {
						case FaceAnimatorState.Unknown:
							Current = value;
							Next = null;
							PlayIn();
							break;
						case FaceAnimatorState.In:
							Next = value;
							break;
						case FaceAnimatorState.Loop:
							Next = value;
							// A Loop phase never ends by itself, so it is cut short here to begin
							// the Out phase.
							PlayLoopFinished();
							break;
						case FaceAnimatorState.Out:
							Next = value;
							break;
						}
					}
				}
				else {
					// Outside play mode the In animation is shown directly at the timer's current
					// frame, with no phases or events.
					m_Animation = value.GetAnimation(FaceExpressionAnimationType.In);
					Current = value;
					Next = null;
					OnRepaint();
				}
			}
		}

		public bool IsPlaying { get {
				return Timer.IsPlaying;
			} }

		public FaceExpression Next {
			get {
				return m_Next;
			}
			private set {
				m_Next = value;
			}
		}

		public Dictionary<FacePartType, FacePart> Parts { get {
				if(m_Parts == null) {
					m_Parts = new Dictionary<FacePartType, FacePart>();
					// Inactive parts are included because OnRepaint switches parts off. Add throws
					// if two parts share a type, and the map is built once, so parts added later
					// are missed.
					foreach(FacePart part in GetComponentsInChildren<FacePart>(true)) {
						m_Parts.Add(part.Type, part);
					}
				}
				
				return m_Parts;
			} }

		public FaceAnimatorState State {
			get {
				return m_State;
			}
			private set {
				m_State = value;
			}
		}

		public float TimerProgress { get {
				// The 1f factor forces floating point division; a result of 1 is how a one-shot
				// phase is detected as finished.
				return Mathf.Clamp01(Timer.Elapsed / (1f * Timer.Duration));
			} }

		private FaceAnimatorTimer Timer {
			get {
				if(m_Timer == null) {
					m_Timer = new FaceAnimatorTimer();
					m_Timer.OnFrameIndexChanged += OnFrameIndexChanged;
					m_Timer.OnIsPlayingChanged += OnIsPlayingChanged;
				}
				
				return m_Timer;
			}
		}

		public Transform Transform {
			get{
				return m_Transform ?? (m_Transform = GetComponent<Transform>());
			}
		}
		#endregion
		#region Fields
		[NonSerialized]
		private FaceExpressionAnimation m_Animation;

		[NonSerialized]
		private FaceExpression m_Current;

		[NonSerialized]
		private FaceExpression m_Next;

		[NonSerialized]
		private Dictionary<FacePartType, FacePart> m_Parts;

		[NonSerialized]
		private FaceAnimatorState m_State;

		[NonSerialized]
		private FaceAnimatorTimer m_Timer;

		[NonSerialized]
		private Transform m_Transform;
		#endregion
		#region Methods
		/// <summary>
		/// Resets FaceAnimator's internal state.
		/// </summary>
		public void HardReset() {
			// Only the expression and phase are cleared; the timer and current animation stay, so
			// the next Expression set starts a fresh In phase.
			m_Current = null;
			m_Next = null;
			m_State = FaceAnimatorState.Unknown;
		}

		private void Awake() {
			AudioGain = 1;
		}

		public void OnRepaint() {
			if(Expression != null) {
				foreach(FacePart part in Parts.Values) {
					MeshAnimation meshAnimation = Animation.GetMeshAnimation(part.Type);
					MarkerAnimation markerAnimation = Animation.GetMarkerAnimation(part.Type);
					// A part without a marker animation gets a newly constructed frame, and a part
					// whose frame is not active is switched off.
					MarkerAnimationFrame markerAnimationFrame = markerAnimation ? markerAnimation.FrameAt(Timer.FrameIndex) : new MarkerAnimationFrame();
				
					if(markerAnimationFrame.Active) {
						part.gameObject.SetActive(true);
						part.Animation = meshAnimation;
						part.MarkerPosition = (Vector3) markerAnimationFrame.GetPosition();
						part.MarkerRotation = markerAnimationFrame.GetRotation();
						part.MarkerScale = (Vector3) markerAnimationFrame.GetScale();
						part.ApplyMaterial();
						part.ApplyTransform();
						part.Animator.Stop(Timer.FrameIndex);
					}
					else {
						part.gameObject.SetActive(false);
					}
				}
			}
		}

		public void OnUpdate() {
			if(Expression != null)
				Timer.Tick();
		}

		private void OnFrameIndexChanged(FaceAnimatorTimer timer) {
			OnRepaint();
			PlayAudio(timer.FrameIndex);
		}

		private void OnIsPlayingChanged(FaceAnimatorTimer timer) {
			OnRepaint();

			if(timer.IsPlaying) {
				PlayAudio(timer.FrameIndex);
			}
			else if(TimerProgress == 1) {
				switch(State) {
				case FaceAnimatorState.In:
					PlayInFinished();
					break;
				case FaceAnimatorState.Out:
					PlayOutFinished();
					break;
				}
			}
		}

		private void PlayAudio(int frameIndex) {
			if (AudioManager.Instance != null) {
				if (Animation.AudioAnimation != null) {
					foreach (AudioAnimationElement element in Animation.AudioAnimation.ElementsAt(frameIndex)) {
						AudioPlayer player = AudioManager.Instance.Play(element.AudioClip, Transform);
						if(player) {
							player.Source.loop = element.IsLoop;
							player.Source.pitch = element.Pitch;
							// Element volume is scaled by AudioGain, which Awake sets to 1; 0.8
							// with a gain of 0.5 plays at 0.4.
							player.Source.volume = element.Volume * AudioGain;
						}
					}
				}
			}
		}

		private void StopAudio() {
			AudioPlayer[] players = GetComponentsInChildren<AudioPlayer>();
			foreach(AudioPlayer player in players) {
				// Each active audio player below this object fades from its current volume to 0
				// over 0.25, then stops.
				player.FadeVolume(player.Source.volume, 0, 0.25f, p => {
					p.Stop();
				});
			}
		}

		private void PlayOut() {
			if(State != FaceAnimatorState.Out) {
				StopAudio();

				m_Animation = Current != null ? Current.GetAnimation(FaceExpressionAnimationType.Out) : default(FaceExpressionAnimation);
				m_Animation.ChooseRandomAudioAnimation();
				State = FaceAnimatorState.Out;

				Timer.Stop();
				Timer.SetFrameInfo(Animation.FrameRate, Animation.FrameCount);
				Timer.IsLoop = false;
				Timer.GoToAndStop(0);
				Timer.Play();

				NotifyPlayOutDidStart();

				// An empty Out animation, or a queued expression in Immediate mode, ends the phase
				// at once so the next In starts now.
				if(Animation.IsEmpty || (Next != null && Next.ExpressionMode == FaceExpressionMode.Immediate))
					PlayOutFinished();
			}
		}

		private void PlayOutFinished() {
			NotifyPlayOutDidFinish();

			// With nothing queued the animator stays in the Out state after the animation ends.
			if(Next != null) {
				Current = Next;
				Next = null;
				PlayIn();
			}
		}

		private void NotifyPlayOutDidStart() {
			if(OnOutAnimationDidStart != null)
				OnOutAnimationDidStart(this);
		}

		private void NotifyPlayOutDidFinish() {
			if(OnOutAnimationDidFinish != null)
				OnOutAnimationDidFinish(this);
		}

		private void PlayIn() {
			if(State != FaceAnimatorState.In) {
				m_Animation = Current != null ? Current.GetAnimation(FaceExpressionAnimationType.In) : default(FaceExpressionAnimation);
				m_Animation.ChooseRandomAudioAnimation();
				State = FaceAnimatorState.In;

				Timer.Stop();
				Timer.SetFrameInfo(Animation.FrameRate, Animation.FrameCount);
				Timer.IsLoop = false;
				Timer.GoToAndStop(0);
				Timer.Play();

				NotifyPlayInDidStart();

				// An empty In animation finishes at once, moving straight on to Out or Loop.
				if(Animation.IsEmpty)
					PlayInFinished();
			}
		}

		private void PlayInFinished() {
			NotifyPlayInDidFinish();

			if(Next != null)
				PlayOut();
			else
				PlayLoop();
		}

		private void NotifyPlayInDidStart() {
			if(OnInAnimationDidStart != null)
				OnInAnimationDidStart(this);
		}

		private void NotifyPlayInDidFinish() {
			if(OnInAnimationDidFinish != null)
				OnInAnimationDidFinish(this);
		}

		private void PlayLoop() {
			if(State != FaceAnimatorState.Loop) {
				State = FaceAnimatorState.Loop;

				// Without a loop animation the timer is halted and the state still becomes Loop,
				// waiting for the next expression change.
				if(Current == null || !Current.HasAnimation(FaceExpressionAnimationType.Loop)) {
					Timer.Stop();
					NotifyPlayLoopDidStart();
				}
				else {
					m_Animation = Current.GetAnimation(FaceExpressionAnimationType.Loop);
					m_Animation.ChooseRandomAudioAnimation();

					Timer.Stop();
					Timer.SetFrameInfo(Animation.FrameRate, Animation.FrameCount);
					Timer.IsLoop = true;
					Timer.GoToAndStop(0);
					Timer.Play();

					NotifyPlayLoopDidStart();
				}
			}
		}

		private void PlayLoopFinished() {
			NotifyPlayLoopDidFinish();
			PlayOut();
		}

		private void NotifyPlayLoopDidStart() {
			if(OnLoopAnimationDidStart != null)
				OnLoopAnimationDidStart(this);
		}

		private void NotifyPlayLoopDidFinish() {
			if(OnLoopAnimationDidFinish != null)
				OnLoopAnimationDidFinish(this);
		}
		#endregion
	}
}
