/*
 * Keeps spare torso skins as children of this object and hands them out in a queue. Init rotates
 * the queue to a random start and then deactivates the pool, which hides and freezes every pooled
 * skin. Depool moves the front skin out to the pool's parent, and Repool resets a returned skin
 * and parents it back under the pool.
 */
using CalterelTouch;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Robots.Robot
{
    public class TorsoSkinPool : MonoBehaviour
    {
        [SerializeField][Range(0, 10)] public int TouchPriority;

        public bool HasSkins { get { return Skins.Count > 0; } }

        public List<TorsoSkin> Skins
        {
            // Built on first access; Init touches it before deactivating, because inactive
            // children would not be found afterwards.
            get { return m_Skins = m_Skins ?? new List<TorsoSkin>(GetComponentsInChildren<TorsoSkin>()); }
        }

        public Transform Transform
        {
            get { return m_Transform = m_Transform ?? GetComponent<Transform>(); }
        }

        public void Init()
        {
            SetRandomFirstSkin();
            gameObject.SetActive(false);
        }

        public TorsoSkin Depool()
        {
            TorsoSkin ret = null;
            if (HasSkins)
            {
                ret = Skins[0];
                ret.TouchArea.Priority = TouchPriority;
                // Reparenting out of the inactive pool is what makes the skin active and visible
                // again.
                ret.Transform.SetParent(Transform.parent);
                Skins.Remove(ret);
            }
            return ret;
        }

        public void Repool(TorsoSkin skin)
        {
            // A skin already pooled is ignored, so repeated Repool calls do not duplicate it.
            if (!Skins.Contains(skin))
            {
                if (skin.DepthGroup)
                {
                    skin.DepthGroup.RemoveElement(skin);
                }
                Skins.Add(skin);
                // Detach first, because it restores scale and rotation only while the skin still
                // counts as attached.
                skin.Detach();
                skin.IsGravityEnabled = false;
                skin.ResetShapeMesh();
                skin.Transform.parent = Transform;
                skin.Transform.localPosition = Vector3.zero;
                skin.Transform.localRotation = Quaternion.identity;
                skin.Velocity = Vector2.zero;
            }
        }

        void SetRandomFirstSkin()
        {
            if (HasSkins)
            {
                // The shift is 0 to Count - 1; with four skins and shift 2, a, b, c, d becomes c,
                // d, a, b.
                var shift = UnityEngine.Random.Range(0, Skins.Count);
                var shifted = new List<TorsoSkin>();
                while (shifted.Count < shift)
                {
                    shifted.Add(Skins[0]);
                    Skins.RemoveAt(0);
                }
                Skins.AddRange(shifted);
            }
        }

        List<TorsoSkin> m_Skins;
        Transform m_Transform;
    }
}
