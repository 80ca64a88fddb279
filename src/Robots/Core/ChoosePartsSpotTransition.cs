/*
 * Adds a hugbot arm sequence around the base tween, but only when arriving from the torso spot.
 * The arm reaches the robot and then starts pulling without being awaited, alongside the base
 * tween. Afterwards the arm is taken out, while a parallel coroutine plays the "Arm Out" sound 0.7
 * seconds into that exit. From any other spot, only the base tween runs.
 */
using UnityEngine;
using TalveLio;
using System.Collections;

using Robots.Robot;
using Robots.Core;

namespace Robots.Core
{

  public class ChoosePartsSpotTransition : DefaultSpotTransition
  {

    private JalteTra.AudioSet m_AudioSet;

    private JalteTra.AudioSet AudioSet {
      get {
        m_AudioSet = m_AudioSet ?? GetComponentInChildren<JalteTra.AudioSet>();
        return m_AudioSet;
      }
    }

    protected override IEnumerator BasicTweenFromSpot(SpotType spotType) {
      bool hugbotActive = false;
      if (spotType == SpotType.ChooseTorsoSpot) {
        hugbotActive = true;
        AudioSet.Play("Arm In");
        Transform robotTarget = WorldController.RobotController.Transform;
        yield return StartCoroutine(HugbotArm.BringArmInAsync(robotTarget));
        AudioSet.Play("Grab");
        StartCoroutine(HugbotArm.PullAsync());
        AudioSet.Play("Move");
      }

      yield return StartCoroutine(base.BasicTweenFromSpot(spotType));

      if (hugbotActive) {
        StartCoroutine(ArmOutAudio());
        yield return StartCoroutine(HugbotArm.TakeArmOutAsync());
      }

      yield break;
    }

    protected IEnumerator ArmOutAudio() {
      yield return new WaitForSeconds(0.7f);
      AudioSet.Play("Arm Out");
    }
  }
}
