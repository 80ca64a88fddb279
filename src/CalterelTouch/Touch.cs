using UnityEngine;

namespace CalterelTouch
{
	/// <summary>
	/// One finger (here: the pointer) on the screen. The dispatcher keeps it up to date from the
	/// moment it begins until it ends or is cancelled; observers may hold on to it and read it live.
	/// </summary>
	public class Touch
	{
		#region Constants

		// A tap is a touch that ended less than half a second after it began and never strayed
		// 20 pixels or more from where it began.
		const float MaxTapDuration = 0.5f;
		const float MaxTapDistance = 20f;

		#endregion

		#region Types

		enum Phases
		{
			Live, Ended, Cancelled
		}

		#endregion

		#region Fields

		Phases m_Phase;
		Vector2 m_StartPosition;
		float m_StartTime;
		float m_EndTime;
		bool m_HasMovedFar;

		#endregion

		#region Properties

		/// <summary>
		/// The position in screen pixels.
		/// </summary>
		public Vector2 Position { get; private set; }

		/// <summary>
		/// The position in screen pixels before the last update.
		/// </summary>
		public Vector2 PreviousPosition { get; private set; }

		/// <summary>
		/// Whether the touch ended as a tap: short and without moving far.
		/// </summary>
		public bool IsTap
		{
			get { return m_Phase == Phases.Ended && !m_HasMovedFar && (m_EndTime - m_StartTime) < MaxTapDuration; }
		}

		public bool IsCancelledOrEnded
		{
			get { return m_Phase != Phases.Live; }
		}

		#endregion

		#region Dispatcher

		internal Touch(Vector2 position)
		{
			m_Phase = Phases.Live;
			m_StartPosition = position;
			m_StartTime = Time.time;
			Position = position;
			PreviousPosition = position;
		}

		/// <summary>
		/// Takes the new position; returns whether it differs from the last one.
		/// </summary>
		internal bool Update(Vector2 position)
		{
			PreviousPosition = Position;
			Position = position;
			if ((position - m_StartPosition).magnitude >= MaxTapDistance)
			{
				m_HasMovedFar = true;
			}
			return Position != PreviousPosition;
		}

		internal void End(Vector2 position)
		{
			Update(position);
			m_EndTime = Time.time;
			m_Phase = Phases.Ended;
		}

		internal void Cancel()
		{
			m_EndTime = Time.time;
			m_Phase = Phases.Cancelled;
		}

		#endregion
	}
}
