/*
 * A pooled music note. OnDepool activates it, picks a random note mesh and resets its time and
 * scale. ShootMusicNote then places it and gives it a random-speed velocity. Update moves it each
 * frame with separate x and y damping and scales it along half a sine wave over Duration. At
 * Duration the note returns itself to the pool of its parent MusicNoteEmitterManager, and OnRepool
 * deactivates it. MusicNotePool is the pool type the manager finds.
 */
using System;
using UnityEngine;

using MelvoRo;
using TalveLio;

namespace Robots.MusicActivity {
  public class MusicNoteObject : MonoBehaviour, IComponentPoolElement {
    [SerializeField, Range(0.01f, 0.9f)]
    float m_MinSpawnSpeed;
    float MinSpawnSpeed {
      get {
        return m_MinSpawnSpeed;
      }
    }

    [SerializeField, Range(0.01f, 0.9f)]
    float m_MaxSpawnSpeed;
    float MaxSpawnSpeed {
      get {
        return m_MaxSpawnSpeed;
      }
    }

    [SerializeField, Range(0.01f, 0.99f)]
    float m_SpeedDamperX = 0.9f;
    float SpeedDamperX {
      get {
        return m_SpeedDamperX;
      }
    }

    [SerializeField, Range(0.01f, 0.99f)]
    float m_SpeedDamperY = 0.9f;
    float SpeedDamperY {
      get {
        return m_SpeedDamperY;
      }
    }

    [SerializeField, Range(0.3f, 2f)]
    float m_Duration;
    float Duration {
      get {
        return m_Duration;
      }
    }


    [SerializeField, Range(0.05f, 1f)]
    float m_MinScale;
    float MinScale {
      get {
        return m_MinScale;
      }
    }

    [NonSerialized]
    Transform m_Transform;
    public Transform Transform {
      get {
        m_Transform = m_Transform ?? GetComponent<Transform>();
        return m_Transform;
      }
    }

    [NonSerialized]
    int m_AmountOfPossibleNotes = -1;

    int AmountOfPossibleNotes {
      get {
        if (m_AmountOfPossibleNotes < 0) {

          // Counts MeshAnimationSource children, including inactive ones, minus one, and caches
          // the result. Four sources give 3.
          m_AmountOfPossibleNotes = MeshAnimatorMultiplexer.GetComponentsInChildren<MeshAnimationSource>(true).Length - 1;
        }
        return m_AmountOfPossibleNotes;
      }
    }

    Vector3 Velocity { 
      get;
      set; 
    }

    float CurrentTime {
      get;
      set;
    }

    [NonSerialized]
    MusicNoteEmitterManager m_MusicNoteEmittorManager;
    MusicNoteEmitterManager MusicNoteEmittorManager {
      get {
        m_MusicNoteEmittorManager = m_MusicNoteEmittorManager ?? GetComponentInParent<MusicNoteEmitterManager>();
        return m_MusicNoteEmittorManager;
      }
    }

    [NonSerialized]
    MeshAnimatorMultiplexer m_MeshAnimatorMultiplexer;
    MeshAnimatorMultiplexer MeshAnimatorMultiplexer {
      get {
        m_MeshAnimatorMultiplexer = m_MeshAnimatorMultiplexer ?? GetComponentInChildren<MeshAnimatorMultiplexer>();
        return m_MeshAnimatorMultiplexer;
      }
    }

    #region IComponentPoolElement implementation
    public void OnDepool (IComponentPool pool)
    {
      gameObject.SetActive(true);

      //Setup note form mesh
      {
        // The integer Random.Range excludes its maximum, so a count of 3 yields Note_0 to Note_2.
        MeshAnimator anim = MeshAnimatorMultiplexer.GetAnimator("Note_" + UnityEngine.Random.Range(0, AmountOfPossibleNotes).ToString());
        MeshAnimatorMultiplexer.Play(anim);
        MeshAnimatorMultiplexer.Stop(anim);
      }

      CurrentTime = 0;

      // Matches the scale formula at time 0, where the sine is 0.
      Transform.localScale = new Vector3(MinScale, MinScale, 1);
    }

    public void OnRepool (IComponentPool pool)
    {
      gameObject.SetActive(false);
    }
    #endregion

    void Update() {
      //apply currect velocity
      Transform.position += Velocity;

      // Damping is applied per frame, not per second: with 0.9, a speed of 0.5 becomes 0.45 and
      // then 0.405.
      Velocity = new Vector3(Velocity.x * this.SpeedDamperX, Velocity.y * this.SpeedDamperY, 0);

      //apply scale
      this.CurrentTime += Time.deltaTime;

      // With MinScale 0.2 and Duration 1, t = 0.5 gives 1.0, while t = 0 or t = 1 gives 0.2.
      float scale = (Mathf.Sin(Mathf.PI * this.CurrentTime / this.Duration) * (1f - MinScale)) + MinScale;

      this.Transform.localScale = new Vector3(scale, scale, 1);

      if (this.CurrentTime >= this.Duration) {
        this.MusicNoteEmittorManager.MusicNotePool.Repool(this);
      }
    }

    public void ShootMusicNote(Vector3 position, Vector3 direction) {
      //apply position
      Transform.position = position;
      //apply velocity
      this.Velocity = direction.normalized * UnityEngine.Random.Range(MinSpawnSpeed, MaxSpawnSpeed);
    }
  }

  /// <summary>
  /// The pool type the emitter manager looks up in its children.
  /// </summary>
  public class MusicNotePool : AbstractComponentPool<MusicNoteObject> {
    
  }
}
