/*
 * Keeps one of the robot's child behaviours active at a time. At Start every behaviour found below
 * is switched off and the first in hierarchy order is switched on. After that, behaviours are
 * changed by type or by object name. ApplyUpdate forwards only to the active one, and callers must
 * invoke it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Robots.Robot
{
	public class RobotBehaviourController : MonoBehaviour
	{
		#region Properties
		public RobotBehaviour ActiveBehaviour { get; protected set; }
		public List<RobotBehaviour> Behaviours { get {
				if(m_Behaviours == null)
					m_Behaviours = new List<RobotBehaviour>(GetComponentsInChildren<RobotBehaviour>());
				return m_Behaviours;
			}}
		public Dictionary<string, RobotBehaviour> BehavioursByName { get {
				if(m_BehavioursByName == null) {
					m_BehavioursByName = new Dictionary<string, RobotBehaviour>();
					foreach(RobotBehaviour behaviour in Behaviours) {
						// Keys are object names; of two behaviours with the same name, the first
						// stays and the other only logs a warning.
						if(m_BehavioursByName.ContainsKey(behaviour.name))
							Debug.LogWarning(string.Format("{0} already contains RobotBehaviour with the name {1}", this, behaviour.name), this);
						else
							m_BehavioursByName.Add(behaviour.name, behaviour);
					}
				}

				return m_BehavioursByName;
			}}
 		#endregion

		#region Fields
		private List<RobotBehaviour> m_Behaviours;
		private Dictionary<string, RobotBehaviour> m_BehavioursByName;
		#endregion

		#region Methods
		public void ApplyUpdate() {
			if(ActiveBehaviour)
				ActiveBehaviour.ApplyUpdate();
		}

		public RobotBehaviour GetBehaviour<T>() where T : RobotBehaviour {
			foreach(RobotBehaviour behaviour in Behaviours) {
				// Matches the exact type only, so a subclass of T is not returned.
				if(behaviour.GetType() == typeof(T))
					return behaviour;
			}

			return null;
		}

		public RobotBehaviour GetBehaviour(string name) {
			return BehavioursByName.ContainsKey(name) ? BehavioursByName[name] : null;
		}

		public void SetBehaviour<T>() where T : RobotBehaviour {
			RobotBehaviour behaviour = GetBehaviour<T>();
			if(behaviour)
				ActivateBehaviour(behaviour);
		}
 
 		public void SetBehaviour(string name) {
			RobotBehaviour behaviour = GetBehaviour(name);
			if(behaviour)
				ActivateBehaviour(behaviour);
		}

		public void ActivateFirstBehaviour() {
			if(Behaviours.Count > 0)
				ActivateBehaviour(Behaviours[0]);
		}
 
		private void Start() {
			Init();
		}
 
		private void Init() {
			foreach(RobotBehaviour behaviour in Behaviours)
				DeactivateBehaviour(behaviour);

			ActivateFirstBehaviour();
		}
 
 		private void ActivateBehaviour(RobotBehaviour behaviour) {
			// Reactivating the current behaviour switches it off and on again, restarting its
			// clock.
			if(ActiveBehaviour)
				DeactivateBehaviour(ActiveBehaviour);
 
			behaviour.gameObject.SetActive(true);
			behaviour.OnActivate();

			ActiveBehaviour = behaviour;
		}
 
		private void DeactivateBehaviour(RobotBehaviour behaviour) {
			behaviour.gameObject.SetActive(false);
			behaviour.OnDeactivate();
		}
        #endregion
    }
}
