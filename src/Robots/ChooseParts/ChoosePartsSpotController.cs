/*
 * Runs the spot where the player builds a robot by dragging parts and torso skins from child
 * dispensers onto it. The robot reports part and skin events through the observer interfaces.
 * Handlers route each event by whether the prong belongs to the robot or to a dispenser, then play
 * sounds, emit bursts, refill dispensers and file loose pieces into the grabbed or dropped depth
 * groups. AppearAsync makes parts detachable and dispenses a first skin. DisappearAsync disables
 * every loose piece, fills empty limbs with blank parts and locks the robot.
 */
using UnityEngine;
using TalveLio;
using System.Collections;
using System.Collections.Generic;

using Robots.Core;
using Robots.Robot;

namespace Robots.ChooseParts
{

    public class ChoosePartsSpotController : SpotController,
      IPartObserver, ITorsoSkinObserver
    {

      /// <summary>
      /// Pieces that are still held when they are detached or grabbed go into this group. On
      /// disappear, every part and skin under it is force-released.
      /// </summary>
      [SerializeField]
      [Header("Depth Groups")]
      public DepthGroup GrabbedParts;
      /// <summary>
      /// Pieces let go without attaching go into this group. On disappear, their touch areas are
      /// switched off.
      /// </summary>
      [SerializeField]
      public DepthGroup DroppedParts;

      [SerializeField]
      [Header("Part Catalog")]
      public PartCatalog PartCatalogResource;

      /// <summary>
      /// Template that is cloned onto each limb still left empty when the spot disappears.
      /// </summary>
      [SerializeField]
      public Part BlankPart;

      private ChoosePartsSpotAnimator m_Animator;
      private JalteTra.AudioSet m_AudioSet;
      private List<PartDispenser> m_PartDispensers;
      private TorsoSkinDispenser m_TorsoSkinDispenser;

      // 
      // Transition Hooks
      //

      public override IEnumerator AppearAsync(bool animated) {
        SetTouchAreaCameras();

        // Grabbing only works while parts are detachable. DisappearAsync turns this off again.
        Robot.SetPartsDetachable(true);

        NotifySpotControllerWillAppear(animated);

        // The dispenser is aligned before it dispenses, so the first skin spawns at the aligned
        // position.
        TorsoSkinDispenser.AlignRightEdge(Camera);
        TorsoSkinDispenser.Dispense();

        yield return StartCoroutine(Animator.AppearAsync(animated));

        NotifySpotControllerDidAppear(animated);

        yield break;
      }

      public override IEnumerator DisappearAsync(bool animated) {
        // Every part and skin on a dispenser or in a hand is force-released and made untouchable
        // first. After that, blanks fill the empty limbs, and the robot's observers are cleared
        // last.
        ReleaseAllDispenserParts();
        ReleaseAllGrabbedParts();

        DisableAllDroppedParts();

        // Only limbs whose prong holds no part get a blank, so parts the player chose stay in
        // place.
        AttachBlankParts();

        DisableDispenserTorsoSkin();
        ReleaseAllGrabbedTorsoSkins();
        DisableAllDroppedTorsoSkins();

        Robot.SetPartsDetachable(false);
        Robot.ClearPartObservers();
        Robot.ClearTorsoSkinObservers();
        Robot.LockTorsoSkins();
        Robot.LookAt(null);

        Robot.UpdateFaceAudioMix();

        NotifySpotControllerWillDisappear(animated);

        NotifySpotControllerDidDisappear(animated);
        yield break;
      }

      //
      // Component Getters
      // 

      private ChoosePartsSpotAnimator Animator {
        get {
          // Looked up from the children once and cached in the field. Later calls reuse it.
          m_Animator = m_Animator ?? GetComponentInChildren<ChoosePartsSpotAnimator>();
          return m_Animator;
        }
      }

      private JalteTra.AudioSet AudioSet {
        get {
          m_AudioSet = m_AudioSet ?? GetComponentInChildren<JalteTra.AudioSet>();
          return m_AudioSet;
        }
      }

      private List<PartDispenser> PartDispensers {
        get {
          // Snapshot of the child dispensers taken at first use. Dispensers added afterwards are
          // not in the list.
          m_PartDispensers = m_PartDispensers ?? new List<PartDispenser>(GetComponentsInChildren<PartDispenser>());
          return m_PartDispensers;
        }
      }

      private TorsoSkinDispenser TorsoSkinDispenser {
        get {
          m_TorsoSkinDispenser = m_TorsoSkinDispenser ?? GetComponentInChildren<TorsoSkinDispenser>();
          return m_TorsoSkinDispenser;
        }
      }


      // 
      // Hooks from Robot
      //

      public void OnAttachPart(Part part, PartProng prong) {
        // Any prong that is not on the robot is treated as a dispenser prong.
        if (RobotContainsProng(prong)) {
          OnAttachPartToRobot(part, prong);
        } else {
          OnAttachPartToDispenser(part, prong);
        }
      }

      public void OnDetachPart(Part part, PartProng prong) {
        if (RobotContainsProng(prong)) {
          OnDetachPartFromRobot(part, prong);
        } else {
          OnDetachPartFromDispenser(part, prong);
        }
      }

      public void OnDragPart(Part part) {
        OrientPartToProng(part);
      }

      public void OnGrabPart(Part part) {
        MakeRobotNoticeGrabbedPart(part);
      }

      public void OnReleasePart(Part part) {
        DetectAttachPart(part);
        AddDroppedPart(part);
      }

      public void OnDiscardPart(Part part) {
        ReplaceDiscardedPart(part);
      }

      //
      // Dispenser Callbacks
      // 

      private void OnAttachPartToDispenser(Part part, PartProng prong) {
        part.TouchArea.Camera = Camera;
      }

      private void OnDetachPartFromDispenser(Part part, PartProng prong) {
        AudioSet.Play("DetachPart");
        AddGrabbedPart(part);
        EmitBurstAtProng(prong);
        // Turns off the sparkles on the dispenser whose limb owns this prong once its part is
        // taken.
        FindDispenserByProng(prong).SetSparklesEnabled(false);
      }

      private void ReplaceAttachedPart(Part part, PartProng prong) {
        // There is no break, so every dispenser whose catalog holds the attached part dispenses a
        // fresh one.
        foreach (PartDispenser dispenser in PartDispensers) {
          if (dispenser.CatalogContains(part)) {
            dispenser.Dispense();
          }
        }
      }

      private void ReplaceDiscardedPart(Part part) {
        // Stops at the first dispenser whose Replace returns true, so a discarded part goes back
        // to at most one dispenser.
        foreach (PartDispenser dispenser in PartDispensers) {
          if (dispenser.Replace(part)) {
            break;
          }
        }
      }

      private PartDispenser FindDispenserByProng(PartProng prong) {
        foreach (PartDispenser dispenser in PartDispensers) {
          if (dispenser.Limb.Prong == prong) {
            return dispenser;
          }
        }
        return null;
      }

      private void ReleaseAllDispenserParts() {
        foreach (PartDispenser dispenser in PartDispensers) {
          // Only parts still sitting on a dispenser prong are released and disabled. Empty prongs
          // are skipped.
          Part part = dispenser.Limb.Prong.AttachedPart;
          if (part) {
            part.ForceRelease();
            part.TouchArea.enabled = false;
          }
        }
      }

      private void ReleaseAllGrabbedParts() {
        foreach (Part child in GrabbedParts.Transform.GetComponentsInChildren<Part>()) {
          child.ForceRelease();
          child.TouchArea.enabled = false;
        }
      }

      private void DisableAllDroppedParts() {
        foreach (Part child in DroppedParts.Transform.GetComponentsInChildren<Part>()) {
          child.TouchArea.enabled = false;
        }
      }
      //
      // Hooks From Robot
      // 

      private void OrientPartToProng(Part part) {
        // While a loose part is dragged, its rotation target follows the prong it would snap to.
        // Attached parts are left alone.
        if (!part.IsAttached) {
          PartProng prong = FindProngForPart(part);
          if (prong) {
            part.RotationTarget = prong.Rotation;
          }
        }
      }

      private void DetectAttachPart(Part part) {
        if (!part.IsAttached) {
          PartProng prong = FindProngForPart(part);
          if (prong) {
            // An occupied prong is emptied first, and the old part goes to OnDiscardPart so a
            // dispenser can take it back. Only then is the new part attached.
            Part prevPart = prong.AttachedPart;
            if (prevPart) {
              prong.DetachPart();
              OnDiscardPart(prevPart);
            }
            Robot.AttachPart(part, prong);
          }
        }
      }

      private PartProng FindProngForPart(Part part) {
        // Finds the nearest robot prong that accepts the part's current velocity and whose squared
        // snap distance covers the part. Example: with squared distances 0.5 and 0.3 and a squared
        // snap distance of 1 on both prongs, the 0.3 prong wins. Only a strictly larger distance
        // is skipped, so a tie goes to the later limb. Returns null when no prong qualifies.
        PartProng closestProng = null;
        float closestSqrDistance = Mathf.Infinity;
        foreach (RoboLimb limb in Robot.Limbs) {
          if (!limb.Prong.IsWithinSnapSpeed(part.Velocity)) {
            continue;
          }
          float sqrDistance = (part.Position - limb.Prong.Position).sqrMagnitude;
          if (sqrDistance > limb.Prong.SqrSnapDistance) {
            continue;
          }
          if (sqrDistance > closestSqrDistance) {
            continue;
          }
          closestSqrDistance = sqrDistance;
          closestProng = limb.Prong;
        }
        return closestProng;
      }


      public void OnGrabTorsoSkin(TorsoSkin skin) {
        AudioSet.Play("DetachPart");
        AddGrabbedTorsoSkin(skin);
        MakeRobotNoticeGrabbedTorsoSkin(skin);
      }

      public void OnReleaseTorsoSkin(TorsoSkin skin) {
        DetectAttachTorsoSkin(skin);
        AddDroppedTorsoSkin(skin);
      }

      public void OnDiscardTorsoSkin(TorsoSkin skin) {
        TorsoSkinDispenser.Replace(skin);
      }

      private void DetectAttachTorsoSkin(TorsoSkin skin) {
        // Both limits are squared to match sqrMagnitude, so 0.15 becomes 0.0225. A velocity of
        // (0.1, 0.1) has sqrMagnitude 0.02 and passes, while (0.2, 0) at 0.04 is ignored.
        float maxThrowSpeed = 0.15f; // max movement on detach
        if (skin.Velocity.sqrMagnitude > maxThrowSpeed * maxThrowSpeed) {
          return;
        }

        // The skin must lie within 1.5 units of the torso bounds' centre, which is checked as 2.25
        // against the squared offset.
        float maxThrowDistance = 1.5f;
        Vector2 torsoPosition = Robot.Torso.Shape.Bounds.center;
        Vector2 torsoOffset = skin.Position - torsoPosition;
        if (torsoOffset.sqrMagnitude > maxThrowDistance * maxThrowDistance) {
          return;
        }

        AttachTorsoSkin(skin);
      }

      private void AttachTorsoSkin(TorsoSkin skin) {
        AudioSet.Play("AttachPart");
        // Every skin already on the torso is handed back to the dispenser before the new skin
        // attaches.
        foreach (TorsoSkin prevSkin in Robot.Torso.GetComponentsInChildren<TorsoSkin>()) {
          TorsoSkinDispenser.Replace(prevSkin);
        }
        skin.AttachTo(Robot);
        TorsoSkinDispenser.Dispense(); // spawn second skin
        MakeRobotNoticeAttachedTorsoSkin(skin);
      }

      private void DisableDispenserTorsoSkin() {
        if (TorsoSkinDispenser.CurrentSkin) {
          TorsoSkinDispenser.CurrentSkin.TouchArea.enabled = false;
        }
      }

      private void ReleaseAllGrabbedTorsoSkins() {
        foreach (TorsoSkin child in GrabbedParts.GetComponentsInChildren<TorsoSkin>()) {
          child.ForceRelease();
          child.TouchArea.enabled = false;
        }
      }

      private void DisableAllDroppedTorsoSkins() {
        foreach (TorsoSkin child in DroppedParts.GetComponentsInChildren<TorsoSkin>()) {
          child.TouchArea.enabled = false;
        }
      }


      // 
      // Hooks From Part
      // 

      private void AddGrabbedPart(Part part) {
        // A part joins the grabbed group only if it is still grabbed at the moment it is detached.
        if (part.IsGrabbed) {
          GrabbedParts.AddElement(part);
        }
      }

      private void AddDroppedPart(Part part) {
        if (!part.IsAttached) {
          DroppedParts.AddElement(part);
        }
      }

      private void AddGrabbedTorsoSkin(TorsoSkin skin) {
        if (skin.IsGrabbed) {
          GrabbedParts.AddElement(skin);
        }
      }

      private void AddDroppedTorsoSkin(TorsoSkin skin) {
        if (!skin.IsAttached) {
          DroppedParts.AddElement(skin);
        }
      }

      // 
      // Detail Methods
      // 

      // when a part gets attached to the robot
      private void OnAttachPartToRobot(Part part, PartProng prong) {
        // Feedback runs first. CheckBuildComplete then updates the continue button, and
        // ReplaceAttachedPart refills the matching dispensers last.
        AudioSet.Play("AttachPart");
        EmitBurstAtProng(prong);
        JostleTorso(part, prong);
        MakeRobotNoticeAttachedPart(part);
        CheckBuildComplete();
        ReplaceAttachedPart(part, prong);
      }

      private void OnDetachPartFromRobot(Part part, PartProng prong) {
        AudioSet.Play("DetachPart");
        AddGrabbedPart(part);
        EmitBurstAtProng(prong);
        // Rechecked after each detach, so removing the last attached part hides the continue
        // button again.
        CheckBuildComplete();
      }

      private void OnRobotBuildComplete() {
        ContinueButton.Show();
      }

      private void OnRobotBuildIncomplete() {
        ContinueButton.Hide();
      }

      private void MakeRobotNoticeAttachedPart(Part part) {
        Robot.LookAt(part.Transform);
      }

      private void MakeRobotNoticeGrabbedPart(Part part) {
        // The robot turns only toward grabbed parts that are not its own.
        if (!RobotContainsPart(part)) {
          Robot.LookAt(part.Transform);
        }
      }

      private void MakeRobotNoticeAttachedTorsoSkin(TorsoSkin skin) {
        Robot.LookAt(skin.Transform);
      }

      private void MakeRobotNoticeGrabbedTorsoSkin(TorsoSkin skin) {
        Robot.LookAt(skin.Transform);
      }

      private void JostleTorso(Part part, PartProng prong) {
        Robot.Torso.LimbReactor.ReactLimbMove(prong.Limb, 1f);
      }

      private void EmitBurstAtProng(PartProng prong) {
        Robot.BoltEmitter.CreateBurstAt(prong.Position);
      }

      private void CheckBuildComplete() {
        if (RobotBuildIsComplete) {
          OnRobotBuildComplete();
        } else {
          OnRobotBuildIncomplete();
        }
      }

      /// <summary>
      /// The build counts as complete as soon as any one limb prong holds a part. It counts as
      /// incomplete only when every prong is empty.
      /// </summary>
      private bool RobotBuildIsComplete {
        get {
          foreach (RoboLimb limb in Robot.Limbs) {
            if (limb.Prong.AttachedPart) {
              return true;
            }
          }
          return false;
        }
      }

      private bool RobotContainsPart(Part part) {
        // Yields false when Robot is unset or destroyed, through Unity's object truth test.
        return Robot && Robot.ContainsPart(part);
      }

      private bool RobotContainsProng(PartProng prong) {
        return Robot && Robot.ContainsProng(prong);
      }


      // 
      // Blank Part Methods
      //

      private void AttachBlankParts() {
        foreach (RoboLimb limb in Robot.Limbs) {
          if (!limb.Prong.AttachedPart) {
            AttachBlankPartToLimb(limb);
          }
        }
      }

      private void AttachBlankPartToLimb(RoboLimb limb) {
        PartProng prong = limb.Prong;
        // Called from AttachBlankParts, only for limbs with an empty prong.
        prong.AttachForceStrength = 0F;
        Part part = ClonePart(BlankPart);
        Robot.AttachPart(part, prong);
        part.gameObject.SetActive(true); // 0.9 skips calling onenable!
      }

      private Part ClonePart(Part part) {
        // Instantiate appends "(Clone)" to the copy's name, so the template's name is copied back.
        Part clone = Object.Instantiate(part);
        clone.name = part.name;
        return clone;
      }

    }
}
