/*
 * A pooled candy that shows one frozen frame of a mesh animation and moves itself with a
 * coroutine. CandyManager takes it from the pool and calls Initialize. That freezes the mesh and
 * restarts FallUpdate, which waits the given delay and then adds Gravity to Velocity every frame.
 * Once the vertical speed passes a threshold, the candy is reparented to CandyManager. Below a
 * fixed height it goes back to CandyManager's pool.
 */
using System.Collections;
using System.Collections.Generic;
using JalteTra;
using MelvoRo;
using TalveLio;
using UnityEngine;

namespace Robots.Pinata
{
	public class Candy : MonoBehaviour, IComponentPoolElement
	{
		/// <summary>
		/// Added to Velocity once per frame, with no frame-time scaling.
		/// </summary>
		[SerializeField] private Vector3 Gravity = new Vector3(0, .001f, 0);
		[SerializeField] private float m_DropEase = 3f;
		[SerializeField] private float m_DetachFromPinataSpeedY = -.1f;
		
		[System.NonSerialized] private Transform m_Transform;
		public Transform Transform => m_Transform = m_Transform ?? GetComponent<Transform>();

		private Vector3 Velocity { get; set; }

		private float AirResistance { get; set; }

		[System.NonSerialized] private CandyManager m_CandyManager;
		private CandyManager CandyManager => m_CandyManager = m_CandyManager ?? GetComponentInParent<CandyManager>();
		private float DropEase => m_DropEase;
		private Coroutine FallUpdateRef { get; set; }
		private float DetachFromPinataSpeedY => m_DetachFromPinataSpeedY;
		
		[System.NonSerialized] private MeshAnimatorMultiplexer m_Multiplexer;
		private MeshAnimatorMultiplexer Multiplexer => m_Multiplexer = m_Multiplexer ?? GetComponent<MeshAnimatorMultiplexer>();
		
		[System.NonSerialized] private List<string> m_PossibleCandies;
		public List<string> PossibleCandies
		{
			get
			{
				// Built once from the names of every child GameObject with a MeshAnimationSource,
				// inactive ones included. CandyManager picks candy names from this list.
				if(m_PossibleCandies == null)
				{
					m_PossibleCandies = new List<string>();
					MeshAnimationSource[] animators = GetComponentsInChildren<MeshAnimationSource>(true);
					foreach (MeshAnimationSource animator in animators)  m_PossibleCandies.Add(animator.gameObject.name);
				}
				return m_PossibleCandies;
			}
		}
		private string CurrentCandyMeshAnimationName { get; set; }

		[System.NonSerialized] private AudioSet m_Audio;
		private AudioSet Audio => m_Audio = m_Audio ?? GetComponent<AudioSet>();
		
		private float FallCandyDelay { get; set; }
		
		/// <summary>
		/// Depooling activates the object and repooling deactivates it, which in Unity also stops
		/// its running coroutines.
		/// </summary>
		public void OnDepool(IComponentPool pool) => gameObject.SetActive(true);
		public void OnRepool(IComponentPool pool) => gameObject.SetActive(false);

		IEnumerator FallUpdate()
		{
			yield return new WaitForSeconds(FallCandyDelay);
			Velocity = Vector3.zero;
			while (true)
			{
				Velocity += Gravity;
				Transform.localPosition += Velocity;
				// The nested check runs only while the candy is still under another parent, so the
				// reparent, scale reset and drop sound happen once per fall.
				if(Transform.parent != CandyManager.Transform)
				if(Velocity.y < DetachFromPinataSpeedY)
				{
					Transform.parent = CandyManager.Transform;
					Transform.localScale = Vector3.one;
					Audio.Play("Audio_Drop");
				}
				
				if (Transform.position.y < -3.5f) CandyManager.Pool.Repool(this);
				yield return null; 
			}
		}

		public void SetAsset(string meshAnimationName)
		{
			MeshAnimator animator = Multiplexer.GetAnimator(meshAnimationName);
			// Random.Range with ints excludes the upper bound, so the frozen frame is any index
			// from 0 to Frames.Length - 1.
			Multiplexer.Stop(animator, Random.Range(0, animator.Animation.Frames.Length)); 
		}
		
		public void Initialize(string meshAnimationName, float fallDelay)
		{
			SetAsset(meshAnimationName);
			FallCandyDelay = fallDelay;
			// Stopping the previous coroutine keeps a single fall running when a candy is reused.
			if (FallUpdateRef != null)
			{
				StopCoroutine(FallUpdateRef);
				FallUpdateRef = null;
			}
			FallUpdateRef = StartCoroutine(FallUpdate());
		}
	}
}
