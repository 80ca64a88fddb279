/*
 * Drops sprinkles from a shaker. Each request joins a queue capped at four, and a single coroutine
 * bobs the shaker and releases a batch of pooled sprinkles at the midpoint of each stroke until
 * the queue is empty. The Dispensing flag stops a second coroutine from starting while one runs.
 * DispenseAction restarts itself while requests remain and clears the flag only once none are
 * left.
 */
namespace Robots.Cupcake
{
	using System.Collections;
	using UnityEngine;

	public class DispenserSprinkle : MonoBehaviour
	{
		[System.NonSerialized]
		private Transform m_Shaker;
		[System.NonSerialized]
		private SprinklePool m_SprinklePool;
		[System.NonSerialized]
		private Transform m_DispenseFrom;
		[System.NonSerialized]
		private Transform m_Transform;
		[System.NonSerialized]
		private int m_QueuedDispense;
		[System.NonSerialized]
		private RobotFaceReactionManager m_RobotFaceReactionManager;
		[System.NonSerialized]
		private JalteTra.AudioSetElementCollection m_Audio;
	
		public Transform Transform
		{
			get
			{
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}
		public SprinklePool SprinklePool
		{
			get
			{
				return m_SprinklePool = m_SprinklePool ?? GetComponentInChildren<SprinklePool>();
			}
		}
		private Transform DispenseFrom
		{
			get
			{
				// The spawn point and shaker transforms are found by marker component anywhere in
				// the scene, then cached.
				return m_DispenseFrom = m_DispenseFrom ?? FindObjectOfType<Find_DispenseSprinkleSpawnPos>().Transform;
			}
		}
		private bool Dispensing { get; set; }
		private Transform Shaker
		{
			get
			{
				return m_Shaker = m_Shaker ?? FindObjectOfType<Find_SprinkleShaker>().Transform;
			}
		}
		private int QueuedDispense
		{
			get { return m_QueuedDispense; }
			set 
			{ 
				m_QueuedDispense = value;
				// Only the upper bound is clamped, so six quick taps leave four batches queued.
				if(m_QueuedDispense > 4)
				{
					m_QueuedDispense = 4;
				}
			}
		}
		public RobotFaceReactionManager RobotFaceReactionManager
		{
			get { return m_RobotFaceReactionManager = m_RobotFaceReactionManager ?? GetComponentInParent<RobotFaceReactionManager>(); }
		}
		private JalteTra.AudioSetElementCollection Audio
		{
			get { return m_Audio = m_Audio ?? GetComponentInChildren<JalteTra.AudioSetElementCollection>(); } 
		}
		public void DispenseSprinkle()
		{
			QueuedDispense++;
			if(Dispensing)
			{
				return;
			}
			Dispensing = true;
			StartCoroutine(DispenseAction());
		}

		private void Dispense()
		{
			QueuedDispense--;
			// Integer Range excludes its maximum, so each batch has 7 to 10 sprinkles. Each one is
			// jittered by up to 0.25 in x and y, and null Depool results are skipped.
			int amount = UnityEngine.Random.Range(7, 11);
			for(var i = 0; i < amount; i++)
			{
				var sprinkle = SprinklePool.Depool();
				if(sprinkle != null)
				{
					sprinkle.SprinklePoolRef = SprinklePool;
					sprinkle.Transform.position = DispenseFrom.position + new UnityEngine.Vector3(UnityEngine.Random.Range(-0.25f,0.25f),UnityEngine.Random.Range(-0.25f,0.25f));
				}
			}
			RobotFaceReactionManager.React_DispenseSprinkles(DispenseFrom);
			Audio.Play();
		}

		IEnumerator DispenseAction()
		{
			float duration = 0.3f;
			bool execute = false;
			float moveAmount = 1.5f;
			for(float i = 0; i < duration; i += Time.deltaTime)
			{
				// The shaker dips by |sin(pi*t)|*1.5, where t is progress through the 0.3 second
				// stroke. It starts at 0, reaches -1.5 at the middle and returns to 0 at the end.
				Shaker.localPosition = new Vector3(0, -Mathf.Abs(Mathf.Sin((i/duration)*3.1415f))*moveAmount,0);
				if(execute == false && i/duration >= 0.5f)
				{
					execute = true;
					Dispense();
					yield return new WaitForSeconds(0.3f);
				}
				else if(execute && QueuedDispense > 0 && i/duration > 0.8f )
				{
					execute = false;
					// Rewinding to 20% of the stroke with execute cleared makes the next midpoint
					// release another batch without leaving the loop.
					i = duration*0.2f;
				}
				yield return null;
			}

			Shaker.localPosition = Vector3.zero;

			if(QueuedDispense > 0)
			{
				StartCoroutine(DispenseAction());
			}
			else
			{
				Dispensing = false;
			}
		}

		public void ClearQueue()
		{
			QueuedDispense = 0;
		}
	}
}
