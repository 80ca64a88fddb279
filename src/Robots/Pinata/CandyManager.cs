/*
 * Spawns a burst of candies at a given transform. It moves its exit point there, picks one candy
 * name for the whole burst, then takes candies from its child CandyPool, spreads them using
 * PinataConfig ranges and staggers their fall delays.
 */
using System.Collections.Generic;
using Robots.MusicActivity;
using MelvoRo;
using UnityEngine;

namespace Robots.Pinata
{
	public class CandyManager : MonoBehaviour
	{
		[System.NonSerialized] private Pinata  m_Pinata;
		[System.NonSerialized] private Transform  m_CandyExitTransform;
		
		private CandyPool  m_CandyPool;
		public CandyPool Pool => m_CandyPool = m_CandyPool ?? GetComponentInChildren<CandyPool>();
		
		[System.NonSerialized] private Transform m_Transform;
		public Transform Transform => m_Transform = m_Transform ?? GetComponent<Transform>();
		
		private Pinata Pinata => m_Pinata = m_Pinata ?? GetComponentInChildren<Pinata>();
		private Transform CandyExitTransform => m_CandyExitTransform = m_CandyExitTransform ?? Pinata.GetComponentInChildren<Find_CandyExitTransform>().Transform;
		private string CurrentCandyDropAnimationName { get; set; }
		
		[System.NonSerialized] private RandomIndexGenerator m_RandomCandyIndex;
		private RandomIndexGenerator RandomCandyIndex => m_RandomCandyIndex = m_RandomCandyIndex ?? new RandomIndexGenerator(PossibleCandies.Count);
		
		[System.NonSerialized] private List<string> m_PossibleCandies;
		private List<string> PossibleCandies => m_PossibleCandies = m_PossibleCandies ?? GetComponentInChildren<Candy>(true).PossibleCandies;
		
		public void LetTheCandyDrop(Transform fromAndDir, int amount, PinataConfig config)
		{
			// Reparenting keeps world position, so this sequence moves the exit point onto
			// fromAndDir's position while leaving it under its usual parent.
			Transform tmpParent = CandyExitTransform.parent;
			CandyExitTransform.parent = fromAndDir;
			CandyExitTransform.localPosition = Vector3.zero;
			CandyExitTransform.parent = tmpParent;
			
			CurrentCandyDropAnimationName = PossibleCandies[RandomCandyIndex.GetRandomIndex()];
			for(int i = 0; i < amount; i++)
			{
				Candy candy = Pool.Depool();
				// Null results from Depool are skipped, so fewer than amount candies may appear.
				if(candy != null) 
				{
					candy.Transform.parent = CandyExitTransform;
					// Candy i gets depth i*0.1+0.02 and a delay of i*0.08 seconds. With amount 11,
					// the last candy sits at 1.02 and starts after 0.8 seconds.
					candy.Transform.localPosition = new Vector3(Random.Range(config.SpawnXMin, config.SpawnXMax), 
							Random.Range(config.SpawnYMin, config.SpawnYMax), i * .1f + .02f);
					candy.Initialize(CurrentCandyDropAnimationName, i * .08f);
				}
			}
		}
	}
}
