/*
 * Plays one instrument hit each time Execute is called. It launches a music note from a randomly
 * chosen shoot point, plays the instrument sound, bounces the squish effect and tells the robot
 * face reaction manager where the sound came from. Collaborators are looked up on first use and
 * then cached in the non-serialized fields: the audio set on this object, the squish effect and
 * shoot points among its children, and the face and note managers among its parents.
 */
using UnityEngine;
using System;
using TalveLio;
using Robots.Cupcake;

namespace Robots.MusicActivity
{
	[RequireComponent(typeof(JalteTra.AudioSet))]
	public class MusicInstrument : MonoBehaviour 
	{
		#region Inspector
		[SerializeField] InstrumentType m_Type;
		#endregion

		#region State
		[NonSerialized] InstrumentState m_State;
		[NonSerialized] JalteTra.AudioSet m_Audio;
		[NonSerialized] SquishEffect m_SquishEffect;
		[NonSerialized] Transform m_MoveInTransform;
		[NonSerialized] Transform m_MoveOutTransform;
		[NonSerialized] Transform m_Transform;
		[NonSerialized] RobotFaceReactionManager m_RobotFaceReactionManager;
		[NonSerialized] MusicNoteEmitterManager m_MusicNoteEmitterManager;
		[NonSerialized] System.Collections.Generic.List<Transform> m_ShootOutMusicalNoteTransforms;
		#endregion

		#region Accessors
		public Transform Transform 
		{ 
			get 
			{ 
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			} 
		}
		public InstrumentState State { get { return m_State; } private set { m_State = value; } }
		public InstrumentType Type { get { return m_Type; } }
		JalteTra.AudioSet Audio 
		{ 
			get 
			{ 
				m_Audio = m_Audio ?? GetComponent<JalteTra.AudioSet>();
				return m_Audio; 
			} 
		}
		SquishEffect SquishEffect
		{
			get 
			{
				m_SquishEffect = m_SquishEffect ?? GetComponentInChildren<SquishEffect>();
				return m_SquishEffect;
			}
		}
		public RobotFaceReactionManager RobotFaceReactionManager 
		{
			get 
			{
				m_RobotFaceReactionManager = m_RobotFaceReactionManager ?? GetComponentInParent<RobotFaceReactionManager>();
				return m_RobotFaceReactionManager;
			}
		}
		MusicNoteEmitterManager MusicNoteEmitterManager
		{
			get
			{
				m_MusicNoteEmitterManager = m_MusicNoteEmitterManager ?? GetComponentInParent<MusicNoteEmitterManager>();
				return m_MusicNoteEmitterManager;
			}
		}
		/// <summary>
		/// Picks a new uniformly random entry on every read; the integer Range excludes its upper
		/// bound, so with three shoot points the index is 0, 1 or 2.
		/// </summary>
		Transform ShootOutMusicalNoteTransform
		{
			get 
			{
				return ShootOutMusicalNoteTransforms[UnityEngine.Random.Range(0, ShootOutMusicalNoteTransforms.Count)];
			}
		}
		/// <summary>
		/// Built once, on first read, from every Find_MusicInstrumentShootVector on this object or
		/// below it; shoot points added after that first read are never picked.
		/// </summary>
		System.Collections.Generic.List<Transform> ShootOutMusicalNoteTransforms
		{
			get
			{
				if(m_ShootOutMusicalNoteTransforms == null)
				{
					m_ShootOutMusicalNoteTransforms = new System.Collections.Generic.List<Transform>();

					Find_MusicInstrumentShootVector [] finders = GetComponentsInChildren<Find_MusicInstrumentShootVector>();
					foreach(Find_MusicInstrumentShootVector finder in finders)
					{
						m_ShootOutMusicalNoteTransforms.Add(finder.Transform);
					}
				}
				return m_ShootOutMusicalNoteTransforms;
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// There is no guard or cooldown, so every call fires the note, the sound, the bounce and
		/// the face reaction again.
		/// </summary>
		public void Execute() 
		{
			EmitNote();
			Audio.Play("Audio_MusicSound");
			SquishEffect.Bounce(true, 0.3f);
			RobotFaceReactionManager.React_InstrumentPlays(Transform);
		}
		#endregion

		void EmitNote()
		{
			// One shoot point is picked at random for the position, up and right. The direction is
			// up plus a sideways tilt in [-1, 1] times right plus a small random jitter.
			Transform shootOut = ShootOutMusicalNoteTransform;
			MusicNoteEmitterManager.EmitMusicNote(shootOut.position, shootOut.up + shootOut.right * UnityEngine.Random.Range(-1f, 1f) + UnityEngine.Random.onUnitSphere * 0.1f);
		}

	}
}
