using System;
using UnityEngine;

namespace MelvoRo
{
	/// <summary>
	/// Shows the frames of the animation pulled from its IMeshAnimatorSource on its layers, steps
	/// through them at the animation's FramesPerSecond while playing, and tells the
	/// IMeshAnimatorObservers on its object of every play, stop and frame change.
	/// </summary>
	public class MeshAnimator : MonoBehaviour
	{
		#region Fields
		[NonSerialized]
		private MeshAnimation m_Animation;

		[NonSerialized]
		private int m_CurrentIndex;

		[NonSerialized]
		private bool m_IsPlaying;

		[NonSerialized]
		private MeshAnimatorLayer[] m_Layers;

		[NonSerialized]
		private IMeshAnimatorSource m_Source;

		/// <summary>
		/// Progress through the current frame while playing, in frames.
		/// </summary>
		[NonSerialized]
		private float m_FrameProgress;
		#endregion

		#region Properties
		public MeshAnimation Animation
		{
			get { return m_Animation ?? (m_Animation = Source != null ? Source.Animation : null); }
		}

		/// <summary>
		/// The world box around every layer's renderer.
		/// </summary>
		public Bounds Bounds
		{
			get
			{
				Bounds bounds = new Bounds(transform.position, Vector3.zero);
				for (int i = 0; i < Layers.Length; i++)
				{
					if (i == 0)
					{
						bounds = Layers[i].Renderer.bounds;
					}
					else
					{
						bounds.Encapsulate(Layers[i].Renderer.bounds);
					}
				}
				return bounds;
			}
		}

		public int CurrentIndex
		{
			get { return m_CurrentIndex; }
		}

		public bool IsPlaying
		{
			get { return m_IsPlaying; }
		}

		public MeshAnimatorLayer[] Layers
		{
			get { return m_Layers ?? (m_Layers = GetComponentsInChildren<MeshAnimatorLayer>(true)); }
		}

		private int FrameCount
		{
			get { return Animation != null ? Animation.Frames.Length : 0; }
		}

		private IMeshAnimatorSource Source
		{
			get { return m_Source ?? (m_Source = GetComponent<IMeshAnimatorSource>()); }
		}
		#endregion

		#region Methods
		/// <summary>
		/// Moves to the frame and shows it, playing on from there if it was playing.
		/// </summary>
		public void Jump(int index)
		{
			m_CurrentIndex = ClampIndex(index);
			m_FrameProgress = 0;
			ShowFrame();
			NotifyJump();
		}

		/// <summary>
		/// Plays from the first frame.
		/// </summary>
		public void Play()
		{
			Play(0);
		}

		public void Play(int index)
		{
			m_CurrentIndex = ClampIndex(index);
			m_FrameProgress = 0;
			m_IsPlaying = true;
			ShowFrame();
			NotifyPlay();
		}

		/// <summary>
		/// Takes the animation from the source again and shows the current frame of it.
		/// </summary>
		public void Pull()
		{
			m_Animation = Source != null ? Source.Animation : null;
			m_CurrentIndex = ClampIndex(m_CurrentIndex);
			ShowFrame();
		}

		/// <summary>
		/// Stops and rewinds to the first frame.
		/// </summary>
		public void Stop()
		{
			Stop(0);
		}

		public void Stop(int index)
		{
			m_CurrentIndex = ClampIndex(index);
			m_IsPlaying = false;
			ShowFrame();
			NotifyStop();
		}

		private void Awake()
		{
			Pull();
		}

		/// <summary>
		/// Advances a frame each 1 / FramesPerSecond seconds; after the last frame has had its
		/// time the animator stops there.
		/// </summary>
		private void Update()
		{
			if (m_IsPlaying)
			{
				m_FrameProgress += Time.deltaTime * Animation.FramesPerSecond;

				while (m_IsPlaying && m_FrameProgress >= 1)
				{
					m_FrameProgress -= 1;

					if (m_CurrentIndex < FrameCount - 1)
					{
						m_CurrentIndex++;
						ShowFrame();
						NotifyJump();
					}
					else
					{
						m_IsPlaying = false;
						NotifyStop();
					}
				}
			}
		}

		private int ClampIndex(int index)
		{
			return Mathf.Clamp(index, 0, Mathf.Max(0, FrameCount - 1));
		}

		private void ShowFrame()
		{
			Mesh mesh = FrameCount > 0 ? Animation.Frames[m_CurrentIndex].Mesh : null;
			foreach (MeshAnimatorLayer layer in Layers)
			{
				layer.MeshFilter.sharedMesh = mesh;
			}
		}

		private void NotifyJump()
		{
			foreach (IMeshAnimatorObserver observer in GetComponents<IMeshAnimatorObserver>())
			{
				observer.OnMeshAnimatorJump(this);
			}
		}

		private void NotifyPlay()
		{
			foreach (IMeshAnimatorObserver observer in GetComponents<IMeshAnimatorObserver>())
			{
				observer.OnMeshAnimatorPlay(this);
			}
		}

		private void NotifyStop()
		{
			foreach (IMeshAnimatorObserver observer in GetComponents<IMeshAnimatorObserver>())
			{
				observer.OnMeshAnimatorStop(this);
			}
		}
		#endregion
	}
}
