/*
 * Spawns frosting drops on request, moving a shaker object down and back up and releasing pooled
 * drops at its lowest point. DispenseFrost queues a request and starts the DispenseAction
 * coroutine unless one is already running. The coroutine calls Dispense at the shaker's midpoint,
 * releases any further queued requests 0.3 s apart, and restarts itself if more requests arrive
 * before it ends. The shaker, spawn point, face reactions and audio are looked up on first use and
 * cached.
 */
using JalteTra;
using System.Collections;
using UnityEngine;

namespace Robots.Cupcake
{
    public class DispenserFrost : MonoBehaviour
    {
        [System.NonSerialized]
        private Transform m_Shaker;

        [System.NonSerialized]
        private FrostPool m_FrostPool;

        [System.NonSerialized]
        private Transform m_Transform;

        [System.NonSerialized]
        private int m_QueuedDispense = 0;

        [System.NonSerialized]
        private Transform m_DispenseFrom;

        [System.NonSerialized]
        private HorizontalSquishEffect m_SquishEffect;

        [System.NonSerialized]
        private RobotFaceReactionManager m_RobotFaceReactionManager;

        [System.NonSerialized]
        private AudioSetElementCollection m_Audio;


        public Transform Transform
        {
            get
            {
                m_Transform = m_Transform ?? GetComponent<Transform>();
                return m_Transform;
            }
        }

        public FrostPool FrostPool
        {
            get
            {
                m_FrostPool = m_FrostPool ?? GetComponentInChildren<FrostPool>();
                return m_FrostPool;
            }
        }

        /// <summary>
        /// The queue is capped at 4, so requests made beyond that while the queue is full are
        /// dropped.
        /// </summary>
        private int QueuedDispense
        {
            get
            {
                return m_QueuedDispense;
            }
            set
            {
                m_QueuedDispense = value;
                if (m_QueuedDispense > 4)
                {
                    m_QueuedDispense = 4;
                }
            }
        }

        /// <summary>
        /// Needs a Find_DispenseFrostSpawnPos somewhere in the scene; the first one found is cached
        /// for every later drop.
        /// </summary>
        private Transform DispenseFrom
        {
            get {
                m_DispenseFrom = m_DispenseFrom ?? FindObjectOfType<Find_DispenseFrostSpawnPos>().Transform;
                return m_DispenseFrom;
            }
        }

        private bool Dispensing { get; set; }

        private Transform Shaker
        {
            get
            {
                m_Shaker = m_Shaker ?? FindObjectOfType<Find_FrostShaker>().Transform;
                return m_Shaker;
            }
        }

        public HorizontalSquishEffect SquishEffect
        {
            get {
                m_SquishEffect = m_SquishEffect ?? Shaker.GetComponent<HorizontalSquishEffect>();
                return m_SquishEffect;
            }
        }

        public RobotFaceReactionManager RobotFaceReactionManager
        {
            get
            {
                m_RobotFaceReactionManager = m_RobotFaceReactionManager ?? GetComponentInParent<RobotFaceReactionManager>();
                return m_RobotFaceReactionManager;
            }
        }

        private AudioSetElementCollection Audio
        {
            get
            {
                m_Audio = m_Audio ?? GetComponentInChildren<AudioSetElementCollection>();
                return m_Audio;
            }
        }

        /// <summary>
        /// Dispensing prevents overlapping coroutines. A request made during a run only raises the
        /// queue, and the running coroutine releases those drops.
        /// </summary>
        public void DispenseFrost()
        {
            QueuedDispense++;

            if(Dispensing)
            {
                return;
            }

            Dispensing = true;

            StartCoroutine(DispenseAction());
        }

        /// <summary>
        /// Consumes one queued request and releases one drop at the spawn point. ExitPosition is
        /// set to that same point, so the drop is stretched as it falls away from it.
        /// </summary>
        public void Dispense()
        {
            SquishEffect.Bounce(false , 0.1f);

            QueuedDispense--;

            Frost frost = FrostPool.Depool();
            frost.FrostPoolRef = FrostPool;
            frost.Transform.position = DispenseFrom.position;
            frost.ExitPosition = DispenseFrom.position;
            frost.EnableFrostDrop();

            RobotFaceReactionManager.React_DispenseFrost(frost.Transform);

            Audio.Play();
        }

        /// <summary>
        /// Over 0.4 s the shaker sinks along -abs(sin) to -1.8 and rises again, reaching its lowest
        /// point at i = 0.2 s. At the halfway mark it dispenses and stays down while the queue
        /// empties: three quick calls give three drops 0.3 s apart.
        /// </summary>
        private IEnumerator DispenseAction()
        {
            float duration = 0.4f;
            bool execute = false;
            for (float i = 0; i < duration; i += Time.deltaTime)
            {
                Shaker.localPosition = new Vector3(
                    0,
                    -Mathf.Abs(Mathf.Sin(i / duration * Mathf.PI)) * 1.8f,
                    0);

                if (execute == false && i/duration >= 0.5f)
                {
                    execute = true;
                    Dispense();
                    yield return new WaitForSeconds(0.3f);

                    while (QueuedDispense > 0)
                    {
                        Dispense();
                        yield return new WaitForSeconds(0.3f);
                    }
                }

                yield return null;
            }

            Shaker.localPosition = Vector3.zero;

            // Requests that arrived after the queue was emptied start another full cycle.
            // Otherwise the flag clears so the next DispenseFrost can start one.
            if (QueuedDispense > 0)
            {
                StartCoroutine(DispenseAction());
            }
            else
            {
                Dispensing = false;
            }
        }

        /// <summary>
        /// Discards pending requests; a cycle that is already running still finishes its shaker
        /// motion.
        /// </summary>
        public void ClearQueue()
        {
            QueuedDispense = 0;
        }
    }
}
