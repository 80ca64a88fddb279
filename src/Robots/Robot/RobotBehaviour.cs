/*
 * Base for robot behaviours, with empty update and deactivation hooks. Overrides of OnActivate
 * must call it for TimeSinceActivated to count from activation.
 */
using UnityEngine;

namespace Robots.Robot
{
	public class RobotBehaviour : MonoBehaviour
 	{
        #region Properties
 		public float TimeActivated { get; private set; }
 		public float TimeSinceActivated { get {
				// Reads 0 while the behaviour's own object is switched off.
				return gameObject.activeSelf ? Time.time - TimeActivated : 0;
			} }
        #endregion

        #region Fields
        private RoboPuppet m_Robot;
        #endregion

        #region Methods
        public virtual void ApplyUpdate() {
 
 		}
 
 		public virtual void OnActivate() {
			TimeActivated = Time.time;
		}
 
 		public virtual void OnDeactivate() {
			
		}
 
 		protected RoboPuppet Robot { get {
				m_Robot = m_Robot ?? GetComponentInParent<RoboPuppet>();
				return m_Robot;
			}}
        #endregion
    }
}
