/*
 * Runs a tappable continue button through show, fire and hide states. A touch release only counts
 * while Showing. It then calls WillFireAction, plays a sound and bounces, and after short delays
 * runs FireAction, moves the world to NextSpot if one is set, and starts hiding. Hiding shrinks
 * the mesh every frame in Update until it is tiny, then deactivates it.
 */
using System;
using System.Collections;
using UnityEngine;
using TalsaVio;
using JalteTra;
using CalterelTouch;
using Touch = CalterelTouch.Touch;

namespace Robots.Core
{
    public class ContinueButton : MonoBehaviour, ITouchAreaObserver
    {
        public enum States
        {
            Showing, Fired, Hiding, Hidden
        }
        
        public Action WillFireAction;
        public Action FireAction;

        [SerializeField] public SpotType NextSpot = SpotType.Unknown;

        WorldController m_WorldController;
        TouchArea m_TouchArea;
        BounceScaleBehaviour m_BounceScaleBehaviour;
        Transform m_MeshContainer;
        AudioSet m_AudioSet;

        public WorldController WorldController
        {
            get
            {
                // Found by a scene-wide search. OnTouchUp checks whether it was found.
                m_WorldController = m_WorldController ?? UnityEngine.Object.FindObjectOfType<WorldController>();
                return m_WorldController;
            }
        }

        public States State { get; private set; }

        public TouchArea TouchArea
        {
            get
            {
                // Uses Unity's object truth test, so a destroyed component is looked up again.
                m_TouchArea = m_TouchArea ? m_TouchArea : GetComponentInChildren<TouchArea>();
                return m_TouchArea;
            }
        }

        public BounceScaleBehaviour Bounce
        {
            get
            {
                // Passing true also finds the component on inactive children.
                m_BounceScaleBehaviour = m_BounceScaleBehaviour ? m_BounceScaleBehaviour : GetComponentInChildren<BounceScaleBehaviour>(true);
                return m_BounceScaleBehaviour;
            }
        }

        Transform MeshContainer
        {
            get
            {
                // The first child holds the mesh that is scaled and hidden.
                m_MeshContainer = m_MeshContainer ?? GetComponent<Transform>().GetChild( 0 );
                return m_MeshContainer;
            }
        }

        AudioSet AudioSet
        {
            get
            {
                m_AudioSet = m_AudioSet ?? GetComponentInChildren<AudioSet>();
                return m_AudioSet;
            }
        }
        
        public void OnTouchCancelled(TouchArea touchArea, Touch touch) { }
        public void OnTouchDown(TouchArea touchArea, Touch touch) { }
        public void OnTouchEnter(TouchArea touchArea, Touch touch) { }
        public void OnTouchExit(TouchArea touchArea, Touch touch) { }
        /// <summary>
        /// Only the release acts; the other touch events are ignored.
        /// </summary>
        public void OnTouchUp(TouchArea touchArea, Touch touch) { OnTouchUp(); }

        void Start()
        {
            // Starts hidden, skipping the shrink animation.
            HideImmediate();
        }
        
        void Update()
        {
            RunHiding();
        }

        [ContextMenu("Show")]
        public void Show()
        {
            // Refused only in the short Fired window before hiding begins.
            if (State == States.Fired)
                return;
            
            // Restores full scale, since hiding shrank it.
            MeshContainer.localScale = Vector3.one;
            MeshContainer.gameObject.SetActive( true );
            TouchArea.enabled = true;
            Bounce.enabled = true;
            Bounce.Trigger();
            
            State = States.Showing;
        }

        [ContextMenu("Hide")]
        public void Hide()
        {
            TouchArea.enabled = false;
            Bounce.enabled = false;

            State = States.Hiding;
        }

        public void Fire()
        {
            // Runs the actions without the state check, sound, bounce or hiding that a tap gets.
            StartCoroutine( ActivateAfterDelay( 0f ) );
        }

        void OnTouchUp()
        {
            if( State != States.Showing )
            {
                return;
            }

            if( WorldController == null )
            {
                UnityEngine.Debug.LogWarning( "ContinueButton says: my WorldController is null.", this );
            }
            else
            {
                if( WillFireAction != null )
                {
                    WillFireAction();
                }
                
                if( AudioSet != null )
                {
                    AudioSet.Play( "Tapped" );
                }
                
                Bounce.Trigger();
                // Leaving Showing blocks repeat taps, and disabling the area stops further
                // touches.
                State = States.Fired;

                TouchArea.enabled = false;

                // The actions run 0.15 s after the tap and hiding starts at 0.25 s, so the bounce
                // shows before the shrink.
                StartCoroutine( ActivateAfterDelay( 0.15f ) );
                StartCoroutine( HideAfterDelay( 0.25f ) );
            }
        }

        void HideImmediate()
        {
            MeshContainer.gameObject.SetActive( false );
            Hide();
        }

        void RunHiding()
        {
            if( State == States.Hiding )
            {
                // Scales to 60% each frame, so from scale 1 it falls below 0.001 after 14 frames.
                MeshContainer.localScale *= 0.6f;

                // A mesh that is already inactive, as after HideImmediate, ends hiding at once.
                if( !MeshContainer.gameObject.activeInHierarchy || MeshContainer.localScale.x <= 0.001f )
                {
                    MeshContainer.gameObject.SetActive( false );
                    State = States.Hidden;
                }
            }
        }

        IEnumerator HideAfterDelay( float delay )
        {
            yield return new WaitForSeconds( delay );
            Hide();
        }
        
        IEnumerator ActivateAfterDelay( float delay )
        {
            yield return new WaitForSeconds( delay );
            
            if( FireAction != null )
            {
                FireAction();
            }
            
            // Unknown serves as "no destination".
            if( NextSpot != SpotType.Unknown )
            {
                WorldController.GoToSpot( NextSpot, true );
            }
        }
    }
}
