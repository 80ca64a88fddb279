/*
 * Serves as the base for limb behaviours: it finds the RoboLimb on the same GameObject on first
 * use and exposes that limb's observer and sibling controllers. ApplyUpdate does nothing here, and
 * subclasses override it with their per-update work.
 */
using UnityEngine;

namespace Robots.Robot
{
    public class LimbController : MonoBehaviour
    {
        public virtual void ApplyUpdate()
        {
        }

        protected RoboLimb Limb
        {
            get {
                // Cached once found; while it is still null, each access retries GetComponent.
                m_Limb = m_Limb ?? this.GetComponent<RoboLimb>();
                return m_Limb;
            }
        }

        protected ILimbObserver Observer
        {
            get {
                return Limb.Observer;
            }
        }

        protected LimbDragger Dragger
        {
            get {
                return Limb.Dragger;
            }
        }

        protected LimbDangler Dangler
        {
            get {
                return Limb.Dangler;
            }
        }

        protected LimbSequencer Sequencer
        {
            get {
                return Limb.Sequencer;
            }
        }

        protected LimbTriggerer Triggerer
        {
            get {
                return Limb.Triggerer;
            }
        }

        protected LimbRestorer Restorer
        {
            get {
                return Limb.Restorer;
            }
        }

        protected LimbMover Mover
        {
            get {
                return Limb.Mover;
            }
        }

        protected LimbResolver Resolver
        {
            get {
                return Limb.Resolver;
            }
        }

        private RoboLimb m_Limb;
    }
}
