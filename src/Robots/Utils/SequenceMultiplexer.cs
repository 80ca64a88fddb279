/*
 * Finds Sequence components on this object and its children, including inactive ones, and plays
 * them by GameObject name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Robots.Utils
{
    public class SequenceMultiplexer : MonoBehaviour
    {
        private Dictionary<string, Sequence> m_Sequences;
        private Dictionary<string, Sequence> Sequences
        {
            get
            {
                // Built on first access and then cached, so Sequences added later are not found.
                m_Sequences = m_Sequences ?? GetDictionary();
                return m_Sequences;
            }
        }

        public Sequence Get(string name)
        {
            // The Dictionary indexer throws KeyNotFoundException for an unknown name.
            return Sequences[name];
        }

        public IEnumerator Play(string name)
        {
            var sequence = Get(name);
            // Waits until Sequence.Play ends, which follows the items' BlockingTimes rather than
            // the items themselves.
            yield return StartCoroutine(sequence.Play());
        }

        private Dictionary<string, Sequence> GetDictionary()
        {
            var dict = new Dictionary<string, Sequence>();

            var sequences = GetComponentsInChildren<Sequence>(true); //Get inactive sequences as well
            foreach (var sequence in sequences)
            {
                var name = sequence.gameObject.name;
                // A duplicate name overwrites the earlier entry, so the last one found wins.
                dict[name] = sequence;
            }

            return dict;
        }
    }
}
