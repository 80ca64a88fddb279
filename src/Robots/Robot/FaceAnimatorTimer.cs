using System;
using UnityEngine;

namespace Robots.Robot
{
	/// <summary>
	/// Plays frames at a frame rate as FaceAnimator ticks it, once per update. Elapsed and Duration
	/// count frames; a one-shot stops with Elapsed equal to Duration, so its progress is exactly 1.
	/// </summary>
	public class FaceAnimatorTimer
	{
		#region Events
		/// <summary>
		/// Raised when playback moves to another frame.
		/// </summary>
		public event Action<FaceAnimatorTimer> OnFrameIndexChanged;
		public event Action<FaceAnimatorTimer> OnIsPlayingChanged;
		#endregion
		#region Properties
		public int Duration { get {
				return m_FrameCount;
			} }

		public float Elapsed { get; private set; }

		public int FrameIndex { get; private set; }

		public bool IsLoop { get; set; }

		public bool IsPlaying { get; private set; }
		#endregion
		#region Fields
		private int m_FrameCount;
		private int m_FrameRate;
		#endregion
		#region Methods
		public void SetFrameInfo(int frameRate, int frameCount) {
			m_FrameRate = frameRate;
			m_FrameCount = frameCount;
		}

		/// <summary>
		/// Moves to the frame without raising OnFrameIndexChanged; Play reports the frame it starts
		/// from.
		/// </summary>
		public void GoToAndStop(int frameIndex) {
			FrameIndex = frameIndex;
			Elapsed = frameIndex;
			Stop();
		}

		public void Play() {
			SetIsPlaying(true);
		}

		public void Stop() {
			SetIsPlaying(false);
		}

		/// <summary>
		/// Advances by one update's worth of frames. The events come last, since a handler may
		/// start another animation on this timer.
		/// </summary>
		public void Tick() {
			if(!IsPlaying)
				return;

			Elapsed += Time.deltaTime * m_FrameRate;

			bool isFinished = false;
			if(Elapsed >= Duration) {
				if(IsLoop && Duration > 0) {
					Elapsed %= Duration;
				}
				else {
					Elapsed = Duration;
					isFinished = true;
				}
			}

			// The last frame stays shown once a one-shot has run out.
			int frameIndex = Mathf.Max(0, Mathf.Min(Mathf.FloorToInt(Elapsed), Duration - 1));
			bool isFrameChanged = frameIndex != FrameIndex;
			FrameIndex = frameIndex;
			if(isFinished)
				IsPlaying = false;

			if(isFrameChanged && OnFrameIndexChanged != null)
				OnFrameIndexChanged(this);
			if(isFinished && OnIsPlayingChanged != null)
				OnIsPlayingChanged(this);
		}

		private void SetIsPlaying(bool value) {
			if(IsPlaying != value) {
				IsPlaying = value;
				if(OnIsPlayingChanged != null)
					OnIsPlayingChanged(this);
			}
		}
		#endregion
	}
}
