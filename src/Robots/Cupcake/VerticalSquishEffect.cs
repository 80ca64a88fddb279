/*
 * Springs an object's x scale with a spring value and its y scale with the reciprocal, so x times
 * y stays 1. Instances link into a chain through PreviousSquishy and NextSquishy. Bounce passes 90
 * percent of its force to one neighbour after m_PropagateSquishDelay. BouncePropagateNoDelay sends
 * the whole wave through the chain in a single call. Detach and ResetToUnactive unlink the
 * instance, and the reset also stops a pending hand-off and settles the motion.
 */
using UnityEngine;
using System.Collections;

namespace Robots.Cupcake
{
    public class VerticalSquishEffect : MonoBehaviour
    {
        // private variables
        [System.NonSerialized]
        Transform m_Transform;


        [Range(0.01f, 1.0f)]
        [SerializeField]
        float m_ForceStrength = 0.05f;


        [Range(0.01f, 0.95f)]
        [SerializeField]
        float m_Damping = 0.3f;

        [SerializeField]
        float m_PropagateSquishDelay = 0.015f;

        [System.NonSerialized]
        float m_CurrentValue = 1.0f;

        [System.NonSerialized]
        float m_TargetValue = 1.0f;

        //------------
        // Properties
        //------------

        public Transform Transform
        {
            get { return m_Transform = m_Transform ?? GetComponent<Transform>(); }
        }

        public VerticalSquishEffect PreviousSquishy { get; set; }
        public VerticalSquishEffect NextSquishy { get; set; }

        public float Damping
        {
            get
            {
                return m_Damping;
            }
        }
        float Velocity { get; set; }

        float CurrentValue
        {
            get
            {
                return m_CurrentValue;
            }
            set
            {
                m_CurrentValue = value;
            }
        }

        float TargetValue
        {
            get
            {
                return m_TargetValue;
            }
            set
            {
                m_TargetValue = value;
            }
        }
        float ForceToBeApplied { get; set; }

        Coroutine PropagateBounceDelayRef { get; set; }

        void Update()
        {
            // Worked example with defaults after a force of 0.5 at rest: the next frame the
            // velocity is 0.35 and the value 1.35, giving a scale of (1.35, 0.741). At a value of
            // 0 the y scale becomes infinite.
            Velocity *= (1.0f - m_Damping);
            Velocity += m_ForceStrength * (TargetValue - CurrentValue);
            CurrentValue += Velocity;

            float x = CurrentValue;
            float y = 1.0f / CurrentValue;

            Transform.localScale = new Vector3(x, y, 1.0f);
        }

        public void ResetToUnactive()
        {
            // Only the most recently started hand-off coroutine is tracked and stopped here.
            if (PropagateBounceDelayRef != null)
            {
                StopCoroutine(PropagateBounceDelayRef);
                PropagateBounceDelayRef = null;
            }

            NextSquishy = null;
            PreviousSquishy = null;
            Velocity = 0.0f;

            // The value is set to TargetValue rather than a fixed 1, with zero velocity, so the
            // object starts at rest.
            CurrentValue = TargetValue;
        }

        /// <summary>
        /// Unlinks only. A running wobble or pending coroutine keeps going, but a pending hand-off
        /// then finds no neighbour and stops.
        /// </summary>
        public void Detach()
        {
            NextSquishy = null;
            PreviousSquishy = null;
        }

        public void Bounce(bool previous, float force)
        {
            // The stored force is read when the delay ends, so a second bounce in the meantime
            // changes what the neighbour receives.
            ForceToBeApplied = force;
            AddBounceForce(ForceToBeApplied);
            PropagateBounceDelayRef = StartCoroutine(PropagateBounceDelay(previous));
        }

        /// <summary>
        /// The calls recurse through the chain in the same frame, so every linked instance gets its
        /// share at once. Example: a force of 1 gives this instance 1, the next 0.9, and the one
        /// after 0.81. No coroutine is started, and any pending one is left alone.
        /// </summary>
        public void BouncePropagateNoDelay(float force, bool previous)
        {
            ForceToBeApplied = force;
            AddBounceForce(ForceToBeApplied);

            if(previous && PreviousSquishy != null)
            {
                PreviousSquishy.BouncePropagateNoDelay(ForceToBeApplied * 0.9f, previous);
            }
            else if(!previous && NextSquishy != null)
            {
                NextSquishy.BouncePropagateNoDelay(ForceToBeApplied * 0.9f, previous);
            }
        }

        /// <summary>
        /// Sets the spring value directly and keeps the current velocity; the next Update springs
        /// back from here. A value of 0 makes the y scale infinite.
        /// </summary>
        public void SetCurrentBounceState(float currentBounceValue)
        {
            CurrentValue = currentBounceValue;
        }

        void PropagatedBounce(float force, bool previous)
        {
            ForceToBeApplied = force;
            AddBounceForce(force);
            PropagateBounceDelayRef = StartCoroutine(PropagateBounceDelay(previous));
        }

        //-----------------
        // Private Methods
        //-----------------

        void AddBounceForce(float force)
        {
            Velocity += force;
        }

        IEnumerator PropagateBounceDelay(bool previous)
        {
            // The direction stays fixed for the whole wave, and the wave ends at the first missing
            // link.
            yield return new WaitForSeconds(m_PropagateSquishDelay);

            if (previous && PreviousSquishy != null)
            {
                PreviousSquishy.PropagatedBounce(ForceToBeApplied * 0.9f, previous);
            }
            else if (!previous && NextSquishy != null)
            {
                NextSquishy.PropagatedBounce(ForceToBeApplied * 0.9f, previous);
            }
        }
    }
}
