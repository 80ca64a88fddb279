/*
 * Sequence step that starts another Sequence's Play without waiting, so the nested sequence runs
 * alongside the rest.
 */
using UnityEngine;
using System.Collections;

namespace Robots.Utils
{
    public class SequenceSequenceItem : SequenceItem
    {
        [SerializeField]
        public Sequence Sequence;

        public override IEnumerator ActivateAsync()
        {
            StartCoroutine(base.ActivateAsync());
            StartCoroutine(Sequence.Play());

            yield return null;
        }
    }
}
