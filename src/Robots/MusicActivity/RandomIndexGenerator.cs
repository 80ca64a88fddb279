/*
 * Hands out indices from 0 to listSize minus 1 in shuffled rounds. Each call removes a random
 * remaining index, and when a round runs out a new one is built from every index except the last
 * one returned. So for sizes above 1, the same index never comes twice in a row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = System.Random;	

namespace Robots.MusicActivity
{
	public class RandomIndexGenerator 
	{
		#region Constructor
		public RandomIndexGenerator(int listSize)
		{
			CollectionSize = listSize;
			ReloadIndexCollection();
		}
		#endregion

		#region State
		List<int> m_Collection;
		int m_CollectionSize;
		int m_LastIndexGenerated = -1;
		#endregion

		#region Accessors
		int CollectionSize 
		{
			get
			{
				return m_CollectionSize;
			}
			set
			{
				if(value < 1)
				{
					Debug.LogError("RandomIndexGenerator :: Collection Size can not be set less than 1");
				}
				else
				{
					m_CollectionSize = value;
				}
			}
		}
		List<int> Collection { get { return m_Collection; } set { m_Collection = value; } }
		int LastIndexGenerated { get { return m_LastIndexGenerated; } set { m_LastIndexGenerated = value; } }
		#endregion

		/// <summary>
		/// Example: with size 3, a round that ended on index 1 refills with 0 and 2 only, so that
		/// round holds just two indices.
		/// </summary>
		void ReloadIndexCollection()
		{
			Collection = new List<int>();
			if(CollectionSize == 1)
			{
				Collection.Add(0);
				return;
			}
			for(int i = 0; i < CollectionSize; ++i)
			{
				if(i != LastIndexGenerated)
				{
					Collection.Add(i);
				}
			}
		}
		#region Public Methods
		public int GetRandomIndex()
		{
			if(Collection.Count <= 0)
			{
				ReloadIndexCollection();
			}
			int index = UnityEngine.Random.Range(0, Collection.Count);
			LastIndexGenerated = Collection[index];
			Collection.RemoveAt(index);
			return LastIndexGenerated;
		}
		#endregion
	}
}
