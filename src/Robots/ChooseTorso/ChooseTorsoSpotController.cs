using UnityEngine;
using TalveLio;
using CalterelTouch;
using Robots.Utils;
using System.Collections;
using System.Collections.Generic;

using Robots.Core;
using Robots.Robot;


namespace Robots.ChooseTorso
{
  public class ChooseTorsoSpotController : SpotController
  {
    /// <summary>
    /// Moves SettingUp to Ready once the intro sequences end, then Closing on leaving.
    /// </summary>
    public TorsoSpotStates State;

    [SerializeField]
    public int TouchPriority;

    [SerializeField]
    public SequenceMultiplexer Sequences;

    [SerializeField]
    public MelvoRo.MeshAnimatorMultiplexer Hugbot;

    private Scroller m_Scroller;
    private Sequence m_Sequence;

    public Scroller Scroller {
      get {
        // Included even when inactive, since the scroller may be disabled when first looked up.
        m_Scroller = m_Scroller ?? GetComponentInChildren<Scroller>(true);
        return m_Scroller;
      }
    }

    public Sequence SceneAnimator {
      get {
        m_Sequence = m_Sequence ?? GetComponentInChildren<Sequence>();
        return m_Sequence;
      }
    }

    private bool TorsoChosenByButton { get; set; }

    //will be set to false in the event that we have to wait for drharvey. this is incase the
    // user hits the button before the wait is fully over.
    private bool ShouldShowContinueButton { get; set; }

    protected override void Awake() {
      base.Awake();
      State = TorsoSpotStates.SettingUp;
      ShouldShowContinueButton = true;
      // The continue button first forces the scroller to choose, which then routes through
      // SetRobot.
      ContinueButton.WillFireAction = ForceRobotSelectionFromButton;
    }

    // 
    // Common Interfaces
    // 

    private void OnEnable() {
      if (TouchDispatcher.Instance) {
        TouchDispatcher.Instance.Add(Scroller, TouchPriority, true);
      }
    }

    private void OnDisable() {
      if (TouchDispatcher.Instance) {
        TouchDispatcher.Instance.Remove(Scroller);
      }
    }
    //
    // Transition Hooks
    //

    public override IEnumerator AppearAsync(bool animated) {
      // Frees assets left over from the previous run before the torso tiles appear.
      yield return Resources.UnloadUnusedAssets();

      SetTouchAreaCameras(); // NEED to do this AFTER start has been called on RobotController (which calls AskReference AudioMuxer)
      NotifySpotControllerWillAppear(animated);
      
      InitializeScroller();
      
      Hugbot.Play(Hugbot.GetAnimator("In"));
      // Waits for the arm's intro animation to finish before the scene plays in.
      while (Hugbot.Animator.IsPlaying) {
        yield return null;
      }
      
      yield return StartCoroutine(Sequences.Play("SceneIn"));
      
      WorldController.DrHarvey.State = HostController.HostStates.Hidden;
      WorldController.DrHarvey.PlaySequence("Point", "Out3");
      
      float scrollerTouchDelay = .15F;
      // in case we missed it before
      Scroller.StartAcceptingTouches(scrollerTouchDelay);
      
      yield return StartCoroutine(Sequences.Play("OpenDoors"));

      // Stays false when a tile was chosen before the spot was Ready, so the button is not shown
      // while waiting to leave.
      if (ShouldShowContinueButton) {
        ContinueButton.Show();
      }
        
      State = TorsoSpotStates.Ready;
      NotifySpotControllerDidAppear(animated);

      yield break;
    }

    public override IEnumerator DisappearAsync(bool animated) {
      NotifySpotControllerWillDisappear(animated);

      // don't wait for the scene animations to complete.
      StartCoroutine(Sequences.Play("SceneOut"));

      NotifySpotControllerDidDisappear(animated);
      yield break;
    }

    /// <summary>
    /// When the button is pressed we assume that the scroller has selected a robot for us. If the button is pressed
    /// before the scroller has selected a robot, a call to <see cref="SetRobot"/> will not move us to the next spot.
    /// </summary>
    public void ForceRobotSelectionFromButton() {
      TorsoChosenByButton = true;
      // TorsoChosenByButton is set first so SetRobot leaves navigation to the button's own action.
      this.Scroller.ChooseCurrentTile();
    }

    // 
    // Stuff
    // 
    private void InitializeScroller() {
      Scroller.OnTileSelect = SetRobot;
      Scroller.OnTileEnable = UpdateRobotLimbs;
      Scroller.Initialize();
    }
            
    
    private void UpdateRobotLimbs(Transform robotTile) {
      RoboPuppet puppet = robotTile.GetComponent<RoboPuppet>();
      foreach (RoboLimb limb in puppet.Limbs) {
        limb.ApplyUpdate();
      }
    }

    private void SetRobot(Transform robotTile) {
      if (TouchDispatcher.Instance) {
        // Touches to the scroller stop once a robot is picked, so a second pick cannot follow.
        TouchDispatcher.Instance.Remove(Scroller);
      }

      RoboPuppet puppet = robotTile.gameObject.GetComponent<RoboPuppet>();
      // The chosen robot is enlarged by a quarter; each pick compounds, e.g. 1 becomes 1.25.
      puppet.gameObject.GetComponent<Transform>().localScale *= 1.25f;
      puppet.Jolter.ApplyJoltAt(puppet.Transform.position);
      puppet.Jolter.ApplyJoltAt(puppet.Transform.position);
      
      WorldController.RobotController.SetRobot(puppet);
      
      //only do this if the user did not manually fire the continue button.
      if (!TorsoChosenByButton) {
        ContinueButton.Hide();
        // A tile picked during setup defers leaving until the intro has finished.
        if (State != TorsoSpotStates.Ready) {
          ShouldShowContinueButton = false;
          StartCoroutine(WaitAndGoToNextSpot());
        } else {
          GoToNextSpot();
        }
      }
    }

    private void GoToNextSpot() {
      State = TorsoSpotStates.Closing;

      // need to reset the button so that it actually goes to the next spot.
      ContinueButton.WillFireAction = null;
      ContinueButton.FireAction = null;
      ContinueButton.Fire();

      WorldController.GoToSpot(SpotType.ChoosePartsSpot, true);
    }


    private IEnumerator WaitAndGoToNextSpot() {
      while (State != TorsoSpotStates.Ready) {
        yield return null;
      }
      GoToNextSpot();
    }

    public enum TorsoSpotStates { SettingUp, Ready, Closing }
  }
}
