/*
 * Launches balloons from the pool at random points between two spawn markers, and can pop every
 * active balloon at once. Each launch pushes the balloon further back along z, with the offset
 * cycling back to 0. Each launch also records the balloon in the list that PopAllBalloons walks.
 * Balloons stay in that list after they return to the pool, which is why PopAllBalloons skips
 * inactive ones.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
namespace Robots.Pinata
{
	public class BalloonManager : MonoBehaviour {

		#region State
		[NonSerialized] BalloonPool m_BalloonPool;
		[NonSerialized] Transform m_ShootBalloonLeftHorizontalPosition;
		[NonSerialized] Transform m_ShootBalloonRightHorizontalPosition;
		[NonSerialized] Vector3 m_CurrentZSorting;
		[NonSerialized] Vector3 m_ZOffset = new Vector3(0, 0, 0.8f);
		[NonSerialized] List<Balloon> m_InstantiatedBalloons;
		#endregion

		#region Accessors
		Transform ShootBalloonLeftHorizontalPosition
		{
			get 
			{ 
				return m_ShootBalloonLeftHorizontalPosition = m_ShootBalloonLeftHorizontalPosition ?? GetComponentInChildren<Find_BalloonSpawnPosLeft>().Transform;
			}
		}
		Transform ShootBalloonRightHorizontalPosition
		{
			get 
			{ 
				return m_ShootBalloonRightHorizontalPosition = m_ShootBalloonRightHorizontalPosition ?? GetComponentInChildren<Find_BalloonSpawnPosRight>().Transform;
			}
		}
		public BalloonPool Pool
		{
			get 
			{
				m_BalloonPool = m_BalloonPool ?? GetComponentInChildren<BalloonPool>();
				return m_BalloonPool;
			}
		}

		/// <summary>
		/// Wraps to 0 once z passes the pool size times the offset; with 2 pooled balloons and an
		/// offset of 0.8, successive launches get z 0.8, then 1.6, then 2.4, which becomes 0.
		/// </summary>
		Vector3 CurrentZSorting 
		{ 
			get
			{
				return m_CurrentZSorting;
			} 
			set
			{
				m_CurrentZSorting = value;
				if(m_CurrentZSorting.z > Pool.Count * ZOffset.z)
				{
					m_CurrentZSorting.z = 0;
				}
			}
		}
		Vector3 ZOffset { get { return m_ZOffset; } }
		List<Balloon> InstantiatedBalloons
		{
			get 
			{
				m_InstantiatedBalloons = m_InstantiatedBalloons ?? new List<Balloon>();
				return m_InstantiatedBalloons;
			}
		}
		#endregion


		#region Public Methods
		public void ShootBalloon()
		{
			Vector3 horizontalVector = ShootBalloonLeftHorizontalPosition.position - ShootBalloonRightHorizontalPosition.position;
			// The direction times its length is just the left-minus-right vector, so this picks a
			// uniform point on the segment from the right marker (value 0) to the left marker
			// (value 1).
			Vector3 shootOutBalloonPosition = ShootBalloonRightHorizontalPosition.position + horizontalVector.normalized * horizontalVector.magnitude * UnityEngine.Random.value;
			Balloon balloon = Pool.Depool();
			if(!InstantiatedBalloons.Contains(balloon))
			{
				InstantiatedBalloons.Add(balloon);
			}
			if(balloon != null)
			{
				CurrentZSorting += ZOffset;
				balloon.Transform.position = shootOutBalloonPosition + CurrentZSorting;
				balloon.FloatUp();
			}
		}
		public void PopAllBalloons()
		{
			foreach(Balloon balloon in InstantiatedBalloons)
			{
				if(balloon != null && balloon.gameObject.activeInHierarchy)
				{
					balloon.PopBalloon();
				}
			}
		}
		#endregion
	}
}
