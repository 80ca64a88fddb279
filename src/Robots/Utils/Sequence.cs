/*
 * Holds an ordered list of SequenceItem components and plays them as a timed cascade. Initialize
 * resets each item in list order. Play starts each item's coroutine and waits for that item's
 * BlockingTime before starting the next, so items overlap rather than finishing one by one. The
 * Add methods create each new item on a hidden child GameObject.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Robots.Utils
{
    public class Sequence : MonoBehaviour
    {
        [SerializeField]
        public List<SequenceItem> SequenceItems = new List<SequenceItem>();

        public void Initialize()
        {
            foreach (var item in SequenceItems)
            {
                item.Initialize();
            }
        }

        /// <summary>
        /// Play ends after the sum of the BlockingTimes, not when the items finish; for example,
        /// BlockingTimes of 1 and 2 start item two at 1 s and end Play at 3 s, while item
        /// coroutines may still be running.
        /// </summary>
        public IEnumerator Play()
        {
            foreach (var item in SequenceItems)
            {
                StartCoroutine(item.ActivateAsync());
                yield return new WaitForSeconds(item.BlockingTime);
            }
        }

        public void AddMovingItem()
        {
            AddItem<MovingSequenceItem>();
        }

        public void AddTogglingItem()
        {
            AddItem<TogglingSequenceItem>();
        }

        public void AddAnimatingItem()
        {
            AddItem<AnimatingSequenceItem>();
        }

        public void AddScalingItem()
        {
            AddItem<ScalingSequenceItem>();
        }

        public void AddSequenceItem()
        {
            AddItem<SequenceSequenceItem>();
        }

        public void AddCustomItem()
        {
            AddItem<CustomSequenceItem>();
        }

        public void AddDelayingItem()
        {
            AddItem<DelayingSequenceItem>();
        }

        private void AddItem<T>() where T : SequenceItem
        {
            var newItem = new GameObject();
            newItem.GetComponent<Transform>().parent = GetComponent<Transform>();
            // HideInHierarchy keeps the helper object out of the Hierarchy window, though it is
            // still a child of this transform.
            newItem.hideFlags = HideFlags.HideInHierarchy;
            var item = newItem.AddComponent<T>();
            SequenceItems.Add(item);
        }
    }
}
