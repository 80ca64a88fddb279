/*
 * Holds the two materials applied to a skin's pattern and shape renderers.
 */
using CalterelTouch;
using UnityEngine;

namespace Robots.Robot
{
    public class TorsoSkinMaterialSet : MonoBehaviour
    {
        [SerializeField] public Material PatternMaterial;
        [SerializeField] public Material ShapeMaterial;
    }
}
