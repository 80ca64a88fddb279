/*
 * Gathers the Transforms of every Find_SprinkleStickPosition on this object and beneath it,
 * inactive ones included, into a list built on the first read of SprinklePositions and returned
 * unchanged afterward.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Robots.Cupcake
{
    public class Find_SprinkleStickPositionsConfig : MonoBehaviour
    {
        [NonSerialized]
        Transform m_Transform;

        [NonSerialized]
        List<Transform> m_SprinklePositions;

        public Transform Transform
        {
            get { return m_Transform = m_Transform ?? GetComponent<Transform>(); }
        }

        public List<Transform> SprinklePositions
        {
            get
            {
                // The list is built only once, so positions added or removed later are not picked
                // up. Every caller gets the same list instance, and any change one caller makes is
                // seen by all.
                if (m_SprinklePositions == null)
                {
                    m_SprinklePositions = new List<Transform>();
                    Find_SprinkleStickPosition[] stickPositions = GetComponentsInChildren<Find_SprinkleStickPosition>(true);
                    foreach (var pos in stickPositions)
                    {
                        m_SprinklePositions.Add(pos.Transform);
                    }
                }

                return m_SprinklePositions;
            }
        }
    }
}
