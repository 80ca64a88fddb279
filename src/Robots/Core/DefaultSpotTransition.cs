/*
 * Moves the camera and the robot from one spot's markers to those of this transition's spot, using
 * a back ease-in-out over 160 frames. When not animated it returns null at once.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Robots.Robot;
using CalterelEasing;

namespace Robots.Core
{
    public class DefaultSpotTransition : SpotTransition
    {
        public override YieldInstruction TransitionFromSpot( SpotType spotType, bool animated )
        {
            if( !animated )
			{
				return null;
			}
			
            // The returned coroutine lets the caller yield until the move ends.
            return StartCoroutine( BasicTweenFromSpot( spotType ) );
        }

        protected virtual IEnumerator BasicTweenFromSpot( SpotType spotType )
        {
            var startMarker = GetSpotMarker( spotType );
            var endMarker = GetSpotMarker( SpotType );
            // Counted in frames, so real time varies with frame rate. t runs from 1/160 up to
            // exactly 1 on the last frame.
            float durationInFrames = 160;
            float cameraOvershoot = 1f;
            float robotOvershoot = cameraOvershoot;

            int frameCount = 0;
            while (frameCount++ < durationInFrames)
			{
                var t = frameCount / durationInFrames;
                var cameraPosition = Back.EaseInOut( startMarker.CameraPosition, endMarker.CameraPosition, t, cameraOvershoot );
                CameraController.SetPosition( cameraPosition );
                RobotController.Transform.position = Back.EaseInOut(
                    startMarker.RobotPosition,
                    endMarker.RobotPosition,
                    t,
                    robotOvershoot );
                yield return null;
            }
        }
    }
}
