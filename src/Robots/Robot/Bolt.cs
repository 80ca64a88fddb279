/*
 * Animates one pooled particle. When taken from the pool it gets a random direction, speed and
 * peak size. Each frame after that it falls, slows, moves, turns to face its motion, and grows
 * then shrinks until it hands itself back to the pool. Velocity is stored in the parent's local
 * space and converted to world space for gravity and friction, so the bolt must have a parent
 * transform. All motion and sizing are counted per frame, not per second.
 */
using TalveLio;
using System;
using UnityEngine;

namespace Robots.Robot
{
	public class Bolt : MonoBehaviour, IComponentPoolElement
	{	
		#region Properties
		public Vector2 Position {
			get { return (Vector2)Transform.position; }
			// Adds the current z back in, so only x and y change and the bolt keeps its depth.
			set { Transform.position = (Vector3) value + Transform.position.z * Vector3.forward; }
		}

		public Vector2 LocalPosition {
			get { return (Vector2)Transform.localPosition; }
			set { Transform.localPosition = (Vector3) value + Transform.localPosition.z * Vector3.forward; }
		}

		public Vector2 Velocity {
			get { return (Vector2) Transform.parent.TransformVector(LocalVelocity); }
			set { LocalVelocity = (Vector2) Transform.parent.InverseTransformVector(value); }
		}

		public Vector2 LocalVelocity { get;  set; }

		public float LocalScale {
			get { return Transform.localScale.z; }
			set { Transform.localScale = value * Vector3.one; }
		}

		public Transform Transform { get {
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			} }

		private int FrameCount { get; set; }
		private IComponentPool Pool { get; set; }
		private float TargetScale { get; set; }
		#endregion

		#region Fields
		[SerializeField, Range(0, 0.25f)]
		public float SpeedMin;
		[SerializeField, Range(0, 0.25f)]
		public float SpeedMax;

		[SerializeField, Range(1, 60)]
		public int GrowFrames;
		[SerializeField, Range(1, 60)]
		public int ShrinkFrames;

		[SerializeField, Range(0, 1)]
		public float TargetScaleMin;
		[SerializeField, Range(0, 1)]
		public float TargetScaleMax;

		[Range(0f, 1f), SerializeField]
		public float Friction;

		[Range(0f, 0.01f), SerializeField]
		public float Gravity;

		private Transform m_Transform;
		#endregion

		#region MonoBehaviour Implementation
		/// <summary>
		/// Forces change the velocity before it moves the bolt, and the rotation then follows the
		/// updated velocity.
		/// </summary>
		private void Update() {
			ApplyGravity();
			ApplyFriction();
			ApplyVelocity();
			OrientToVelocity();
			UpdateScale();
		}
		#endregion

		#region IComponentPoolElement Implementation
		public void OnDepool(IComponentPool pool) {
			Pool = pool;
			FrameCount = 0;
			LocalScale = 0;
			LocalVelocity = GetRandomVelocity();
			TargetScale = UnityEngine.Random.Range(TargetScaleMin, TargetScaleMax);
		}

		public void OnRepool(IComponentPool pool) {

		}
		#endregion

		#region Methods
		private void ApplyGravity() {
			Velocity += Gravity * Vector2.down;
		}

		private void ApplyFriction() {
			// With Friction 0.1 the velocity is multiplied by 0.9 each frame; values outside 0 to
			// 1 are clamped.
			Velocity *= 1 - Mathf.Clamp01(Friction);
		}

		private void ApplyVelocity() {
			 LocalPosition += LocalVelocity;
		}

		private void OrientToVelocity() {
			if (LocalVelocity != Vector2.zero) {
				Transform.localRotation = Quaternion.FromToRotation(Vector2.right, LocalVelocity);
			}
		}

		/// <summary>
		/// With GrowFrames 10 and ShrinkFrames 5, frames 1 to 10 ease the scale from 0 up to
		/// TargetScale. Frames 11 to 14 ease it back at progress 0.2 to 0.8, and frame 15 repools
		/// the bolt.
		/// </summary>
		private void UpdateScale() {
			FrameCount++;
			if(FrameCount <= GrowFrames) {
				LocalScale = CalterelEasing.Sine.EaseInOut(0, TargetScale, FrameCount / (1f * GrowFrames));
			}
			else if(FrameCount < GrowFrames + ShrinkFrames) {
				LocalScale = CalterelEasing.Sine.EaseInOut(TargetScale, 0, (FrameCount - GrowFrames) / (1f * ShrinkFrames));
			}
			else {
				Pool.Repool(this);
			}
		}
		#endregion

		#region Utils
		private Vector2 GetRandomVelocity() {
			float speed = UnityEngine.Random.Range(SpeedMin, SpeedMax);
			// The int overload of Random.Range picks whole degrees from 0 to 359, which rotate the
			// x axis about z.
			Vector2 direction = (Vector2) (Quaternion.AngleAxis(UnityEngine.Random.Range(0, 360), Vector3.forward) * Vector2.right);
			return speed * direction;
		}
		#endregion
	}
}
