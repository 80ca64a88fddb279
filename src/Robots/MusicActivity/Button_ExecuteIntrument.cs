/*
 * A sequencer trigger whose instrument can be dragged vertically, swiped away to swap for a random
 * child instrument, and played by robot limbs. A touch starts a drag coroutine that also fires the
 * sequencer at a rising rate while the touch is held. On release, a long enough swipe in the
 * configured direction starts ChangeInstrumentUpdate; any other release starts a damped spring
 * back to the rest position. Each coroutine handle is stored so it can be stopped before a
 * replacement starts. ChangingInstrument makes the touch handlers ignore input for the whole swap.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using JalteTra;

using Robots;
using Robots.Robot;
using Robots.Cupcake;
using Robots.MusicActivity;

namespace Robots.MusicActivity {
  /// <summary>
  /// Button that will execute the currect instrument
  /// </summary>
  public class Button_ExecuteIntrument : SequencerTrigger {
    [NonSerialized]
    List<MusicInstrument> m_MusicInstruments;
    /// <summary>
    /// Built once, on first use, from child instruments, including inactive ones, so hidden
    /// instruments are still listed.
    /// </summary>
    List<MusicInstrument> MusicInstruments {
      get {
        if (m_MusicInstruments == null) {
          m_MusicInstruments = new List<MusicInstrument>();

          MusicInstrument[] insts = GetComponentsInChildren<MusicInstrument>(true);

          foreach (MusicInstrument inst in insts) {
            m_MusicInstruments.Add(inst);
          }
        }
        return m_MusicInstruments;
      }
    }

    [NonSerialized]
    MusicInstrument m_CurrentMusicInstrument;

    /// <summary>
    /// Only RandomizeInstrument assigns this, so it stays null until that method has run.
    /// </summary>
    MusicInstrument CurrentInstrument {
      get;
      set;
    }

    [NonSerialized]
    BouncePosition m_BouncePosition;
    BouncePosition BouncePosition {
      get {
        m_BouncePosition = m_BouncePosition ?? GetComponentInChildren<BouncePosition>();
        return m_BouncePosition;
      }
    }

    [NonSerialized]
    BounceScale m_BounceScale;
    BounceScale BounceScale {
      get {
        m_BounceScale = m_BounceScale ?? GetComponentInChildren<BounceScale>();
        return m_BounceScale;
      }
    }

    [NonSerialized]
    AudioSet m_Audio;
    AudioSet Audio {
      get {
        m_Audio = m_Audio ?? GetComponent<AudioSet>();
        return m_Audio;
      }
    }

    [NonSerialized]
    RobotFaceReactionManager m_RobotFaceReactionManager;
    public RobotFaceReactionManager RobotFaceReactionManager {
      get {
        m_RobotFaceReactionManager = m_RobotFaceReactionManager ?? GetComponentInParent<RobotFaceReactionManager>();
        return m_RobotFaceReactionManager;
      }
    }

    [NonSerialized]
    RandomIndexGenerator m_RandomIndexGenerator;

    RandomIndexGenerator RandomIndexGenerator {
      get {
        // The generator is sized from the instrument count at first use.
        m_RandomIndexGenerator = m_RandomIndexGenerator ?? new RandomIndexGenerator(MusicInstruments.Count);
        return m_RandomIndexGenerator;
      }
    }

    [SerializeField]
    SpawInstrumentTapSwipeDirection SwapDirection;

    /// <summary>
    /// Compared with the world-space distance between where the touch started and where it ended.
    /// </summary>
    [SerializeField]
    float SwapDistanceRequired = 0.2f;

    /// <summary>
    /// Local y distance from the rest position that the instrument travels before it is swapped.
    /// </summary>
    [SerializeField]
    float SwapInstrumentMoveAmount = 2f;

    Vector3 TapInitialPosition {
      get;
      set;
    }

    #region OriginalPosition
    [NonSerialized]
    Vector3 m_OriginalPosition;
    Vector3 OriginalPosition {
      get {
        return m_OriginalPosition;
      }
      set {
        m_OriginalPosition = value;
      }
    }
    #endregion

    UnityEngine.Coroutine DragInstrumentUpdateRef {
      get; set;
    }

    UnityEngine.Coroutine ChangeInstrumentUpdateRef {
      get; set;
    }

    UnityEngine.Coroutine ReturnToOriginUpdateRef {
      get; set;
    }

    bool ChangingInstrument {
      get; set;
    }

    #region OnGrabOffset
    Vector3 OnGrabOffset {
      get;
      set;
    }
    #endregion

    float TapHoldCurrentTime {
      get; set;
    }

    /// <summary>
    /// Seconds before the first automatic sequencer hit while a touch is held; later hits come
    /// faster.
    /// </summary>
    [SerializeField]
    float m_TapHoldInstrumentHitInterval = 0.7f;

    float TapHoldInstrumentHitInterval {
      get {
        return m_TapHoldInstrumentHitInterval;
      }
    }

    private void Awake() {
      // The rest position is captured once here; both the spring and the swap target are measured
      // from it.
      OriginalPosition = Transform.localPosition;
    }

    public void RandomizeInstrument() {
      // One instrument is chosen, all of them are hidden, and then only the chosen one is shown.
      CurrentInstrument = MusicInstruments[this.RandomIndexGenerator.GetRandomIndex()];

      //hide and show
      foreach (MusicInstrument inst in MusicInstruments) {
        inst.gameObject.SetActive(false);
      }
      CurrentInstrument.gameObject.SetActive(true);
    }

    protected override void OnUserTouchBegin() {
      if (ChangingInstrument) {
        return;
      }

      //Start Dragging
      if (ReturnToOriginUpdateRef != null) {
        StopCoroutine(ReturnToOriginUpdateRef);
        ReturnToOriginUpdateRef = null;
      }
      if (DragInstrumentUpdateRef != null) {
        this.StopCoroutine(DragInstrumentUpdateRef);
        DragInstrumentUpdateRef = null;
      }
      DragInstrumentUpdateRef = StartCoroutine(DragInstrumentUpdate());

      //Bounce and react
      BounceScale.Bounce(0.1f);

      Audio.Play("Audio_ButtonPress");
      RobotFaceReactionManager.React_Normal(Transform);

      //as part of the end action to choose
      TapInitialPosition = Touch.Position;
    }

    protected override void OnUserTouchEnd() {
      if (ChangingInstrument) {
        return;
      }

      //StopDragging
      if (DragInstrumentUpdateRef != null) {
        this.StopCoroutine(this.DragInstrumentUpdateRef);
        this.DragInstrumentUpdateRef = null;
      }

      float distance = Vector3.Distance(TouchArea.Camera.ScreenToWorldPoint(TapInitialPosition), TouchArea.Camera.ScreenToWorldPoint(Touch.Position));

      // With a required distance of 0.2, a 0.15 drag springs back. A 0.3 drag with DownUp and the
      // instrument above its rest position swaps it upward.
      if (distance > this.SwapDistanceRequired) {
        switch (SwapDirection) {
        case SpawInstrumentTapSwipeDirection.DownUp:
          // The direction test uses where the instrument sits now relative to its rest position,
          // not the touch vector.
          if (Transform.localPosition.y > OriginalPosition.y) {
              ChangeInstrument(true);
              // ChangeInstrumentUpdate sets this back to true when the swap ends.
              IsSequencerEnabled = false;
          }
          else {
            StartReturnToOriginUpdate();
            return;
          }
          break;
        case SpawInstrumentTapSwipeDirection.UpDown:
          if (Transform.localPosition.y < OriginalPosition.y) {
            ChangeInstrument(false);
            IsSequencerEnabled = false;
          }
          else {
            StartReturnToOriginUpdate();
            return;
          }
          break;
        }
      }
      else {
        StartReturnToOriginUpdate();
        return;
      }
    }

    /// <summary>
    /// Restarting the coroutine also resets the spring velocity to zero.
    /// </summary>
    void StartReturnToOriginUpdate() {
      if (ReturnToOriginUpdateRef != null) {
        StopCoroutine(ReturnToOriginUpdateRef);
        ReturnToOriginUpdateRef = null;
      }
      ReturnToOriginUpdateRef = StartCoroutine(ReturnToOriginUpdate());
    }

    /// <summary>
    /// A limb entering counts the same as a robot touch.
    /// </summary>
    protected override void OnLimbEnter(RoboLimb limb) {
      OnRobotTouchBegin(limb);
    }

    protected override void OnLimbExit(RoboLimb limb) {
      OnRobotTouchEnd(limb);
    }

    protected override void OnRobotTouchBegin(RoboLimb limb) {
      base.OnRobotTouchBegin(limb);

      //Play currect music instrument
      CurrentInstrument.Execute();
      // Bounces 0.2 along this child's own up axis.
      BouncePosition.Bounce(BouncePosition.Transform.up * 0.2f);
    }

    protected override void OnRobotTouchEnd(RoboLimb limb) {
      base.OnRobotTouchEnd(limb);
    }

    private void ChangeInstrument(bool moveUp) {
      // Set before any coroutine starts, so touches are ignored until ChangeInstrumentUpdate
      // clears it.
      ChangingInstrument = true;
      //Start Moving
      if (ReturnToOriginUpdateRef != null) {
        StopCoroutine(ReturnToOriginUpdateRef);
        ReturnToOriginUpdateRef = null;
      }

      if (ChangeInstrumentUpdateRef != null) {
        StopCoroutine(ChangeInstrumentUpdateRef);
        ChangeInstrumentUpdateRef = null;
      }

      ChangeInstrumentUpdateRef = StartCoroutine(ChangeInstrumentUpdate(moveUp));
    }


    #region Coroutines

    /// <summary>
    /// Drag instrument!
    /// </summary>
    /// <returns>The instrument update.</returns>
    IEnumerator DragInstrumentUpdate() {
      //get the point touch in world
      Vector3 touchPosInWorld = TouchArea.Camera.ScreenToWorldPoint(Touch.Position);
      //set position buffers
      OnGrabOffset = this.Transform.position - touchPosInWorld;
      // Only the vertical grab offset is kept, because x and z are copied from the instrument
      // itself each frame.
      OnGrabOffset = new Vector3(0, OnGrabOffset.y, 0);

      // Hits fire every 0.7 / stack seconds, and each hit adds 0.2 to the stack: 0.7 s, then about
      // 0.58 s, then 0.5 s. The stack is capped at interval × 5 (3.5), which gives 0.2 s at the
      // fastest.
      float tapHoldHitStack = 1;
      //reset current time
      this.TapHoldCurrentTime = 0;
      //assign stuff
      while (Touch != null) {
        Vector3 gotoPos = TouchArea.Camera.ScreenToWorldPoint(Touch.Position);
        gotoPos.z = this.Transform.position.z;
        gotoPos.x = this.Transform.position.x;

        this.Transform.position = gotoPos + OnGrabOffset;
        //wait for untill the next tap/hold interval
        this.TapHoldCurrentTime += Time.deltaTime;
        if (this.TapHoldCurrentTime >= this.TapHoldInstrumentHitInterval / tapHoldHitStack) {
          tapHoldHitStack += 0.2f;
          if (tapHoldHitStack > this.TapHoldInstrumentHitInterval * 5) {
            tapHoldHitStack = this.TapHoldInstrumentHitInterval * 5;
          }

          this.TapHoldCurrentTime = 0;
          // Grab and release in the same frame count as one tap on the sequencer.
          this.Sequencer.OnGrabTrigger(this);
          this.Sequencer.OnReleaseTrigger(this);
        }

        yield return null;
      }

      yield return null;
    }

    IEnumerator ChangeInstrumentUpdate(bool moveUp) {
      float movementMultiplier = moveUp ? 1 : -1;
      // For example, moving up with SwapInstrumentMoveAmount 2 targets the rest position plus 2 on
      // local y.
      Vector3 gotoPosition = OriginalPosition + Vector3.up * movementMultiplier * SwapInstrumentMoveAmount;

      // Each frame covers deltaTime × 5 of the remaining gap, and the loop ends within 0.1 of the
      // target.
      while (Vector3.Distance(gotoPosition, Transform.localPosition) > 0.1f) {
        Transform.localPosition = Vector3.Lerp(Transform.localPosition, gotoPosition, Time.deltaTime * 5);
        yield return null;
      }

      // The instrument is swapped while it is displaced, before the spring brings it back.
      RandomizeInstrument();

      if (ReturnToOriginUpdateRef != null){
        StopCoroutine(ReturnToOriginUpdateRef);
        ReturnToOriginUpdateRef = null;
      }
      ReturnToOriginUpdateRef = StartCoroutine(ReturnToOriginUpdate());

      // Input and the sequencer are restored only after the spring back has started.
      IsSequencerEnabled = true;
      ForceRelease();
      ChangingInstrument = false;

      yield return null;
    }

    /// <summary>
    /// Damped spring that never ends by itself; it runs until replaced by a new return, a grab or a swap.
    /// </summary>
    IEnumerator ReturnToOriginUpdate() {
      Vector3 velocity = Vector3.zero;
      float damper = 0.85f;
      while (true) {
        // Each frame, 5% of the offset is added to the velocity, which is then multiplied by 0.85.
        // An offset of 1 gives 0.0425 on the first frame. The step does not use deltaTime.
        velocity += (OriginalPosition - Transform.localPosition) * 0.05f;
        velocity *= damper;

        Transform.localPosition += velocity;
        yield return null;
      }
    }
    #endregion
 }
}
