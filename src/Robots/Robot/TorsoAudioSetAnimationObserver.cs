/*
 * Implements the mesh animator observer callbacks for a torso, reading the current frame's audio
 * clips and an AudioSet found among its children. Play is routed through the same jump handler,
 * and stop has no body.
 */
using JalteTra;
using MelvoRo;
using UnityEngine;

namespace Robots.Robot
{
	public class TorsoAudioSetAnimationObserver : MonoBehaviour, IMeshAnimatorObserver
	{
        // Audioset instance
        private AudioSet m_AudioSet;

        // Accessors //
        private AudioSet AudioSet
        {
            get
            {
                // GetComponentInChildren also searches this object itself and runs again while the
                // cached value is null.
                m_AudioSet = m_AudioSet ?? GetComponentInChildren<AudioSet>();
                return m_AudioSet;
            }
        }

        // Methods //

        // Callback for animation changes
        public void OnMeshAnimatorJump(MeshAnimator animator)
        {
            if (animator.Animation)
            {
                if (animator.Animation.Frames[animator.CurrentIndex].AudioClips.Length > 0 && AudioSet != null)
                {
                }
            }
        }
        
        // Callback for animation start
        public void OnMeshAnimatorPlay(MeshAnimator animator)
        {
            OnMeshAnimatorJump(animator);
        }
        
        // Callback for animation stop
        public void OnMeshAnimatorStop(MeshAnimator animator)
        {
            
        }
	}
}
