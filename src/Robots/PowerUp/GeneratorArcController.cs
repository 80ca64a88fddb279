using UnityEngine;
using System.Collections.Generic;
using CalterelTouch;
using TalveLio;

namespace Robots.PowerUp {
        public class GeneratorArcController : MonoBehaviour
        {
                /// <summary>
                /// Higher values mean the power level changes faster.  0 means it never changes.
                /// 1 means it switches instantly.
                /// </summary>
                [Range(0, 1)] public float PowerLevelResponse;

                /// <summary>
                /// Current power level of the ray.  Smoothed to interpolate changes.
                /// </summary>
                public float PowerLevel {get; private set;}

                GeneratorArcRenderer m_ArcRenderer;

                Transform m_Transform;
                public Transform Transform
                {
                        get { return m_Transform ?? (m_Transform = GetComponent<Transform>()); }
                }


                public void UpdateArc(List<Vector2> points, float powerLevel)
                {
                        UpdatePowerLevel(powerLevel);
                        UpdateArcRenderer(points, PowerLevel);
                }

                GeneratorArcRenderer ArcRenderer
                {
                        get {
                                m_ArcRenderer = m_ArcRenderer ?? GetComponentInChildren<GeneratorArcRenderer>();
                                return m_ArcRenderer;
                        }
                }
                
                /// <summary>
                /// Eases PowerLevel toward the target each call.
                /// </summary>
                void UpdatePowerLevel(float target)
                {
                        float easeBoost = 2.0f;
                        // Falling is twice as fast as rising, up to an instant switch; with
                        // response 0.1, level 1 and target 0, one step lands at 0.8.
                        float response = target < PowerLevel ?
                                Mathf.Min(PowerLevelResponse * easeBoost, 1f) : PowerLevelResponse;
                        PowerLevel += response * (target - PowerLevel);
                }

                void UpdateArcRenderer(List<Vector2> points, float powerLevel)
                {
                        // Only the first two points are used, so at least two rods must exist.
                        ArcRenderer.UpdateArc(points[0], points[1], powerLevel);
                }
        }
}
