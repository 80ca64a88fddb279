/*
 * Frost variant that takes its sprinkle stick positions from a separately assigned object and,
 * when the PropagateStick walk down a stack reaches it, stops there and enables smashing on its
 * Cupcake.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Robots.Cupcake
{
    public class CupcakeInvisibleFrost : Frost
    {
        public GameObject SprinkleStickPositionManualSet;
        /// <summary>
        /// Gathers the stick markers under SprinkleStickPositionManualSet, including inactive ones,
        /// rather than under this object's own children; the list is built once and then cached.
        /// </summary>
        public override List<Transform> SprinkleStickPositions
        {
            get
            {
                if (m_SprinkleStickPositions == null)
                {
                    m_SprinkleStickPositions = new List<Transform>();
                    Find_SprinkleStickPosition[] stickPositions =
                        SprinkleStickPositionManualSet
                        .GetComponentsInChildren<Find_SprinkleStickPosition>(
                            true);
                    foreach (Find_SprinkleStickPosition stickPosition in stickPositions)
                    {
                        m_SprinkleStickPositions.Add(stickPosition.Transform);
                    }
                }
                return m_SprinkleStickPositions;
            }
        }

        protected override void PropagateStick()
        {
            Cupcake.EnableSmashable();
        }
    }
}
