/*
 * Base step for a Sequence. BlockingTime tells Sequence.Play how long to wait before starting the
 * next item. ActivateAsync waits SoundDelay and then plays Sound through the AudioManager
 * singleton. Subclasses start it with StartCoroutine and do their own work at once.
 */
using UnityEngine;
using System.Collections;
using System;

namespace Robots.Utils
{
    [Serializable]
    public class SequenceItem : MonoBehaviour
    {
        [SerializeField]
        public string ItemName;
        [Range(0, 5)]
        [SerializeField]
        public float BlockingTime;
        [SerializeField]
        public AudioClip Sound;
        [SerializeField]
        [Range(0, 5)]
        public float SoundDelay;

        public virtual void Initialize()
        {
        }

        public virtual IEnumerator ActivateAsync()
        {
            if (Sound != null)
            {
                yield return new WaitForSeconds(SoundDelay);
                JalteTra.AudioManager.Instance.Play(Sound);
            }

            yield return null;
        }
    }
}
