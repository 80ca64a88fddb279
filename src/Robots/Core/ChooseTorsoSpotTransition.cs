/*
 * Turns DrHarvey toward the torso spot's camera position and sets him idling before the base
 * transition starts. The tween itself is replaced by a 180-frame quadratic ease that moves both
 * the camera and the robot from the source spot's markers to this spot's markers.
 */
using UnityEngine;
using System.Collections;
using TalveLio;
using Robots.Core;

namespace Robots.Core
{

  public class ChooseTorsoSpotTransition : DefaultSpotTransition
  {
    public override YieldInstruction TransitionFromSpot(SpotType spotType, bool animated) {
      
      Vector3 lookAtPosition = WorldController.GetSpotMarker(SpotType.ChooseTorsoSpot).CameraPosition;
      WorldController.DrHarvey.AlignToSpot(lookAtPosition);
      WorldController.DrHarvey.Play("Idle");
      return base.TransitionFromSpot(spotType, animated);
    }

    protected override IEnumerator BasicTweenFromSpot(SpotType spotType) {
      var startMarker = GetSpotMarker(spotType);
      var endMarker = GetSpotMarker(SpotType);
      float durationInFrames = 180;
      var frameCount = 0;
      // frameCount is incremented before t is computed, so t runs from 1/180 up to exactly 1. The
      // final frame therefore lands on the end markers. The length is counted in frames, not
      // seconds, so it lasts 3 seconds at 60 frames per second.
      while (frameCount++ < durationInFrames) {
        var t = frameCount / durationInFrames;
        Vector3 cameraPosition = CalterelEasing.Quadratic.EaseInOut(startMarker.CameraPosition, endMarker.CameraPosition, t);
        CameraController.SetPosition(cameraPosition);
        RobotController.Transform.position = CalterelEasing.Quadratic.EaseInOut(startMarker.RobotPosition, endMarker.RobotPosition, t);
        yield return null;
      }

      yield break;
    }
  }
}
