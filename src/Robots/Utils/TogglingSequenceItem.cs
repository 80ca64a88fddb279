/*
 * Sequence step that sets ToggleObject's active state to ActiveOnInitialization on Initialize.
 * When activated, it sets the state to SetTo at once, alongside the base sound coroutine.
 */
using UnityEngine;
using System.Collections;

namespace Robots.Utils
{
    public class TogglingSequenceItem : SequenceItem
    {
        [SerializeField]
        public GameObject ToggleObject;
        [SerializeField]
        public bool ActiveOnInitialization;
        [SerializeField]
        public bool SetTo;

        public override void Initialize()
        {
            ToggleObject.SetActive(ActiveOnInitialization);
        }

        public override IEnumerator ActivateAsync()
        {
            StartCoroutine(base.ActivateAsync());
            ToggleObject.SetActive(SetTo);

            yield return null;
        }
    }
}
