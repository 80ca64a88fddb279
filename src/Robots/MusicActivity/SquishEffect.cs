/*
 * Spring-driven squash and stretch that keeps the scale product at 1, with the stretched axis
 * chosen in the Inspector and an optional clamp on velocity. Instances chain through
 * PreviousSquishy and NextSquishy. After m_PropagateSquishDelay, Bounce passes
 * PropagateForcePercent of its force on in one direction, and each receiving instance repeats the
 * step.
 */
using UnityEngine;
using System.Collections;

namespace Robots.MusicActivity
{
    public class SquishEffect : MonoBehaviour
    {
        [SerializeField]
        SquishAxis m_SquishAxis;

        [SerializeField]
        bool m_LimitVelocity;

        // private variables
        [System.NonSerialized]
        Transform m_Transform;

        [SerializeField]
        float m_VelocityLimit = 1.0f;

        [Range(0.01f, 1.0f)]
        [SerializeField]
        float m_ForceStrength = 0.05f;


        [Range(0.01f, 0.95f)]
        [SerializeField]
        float m_Damping = 0.3f;

        [SerializeField]
        float m_PropagateSquishDelay = 0.015f;

        /// <summary>
        /// This private field has no SerializeField, so Unity does not save it, and every instance
        /// starts at 0.9.
        /// </summary>
        [Range(0.0f, 1.0f)]
        float m_PropagateForcePercent = 0.9f;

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

        public SquishEffect PreviousSquishy { get; set; }
        public SquishEffect NextSquishy { get; set; }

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

        float PropagateForcePercent
        {
            get
            {
                return m_PropagateForcePercent;
            }
            set
            {
                m_PropagateForcePercent = value;
            }
        }


        float ForceToBeApplied { get; set; }

        SquishAxis SquishAxis
        {
            get
            {
                return m_SquishAxis;
            }
        }

        Coroutine PropagateBounceDelayRef { get; set; }

        float VelocityLimit
        {
            get
            {
                return m_VelocityLimit;
            }
        }

        bool LimitVelocity
        {
            get
            {
                return m_LimitVelocity;
            }
        }

        void Update()
        {
            Velocity *= (1.0f - m_Damping);
            Velocity += m_ForceStrength * (TargetValue - CurrentValue);
            CurrentValue += Velocity;

            float stretch = CurrentValue;
            float squash = 1.0f / CurrentValue;

            // Only SquishAxis.x stretches along x; any other value stretches along y. Example: a
            // value of 1.25 gives (1.25, 0.8) on x, and (0.8, 1.25) otherwise.
            if (SquishAxis.Equals(SquishAxis.x))
            {
                Transform.localScale = new Vector3(stretch, squash, 1.0f);
            }
            else
            {
                Transform.localScale = new Vector3(squash, stretch, 1.0f);
            }
        }

        /// <summary>
        /// Only the last started hand-off is stopped. The value returns to 1 and the velocity to
        /// zero, and TargetValue is left as it is.
        /// </summary>
        public void ResetToUnactive()
        {
            if (PropagateBounceDelayRef != null)
            {
                StopCoroutine(PropagateBounceDelayRef);
                PropagateBounceDelayRef = null;
            }

            NextSquishy = null;
            PreviousSquishy = null;
            Velocity = 0.0f;
            CurrentValue = 1.0f;
        }

        public void Bounce(bool previous, float force)
        {
            // The unclamped force is stored and passed on, so neighbours receive
            // PropagateForcePercent of the requested force even when this instance's velocity was
            // clamped.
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

            // The clamp applies only when a force is added; the spring step in Update can still
            // carry the velocity past the limit. Example with a limit of 1: a velocity of 0.8 plus
            // a force of 0.5 gives 1.3, which is cut to 1.0, and −1.3 becomes −1.0.
            if (LimitVelocity)
            {
                if (Velocity > VelocityLimit)
                {
                    Velocity = VelocityLimit;
                }
                else if (Velocity < -VelocityLimit)
                {
                    Velocity = -VelocityLimit;
                }
            }
        }

        IEnumerator PropagateBounceDelay(bool previous)
        {
            // The direction stays fixed for the whole wave. A force of 1 gives the neighbours 0.9,
            // then 0.81, at the default percent.
            yield return new WaitForSeconds(m_PropagateSquishDelay);

            if (previous && PreviousSquishy != null)
            {
                PreviousSquishy.PropagatedBounce(ForceToBeApplied * PropagateForcePercent, previous);
            }
            else if (!previous && NextSquishy != null)
            {
                NextSquishy.PropagatedBounce(ForceToBeApplied * PropagateForcePercent, previous);
            }
        }
    }
}
