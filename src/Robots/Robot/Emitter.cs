using System;
using TalveLio;
using UnityEngine;

namespace Robots.Robot
{
	/// <summary>
	/// Base class for an emitter part - consumes gear rotation and emits an item
	/// from <see cref="EmitterItemPool"/> each time enough rotation has accumulated.
	/// </summary>
	public class Emitter : PartGear
	{
		/// <summary>
		/// Number of items emitted per unit of accumulated rotation.
		/// </summary>
		[SerializeField, Range(0f, 30f)]
		float m_EmitRate = 6f;

		/// <summary>
		/// Radius around the exit position within which items are emitted.
		/// </summary>
		public float EmitRadius = 0.2f;

		/// <summary>
		/// Accumulated rotation needed to emit one item.
		/// </summary>
		protected float RotationPerEmit { get { return 1.0f / m_EmitRate; } }

		/// <summary>
		/// The rotation that has built up but not yet been used; it holds a remainder less than one
		/// RotationPerEmit.
		/// </summary>
		protected float AccumulatedRotation { get; set; }

		/// <summary>
		/// Gets the emitter pool.
		/// </summary>
		protected EmitterItemPool Pool
		{
			// The true flag finds the pool even on an inactive child.
			get { return m_Pool ?? (m_Pool = GetComponentInChildren<EmitterItemPool>(true)); }
		}

		/// <summary>
		/// Gets the exit position.
		/// </summary>
		protected Transform TransformExitPos
		{
			// This fails if no Find_EmitPosition child exists.
			get { return m_TransformExitPos ?? (m_TransformExitPos = GetComponentInChildren<Find_EmitPosition>(true).Transform); }
		}

		public void EnableEmission()
		{
			enabled = true;
		}

		public void DisableEmission()
		{
			enabled = false;
		}

		/// <summary>
		/// Emits from the pool when the value is over the emission rate.
		/// </summary>
		/// <param name="value"></param>
		protected override void SetRotation(float value)
		{
			// Accumulate the rotation from PartGear.ApplyMotor.
			// Each time the accumulated value reaches the emission rate, one item is emitted
			// and the remainder is kept.
			AccumulatedRotation += value;

			// At a rate of 6, each item costs about 0.167. A value of 0.5 gives 3 items, plus
			// whatever remainder was left from before.
			while (AccumulatedRotation >= RotationPerEmit)
			{
				AccumulatedRotation -= RotationPerEmit;
				Emit();
			}
		}

		/// <summary>
		/// Inheritors should override this method to emit an item.
		/// </summary>
		protected virtual void Emit() { }

		/// <summary>
		/// Returns the next item in the pool queue.
		/// </summary>
		/// <returns></returns>
		protected EmitterItem GetNextItem()
		{
			return Pool.Depool();
		}

		/// <summary>
		/// The item pool.
		/// </summary>
		EmitterItemPool m_Pool;

		/// <summary>
		/// The exit position transform.
		/// </summary>
		Transform m_TransformExitPos;
	}

	/// <summary>
	/// Designated class to describe an item used for a <see cref="Emitter"/>.
	/// <para>This new type of item can be poolable, so as to control the pool/repool life cycle</para>
	/// </summary>
	public class EmitterItem : MonoBehaviour, IComponentPoolElement
	{
		/// <summary>
		/// Invoked every time repooled: disables the item and parents it back to the pool.
		/// </summary>
		/// <param name="pool"></param>
		public void OnRepool(IComponentPool pool)
		{
			enabled = false;
			// Requires PoolRef to be set before the item is repooled.
			Transform.parent = PoolRef.Transform;
		}

		/// <summary>
		/// Invoked on depool: enables the item and parents it to <see cref="RootTransform"/>.
		/// </summary>
		/// <param name="pool"></param>
		public void OnDepool(IComponentPool pool)
		{
			enabled = true;
			Transform.parent = RootTransform;
		}

		/// <summary>
		/// Gets the <see cref="Transform"/> component.
		/// </summary>
		public Transform Transform
		{
			get { return m_Transform ?? (m_Transform = GetComponent<Transform>()); }
		}

		/// <summary>
		/// The component pool reference.
		/// </summary>
		public EmitterItemPool PoolRef
		{
			get { return m_PoolRef; }
			set { m_PoolRef = value; }
		}

		/// <summary>
		/// Gets the root <see cref="Transform"/> for object update.
		/// </summary>
		Transform RootTransform
		{
			get
			{
				if (m_RootTransform == null)
				{
					// Moves the item up the tree, one level at a time, until it sits just below
					// the root.
					while (Transform.parent.parent != null)
					{
						Transform.parent = Transform.parent.parent;
					}
					m_RootTransform = Transform.parent;
				}
				return m_RootTransform;
			}
		}

		public virtual void Emit()
		{

		}

		/// <summary>
		/// The component pool that manages this component.
		/// </summary>
		[NonSerialized]
		EmitterItemPool m_PoolRef;

		/// <summary>
		/// The <see cref="Transform"/> component.
		/// </summary>
		[NonSerialized]
		Transform m_Transform;

		/// <summary>
		/// The root <see cref="Transform"/> component to parent this component when depooled.
		/// </summary>
		[NonSerialized]
		Transform m_RootTransform;
	}

	/// <summary>
	/// Simple pool that retains components on an empty game object, deactivating them as they are repooled.
	/// </summary>
	public class EmitterItemPool : AbstractComponentPool<EmitterItem> { }
}
