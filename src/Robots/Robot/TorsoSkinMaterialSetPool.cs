/*
 * Rotates material sets through a queue built from the sets found among this object's children.
 * Depool takes from the front and Repool appends to the back, so sets cycle in order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Robots.Robot
{
    public class TorsoSkinMaterialSetPool : MonoBehaviour
    {
        public TorsoSkinMaterialSet Depool()
        {
            TorsoSkinMaterialSet ret = null;
            if (MaterialSets.Count > 0)
            {
                ret = MaterialSets[0];
                MaterialSets.RemoveAt(0);
            }
            return ret;
        }

        public void Repool(TorsoSkinMaterialSet value)
        {
            // Null sets and sets already queued are ignored, so no set is queued twice.
            if (value && !MaterialSets.Contains(value))
            {
                MaterialSets.Add(value);
            }
        }

        List<TorsoSkinMaterialSet> MaterialSets
        {
            // The list is filled on first access only; children added later are not picked up.
            get { return m_MaterialSets = m_MaterialSets ?? new List<TorsoSkinMaterialSet>(GetComponentsInChildren<TorsoSkinMaterialSet>()); }
        }

        List<TorsoSkinMaterialSet> m_MaterialSets;
    }
}
