/*
 * Gives an object a springy squash and stretch: y scale follows a spring value and x scale its
 * reciprocal, so x times y stays 1. Instances link into a chain through PreviousSquishy and
 * NextSquishy. Bounce kicks one instance and, after m_PropagateSquishDelay, hands 90 percent of
 * the force to the neighbour in the chosen direction, which repeats the step. The wave therefore
 * weakens along the chain. ResetToUnactive stops a pending hand-off and unlinks the instance.
 */
using UnityEngine;
using System.Collections;

namespace Robots.Cupcake
{
    public class HorizontalSquishEffect : MonoBehaviour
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

        public HorizontalSquishEffect PreviousSquishy { get; set; }
        public HorizontalSquishEffect NextSquishy { get; set; }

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
            // Worked example with defaults after Bounce(0.5) at rest. Frame 1: velocity 0.5×0.7 =
            // 0.35, so the value is 1.35 and the scale is (0.741, 1.35). Frame 2: 0.245 +
            // 0.05×(1−1.35) = 0.2275, so the value is 1.5775. At a value of 0 the x scale becomes
            // infinite, and below 0 both axes flip.
            Velocity *= (1.0f - m_Damping);
            Velocity += m_ForceStrength * (TargetValue - CurrentValue);
            CurrentValue += Velocity;

            float scaleY = CurrentValue;
            float scaleX = 1.0f / CurrentValue;

            Transform.localScale = new Vector3(scaleX, scaleY, 1.0f);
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
            // The value is set back to 1 and the velocity to zero; TargetValue is left as it is.
            CurrentValue = 1.0f;
        }

        public void Bounce(bool previous, float force)
        {
            // The force is stored so the delayed coroutine can pass on 90 percent of it. A second
            // bounce before the delay ends replaces the stored value. Example: a force of 1 gives
            // the next neighbour 0.9 and the one after 0.81.
            ForceToBeApplied = force;
            AddBounceForce(ForceToBeApplied);
            PropagateBounceDelayRef = StartCoroutine(PropagateBounceDelay(previous));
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
            // The direction stays fixed for the whole wave: true walks only PreviousSquishy links
            // and false walks only NextSquishy links. The chain stops at the first missing link.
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
