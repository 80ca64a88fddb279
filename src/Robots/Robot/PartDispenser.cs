using System;
using Robots.Sparkles;
using UnityEngine;

namespace Robots.Robot
{
	/// <summary>
	/// Aids dispensing <see cref="Part"/>.
	/// </summary>
	public class PartDispenser : MonoBehaviour
	{
		/// <summary>
		/// Gets the limb.
		/// </summary>
		public RoboLimb Limb
		{
			get
			{
				m_Limb = m_Limb ?? GetComponentInChildren<RoboLimb>();
				return m_Limb;
			}
		}

		/// <summary>
		/// Gets the limb swayer.
		/// </summary>
		public PartDispenserLimbSwayer LimbSwayer
		{
			get
			{
				m_LimbSwayer = m_LimbSwayer ?? GetComponent<PartDispenserLimbSwayer>();
				return m_LimbSwayer;
			}
		}

		/// <summary>
		/// Gets the sparkle emitter.
		/// </summary>
		public SparkleEmitter SparkleEmitter
		{
			get
			{
				m_SparkleEmitter = m_SparkleEmitter ?? GetComponentInChildren<SparkleEmitter>();
				return m_SparkleEmitter;
			}
		}

		/// <summary>
		/// Gets the Transform component.
		/// </summary>
		public Transform Transform
		{
			get
			{
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}

		/// <summary>
		/// Returns whether the catalog contains the <see cref="Part"/>.
		/// </summary>
		/// <param name="part"></param>
		/// <returns></returns>
		public bool CatalogContains(Part part)
		{
			return Pool.CatalogContains(part);
		}

		/// <summary>
		/// Depools if limb prong attached part is missing.
		/// </summary>
		public void Dispense()
		{
			// Only fills an empty prong; a prong that still holds a part is left alone.
			if (!Limb.Prong.AttachedPart)
			{
				Attach(Pool.Depool());
			}
		}

		/// <summary>
		/// Repools and depools.
		/// </summary>
		/// <param name="part"></param>
		/// <returns></returns>
		public bool Replace(Part part)
		{
			// Only a part whose instance came from this pool can be returned to it; any other part
			// is refused and false is returned.
			if (Pool.CatalogContains(part))
			{
				Pool.Repool(part);
				Dispense();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Enables or disables the sparkle emitter.
		/// </summary>
		/// <param name="value"></param>
		public void SetSparklesEnabled(bool value)
		{
			SparkleEmitter.enabled = value;
		}

		/// <summary>
		/// Gets the part pool.
		/// </summary>
		PartPool Pool
		{
			get
			{
				m_Pool = m_Pool ?? GetComponentInChildren<PartPool>();
				return m_Pool;
			}
		}

		void Start()
		{
			// The dispenser sparkles only when its pool holds a freshly unlocked element. The
			// category is the GameObject name.
			SetSparklesEnabled(Pool.InitWithCategoryName(name));
			Limb.Mover.EndVelocity = RandomLimbVelocity;
			Dispense();
		}

		void Update()
		{
			// The swayer runs first, so its force is in the limb's velocity before the limb
			// updates.
			LimbSwayer.ApplyUpdate(Limb);
			Limb.ApplyUpdate();
			UpdateSparkleEmitterCenter();
		}

		#region Dispense

		void Attach(Part part)
		{
			if (part && !Limb.Prong.AttachedPart)
			{
				Limb.Prong.Attach(part);
			}
		}

		#endregion

		#region Sparkling

		void UpdateSparkleEmitterCenter()
		{
			if (SparkleEmitter.enabled && Limb.Prong.AttachedPart)
			{
				// This tracks the held part each frame so the sparkles follow the swaying limb.
				SparkleEmitter.Center = Limb.Prong.AttachedPart.Collider.bounds.center;
			}
		}

		#endregion

		Vector2 RandomLimbVelocity
		{
			// Speed is 0.2 in a random whole-degree direction; Range(0, 360) on ints never gives
			// 360.
			get { return Quaternion.AngleAxis(UnityEngine.Random.Range(0, 360), Vector3.forward) * Vector2.right * 0.2f; }
		}

		PartPool m_Pool;
		/// <summary>
		/// The roboLimb component for the part.
		/// </summary>
		RoboLimb m_Limb;
		PartDispenserLimbSwayer m_LimbSwayer;
		SparkleEmitter m_SparkleEmitter;
		Transform m_Transform;
	}
}
