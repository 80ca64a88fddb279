/*
 * Sequence step that calls a named method on the chosen MonoBehaviour through Unity's Invoke with
 * zero delay, while the base sound coroutine runs alongside it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Robots.Utils
{
    public class CustomSequenceItem : SequenceItem
    {
        [SerializeField]
        public MonoBehaviour MonoBehaviour;
        [SerializeField]
        public string MethodToCall;

        public override IEnumerator ActivateAsync()
        {
            StartCoroutine(base.ActivateAsync());
            MonoBehaviour.Invoke(MethodToCall, 0);

            yield return null;
        }
    }
}
