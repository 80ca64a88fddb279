/*
 * Each emission triggered by the base emitter's accumulated gear rotation takes a star item from
 * the pool. It places the star randomly around the exit point and starts it with a random
 * velocity, rotation speed and lifetime, each drawn from the configured min/max ranges.
 */
using System;
using UnityEngine;

namespace Robots.Robot
{
	public class Emitter_MikeStars : Emitter
	{
		public Vector2 SpawnVelocityMin;
		public Vector2 SpawnVelocityMax;

		public Vector3 SpawnRotationSpeedMin;
		public Vector3 SpawnRotationSpeedMax;

		public float LifeTimeMin = 0.5f;
		public float LifeTimeMax = 1f;

		protected override void Emit()
		{
			// The pool must hold EmitterItem_Star items, since any other item type makes this cast
			// throw.
			var emitterItemStar = (EmitterItem_Star)GetNextItem();

			// The pool may have no item to give.
			if (emitterItemStar == null)
			{
				return;
			}

			// Z velocity stays zero, so stars drift only in the x-y plane.
			var randomVelocity = new Vector3(UnityEngine.Random.Range(SpawnVelocityMin.x, SpawnVelocityMax.x),
											UnityEngine.Random.Range(SpawnVelocityMin.y, SpawnVelocityMax.y),
											0f);

			var randomRotationSpeed = new Vector3(UnityEngine.Random.Range(SpawnRotationSpeedMin.x, SpawnRotationSpeedMax.x),
											UnityEngine.Random.Range(SpawnRotationSpeedMin.y, SpawnRotationSpeedMax.y),
											UnityEngine.Random.Range(SpawnRotationSpeedMin.z, SpawnRotationSpeedMax.z));


			var pos = UnityEngine.Random.insideUnitSphere * EmitRadius;
			// Only the x-y scatter is kept; the depth is a fixed -0.1 offset from the exit
			// position.
			pos.z = -0.1f;
			emitterItemStar.Transform.position = TransformExitPos.position + pos;
			// The star needs its pool reference so its own Update can repool it once its lifetime
			// has elapsed.
			emitterItemStar.PoolRef = Pool;

			emitterItemStar.Emit(UnityEngine.Random.Range(LifeTimeMin, LifeTimeMax), randomVelocity, randomRotationSpeed
			);
		}
	}
}
