/*
 * Spawns a burst of bolts at a point. It plays the "Bolt" sound once through an optional audio
 * set, then takes BurstSize bolts from a child pool and places each at the point.
 */
using UnityEngine;
using JalteTra;

namespace Robots.Robot
{
	public class BoltEmitter : MonoBehaviour
	{
		#region Properties
		public BoltPool Pool { get {
				m_Pool = m_Pool ?? GetComponentInChildren<BoltPool>();
				return m_Pool;
			} }

		public Transform Transform { get {
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			} }

		public AudioSet AudioSet { get {
				m_AudioSet = m_AudioSet ?? GetComponentInChildren<AudioSet>();
				return m_AudioSet;
			} }
		#endregion
		
		#region Fields
		[SerializeField, Range(0, 5)]
		public int BurstSize;
		private BoltPool m_Pool;
		private Transform m_Transform;
		private AudioSet m_AudioSet;
		#endregion

		#region Methods
		public void CreateBurstAt(Vector2 point) {
			if(AudioSet != null)
				AudioSet.Play("Bolt");
			for (int i = 0; i < BurstSize; i++) {
				CreateBolt(point);
			}
		}

		private void Start() {
			Pool.gameObject.SetActive(false);
		}


		private void CreateBolt(Vector2 position) {
			Bolt bolt = Pool.Depool();
			// A bolt the pool fails to supply is skipped; with BurstSize 0 only the sound plays.
			if(bolt)
				bolt.Position = position;
		}
        #endregion
    }
}
