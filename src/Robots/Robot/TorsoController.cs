using UnityEngine;

namespace Robots.Robot
{
    /// <summary>
    /// Base for torso controllers; gives access to the sibling Torso and its other controllers,
    /// which must sit on the same object.
    /// </summary>
    public class TorsoController : MonoBehaviour
    {
        // Private //

        private Torso m_Torso;

        // Public Accessors //

        // The robot to which the torso pertains
        protected RoboPuppet Robot
        {
            get
            {
                return Torso.Robot;
            }
        }

        // The robot parent torso
        protected Torso Torso
        {
            get
            {
                // Found on the same object, not a parent, so a controller elsewhere gets null.
                m_Torso = m_Torso ?? GetComponent<Torso>();
                return m_Torso;
            }
        }

        // The dragger for the robot's torso
        protected TorsoDragger Dragger
        {
            get
            {
                return Torso.Dragger;
            }
        }

        // The restorer for the robot's torso
        protected TorsoRestorer Restorer
        {
            get
            {
                return Torso.Restorer;
            }
        }
        
        // The mover for the robot's torso
        protected TorsoMover Mover
        {
            get
            {
                return Torso.Mover;
            }
        }

        // Public Methods //

        public virtual void ApplyUpdate()
        {
            
        }
    }
}
