/*
 * Turns a rightward swipe on its touch area into one step of the parent ConveyerBelt. OnTouchDown
 * stores the start point, and OnTouchUp calls NextItem when the release point is to the right of
 * it and more than 10 units away. Every other touch event is ignored.
 */
using CalterelTouch;
using System;
using UnityEngine;

namespace Robots.Cupcake
{
    public class ConveyerBeltRollNextTouchAreaControl : MonoBehaviour, ITouchAreaObserver
    {
        [System.NonSerialized]
        private ConveyerBelt m_ConveyerBelt;
        private ConveyerBelt ConveyerBelt
        {
            get
            {
                return m_ConveyerBelt ?? (m_ConveyerBelt = GetComponentInParent<ConveyerBelt>());
            }
        }

        private Vector3 OnTouchDownPosition { get; set; }


        #region Touch Observer
        public void OnTouchCancelled(TouchArea touchArea, Touch touch) { }
        public void OnTouchDown(TouchArea touchArea, Touch touch) 
        {
            // Stored in the same units as touch.Position, since OnTouchUp compares the two
            // directly.
            OnTouchDownPosition = (Vector3)touch.Position;
        }
        public void OnTouchEnter(TouchArea touchArea, Touch touch) { }
        public void OnTouchExit(TouchArea touchArea, Touch touch) { }
        public void OnTouchUp(TouchArea touchArea, Touch touch) 
        {
            // The distance counts movement on both axes. Down at (100,50) and up at (105,50) moves
            // right by only 5, so nothing happens. Up at (101,80) is barely to the right, but its
            // distance is about 30, so NextItem runs.
            if ( 
                    // Check if the movement was to the right
                    (touch.Position.x > OnTouchDownPosition.x)
                    // check if the movement was "long" enough
                    && (Vector3.Distance((Vector3)touch.Position, OnTouchDownPosition) > 10f)
                )
            {
                this.ConveyerBelt.NextItem();
            }
        }
        #endregion
    }
}
