/*
 * Takes a note from the MusicNotePool found in its children and launches it from a position along
 * a direction; the note returns itself to this pool later.
 */
using UnityEngine;

namespace Robots.MusicActivity {
  public class MusicNoteEmitterManager : MonoBehaviour {
    MusicNotePool m_MusicNotePool;
    public MusicNotePool MusicNotePool {
      get {
        m_MusicNotePool = m_MusicNotePool ?? GetComponentInChildren<MusicNotePool>();
        return m_MusicNotePool;
      }
    }

    public void EmitMusicNote(Vector3 atPosition, Vector3 shootDirection) {
      MusicNoteObject noteObject = MusicNotePool.Depool();

      noteObject.ShootMusicNote(atPosition, shootDirection);
    }
  }
}
