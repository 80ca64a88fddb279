/*
 * Plays each audio clip attached to the animator's current frame, through AudioManager at this
 * object's transform and at volume 0.2. This happens on every frame jump and when playback starts;
 * stopping plays nothing.
 */
using JalteTra;
using MelvoRo;
using UnityEngine;

namespace Robots.Robot
{
	public class TorsoAudioAnimationObserver : MonoBehaviour, IMeshAnimatorObserver
	{
        // Callback for animation changes
        public void OnMeshAnimatorJump(MeshAnimator animator)
        {
            // The frame lookup runs only when an animation is assigned, and it indexes Frames by
            // CurrentIndex.
            if (animator.Animation)
            {
                foreach (AudioClip clip in animator.Animation.Frames[animator.CurrentIndex].AudioClips)
                {
                    AudioPlayer player = AudioManager.Instance.Play(clip, GetComponent<Transform>());
                    player.Volume = 0.2f;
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
