using System.Collections.Generic;
using UnityEngine;

namespace TalveLio
{
    /// <summary>
    /// Keeps its elements as children and stacks them in z, the most recently added in front
    /// (toward the camera, along -z), a small step apart.
    /// </summary>
    public class DepthGroup : MonoBehaviour
    {
        #region Properties

        public Transform Transform
        {
            get { return m_Transform ?? (m_Transform = GetComponent<Transform>()); }
        }

        List<IDepthGroupElement> Elements
        {
            get { return m_Elements ?? (m_Elements = new List<IDepthGroupElement>()); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Takes the element from the group it was in (this one too, so adding again brings it to
        /// the front), parents it here keeping its world pose, and puts it in front.
        /// </summary>
        public void AddElement(IDepthGroupElement element)
        {
            if (element.DepthGroup)
            {
                element.DepthGroup.RemoveElement(element);
            }
            element.DepthGroup = this;
            Elements.Add(element);
            element.Transform.parent = Transform;
            ApplyDepths();
        }

        /// <summary>
        /// Leaves the element's parent to the caller, which moves it elsewhere next.
        /// </summary>
        public void RemoveElement(IDepthGroupElement element)
        {
            Elements.Remove(element);
            element.DepthGroup = null;
            ApplyDepths();
        }

        /// <summary>
        /// The oldest element sits at the group's z, each later one a step nearer the camera:
        /// three elements get local z 0, -0.05 and -0.1.
        /// </summary>
        void ApplyDepths()
        {
            for (int i = 0; i < Elements.Count; i++)
            {
                Transform elementTransform = Elements[i].Transform;
                Vector3 localPosition = elementTransform.localPosition;
                localPosition.z = -i * Step;
                elementTransform.localPosition = localPosition;
            }
        }

        #endregion

        #region Fields

        const float Step = 0.05f;

        List<IDepthGroupElement> m_Elements;
        Transform m_Transform;

        #endregion
    }
}
