/*
 * Drives a host's mesh animations through the MeshAnimatorMultiplexer found in its children while
 * tracking a HostStates value. BringIn and Dismiss each play a random animator from their list,
 * then set State to Idle or Hidden once the multiplexer stops playing. Play and PlaySequence look
 * up animators by name. A loop started in OnEnable replays Idle whenever State is Idle and nothing
 * is playing, so the other coroutines wait on IsPlaying, and named plays also stop waiting once
 * the current animator changes. Each public method returns its started coroutine so callers can
 * yield on it.
 */
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

using MelvoRo;

namespace Robots {
  /// <summary>
  /// Base class for Hosts
  /// </summary>
  public class HostController : MonoBehaviour {
    public enum HostStates {
      Hidden,
      Appearing,
      Idle,
      Sequencing,
      Disappearing
    }

    /// <summary>
    /// In the shown code, BringIn moves this from Appearing to Idle, and Dismiss moves it from
    /// Disappearing to Hidden.
    /// </summary>
    public HostStates State = HostStates.Hidden;

    [SerializeField][Header("-- In --")]
    public List<MeshAnimator> InAnimators;

    [SerializeField][Header("-- Idling --")]
    public MeshAnimator Idle;
    [SerializeField]
    public List<MeshAnimator> IdleAnimations;

    [Header("-- Out --")]
    [SerializeField]
    public List<MeshAnimator> OutAnimators;

    Transform m_Transform;
    public Transform Transform {
      get {
        m_Transform = m_Transform ?? GetComponent<Transform>();
        return m_Transform;
      }
    }

    MeshAnimatorMultiplexer m_HostMultiplexer;
    public MeshAnimatorMultiplexer HostMultiplexer {
      get {
        m_HostMultiplexer = m_HostMultiplexer ?? GetComponentInChildren<MeshAnimatorMultiplexer>();
        return m_HostMultiplexer;
      }
    }

    public bool ShouldPlayIdleAnimations { get; set; }

    // Use this for initialization
    void OnEnable() {
      // Each enable resets the host to Hidden and starts the idle loop.
      this.State = HostController.HostStates.Hidden;
      this.ShouldPlayIdleAnimations = true;
      StartCoroutine(UpdateIdleAsync());
    }

    #region PublicMethods

    /// <summary>
    /// Yielding on the result waits until the in-animation has finished and State has become Idle.
    /// </summary>
    public YieldInstruction BringIn() {
      this.State = HostController.HostStates.Appearing;
      ShouldPlayIdleAnimations = true;
      return StartCoroutine(BringInAsync());
    }

    public YieldInstruction Dismiss() {
      this.State = HostController.HostStates.Disappearing;
      return StartCoroutine(DismissAsync());
    }

    public YieldInstruction Play(string anim) {
      return StartCoroutine(PlayAsync(anim));
    }

    /// <summary>
    /// Names the multiplexer cannot resolve are dropped without a message, so ("A", "missing", "B")
    /// plays A and then B.
    /// </summary>
    public YieldInstruction PlaySequence(params string[] animations) {
      List<MeshAnimator> animators = new List<MeshAnimator>();

      for (int i = 0; i < animations.Length; i++) {
        MeshAnimator animator = HostMultiplexer.GetAnimator(animations[i]);

        if (animator != null) {
          animators.Add(animator);
        }
      }

      return StartCoroutine(PlaySequenceAsync(animators));
    }

    #endregion

    #region PrivateMethods

    protected virtual IEnumerator BringInAsync() {
      // The integer Random.Range excludes its maximum, so any index from 0 to Count-1 can be
      // picked. An empty list makes the indexer throw.
      MeshAnimator animator = InAnimators[UnityEngine.Random.Range(0, InAnimators.Count)];

      HostMultiplexer.Play(animator);

      // The idle loop does not interfere here, because State stays Appearing until this wait ends.
      while (HostMultiplexer.Animator.IsPlaying) {
        yield return null;
      }

      State = HostController.HostStates.Idle;
    }

    protected virtual IEnumerator DismissAsync() {
      MeshAnimator animator = OutAnimators[UnityEngine.Random.Range(0, OutAnimators.Count)];

      HostMultiplexer.Play(animator);

      while (HostMultiplexer.Animator.IsPlaying) {
        yield return null;
      }

      State = HostController.HostStates.Hidden;
    }

    protected virtual IEnumerator PlayAsync(string anim) {
      MeshAnimator animator = HostMultiplexer.GetAnimator(anim);

      if (animator != null) {
        HostMultiplexer.Play(animator);
      }
      else {
        Debug.Log("Can not find animation named '" + anim + "' on Host");
        yield break;
      }

      // Stops waiting too once the idle loop has switched to another animator.
      while (HostMultiplexer.Animator == animator && HostMultiplexer.Animator.IsPlaying) {
        yield return null;
      }
    }

    IEnumerator PlaySequenceAsync(List<MeshAnimator> animators) {
      int i = 0; 

      while(i < animators.Count) {
        HostMultiplexer.Play(animators[i]);
        // If the idle loop or another Play switches the multiplexer to a different animator, the
        // sequence moves on to its next entry.
        while (HostMultiplexer.Animator == animators[i] && HostMultiplexer.Animator.IsPlaying) {
          yield return null;
        }
        i++;
      }
    }

    IEnumerator UpdateIdleAsync() {
      while (true) {
        // Idle is only started once nothing is playing, so it never cuts off an in, out or named
        // animation.
        if (State == HostController.HostStates.Idle && !HostMultiplexer.Animator.IsPlaying) {
          HostMultiplexer.Play(Idle, 0);
        }

        yield return null;
      }
    }

    #endregion

  }
}
