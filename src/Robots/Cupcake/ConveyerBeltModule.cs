/*
 * One conveyor belt segment that carries cupcakes. RegisterCupcake parents a cupcake to the
 * segment, so it moves with the segment, and shows the plate. UnregisterCupcake moves the cupcake
 * two levels up the hierarchy. EatCupcake, DiscardCupcakes and UpdatePosition pass the call on to
 * each cupcake in the attached list. That list is created on first use and is the only state these
 * calls share.
 */
using CalterelTouch;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Robots.Cupcake
{
    public class ConveyerBeltModule : MonoBehaviour
    {
        //------------------------------------------------------------------------------------------
        //---[Variables]----------------------------------------------------------------------------

        //-[Components]------------------------[
        [System.NonSerialized]
        private Transform                       m_Transform;
        //-------------------------------------]


        public Transform Transform
        {
            get {
                // The transform is fetched once and kept for later calls.
                m_Transform = m_Transform ?? GetComponent<Transform>();
                return m_Transform;
            }
        }

        public float ModuleSize
        {
            get {
                // Recomputed on every read from the renderer's world-space bounds, so scaling or
                // rotating the segment changes the result.
                return GetComponent<MeshRenderer>().bounds.size.x;
            }
        }

        [System.NonSerialized]
        private Transform m_CupcakeSpawnPos;
        public Transform CupcakeSpawnPos
        {
            get
            {
                // If no child has Find_CupcakeSpawnPos, GetComponentInChildren returns null and
                // the chained GetComponent throws a NullReferenceException.
                return m_CupcakeSpawnPos ?? (m_CupcakeSpawnPos = GetComponentInChildren<Find_CupcakeSpawnPos>().GetComponent<Transform>());
            }
        }


        [System.NonSerialized]
        private List<Cupcake> m_AttachedCupcakes;
        private List<Cupcake> AttachedCupcakes
        {
            get
            {
                return m_AttachedCupcakes ?? (m_AttachedCupcakes = new List<Cupcake>());
            }
            set
            {
                m_AttachedCupcakes = value;
            }
        }

        public bool HasCupcakes
        {
            get
            {
                return AttachedCupcakes.Count > 0;
            }
        }
        public float HorizonFloorHeight
        {
            get
            {
                // Fixed local height that Cupcake.Update_Hop snaps a landing cupcake to.
                return 0.5f;
            }
        }

        [SerializeField]
        private GameObject m_PlateAsset;
        public GameObject PlateAsset
        {
            get
            {
                return m_PlateAsset;
            }
        }

        public void RegisterCupcake(Cupcake cupcake)
        {
            AttachedCupcakes.Add(cupcake);
            cupcake.Transform.parent = Transform;
            // Only the local z is forced, to -0.01, and x and y stay as they were after
            // reparenting. A caller that sets a world position afterwards, as InitializeCupcake
            // does, replaces this z.
            cupcake.Transform.localPosition = new Vector3(cupcake.Transform.localPosition.x, cupcake.Transform.localPosition.y, -0.01f);

            PlateAsset.SetActive(true);
        }

        public void UnregisterCupcake(Cupcake cupcake)
        {
            AttachedCupcakes.Remove(cupcake);
            // Reparents to the segment's grandparent rather than its parent.
            cupcake.Transform.parent = Transform.parent.parent;
        }

        public void EatCupcake()
        {
            foreach (Cupcake cupcake in AttachedCupcakes)
            {
                cupcake.EatCupcake();
            }
        }

        public void DiscardCupcakes()
        {
            // The loop runs over a copy because RepoolCupcake leads to OnRepool, which calls
            // UnregisterCupcake and removes the cupcake from AttachedCupcakes. Looping over the
            // live list would change it during enumeration and throw.
            Cupcake[] cupcakeRefClone = new Cupcake[AttachedCupcakes.Count];
            AttachedCupcakes.CopyTo(cupcakeRefClone);
            foreach (Cupcake cupcake in cupcakeRefClone)
            {
                cupcake.RepoolCupcake();
            }
        }

        public void UpdatePosition()
        {
            foreach (Cupcake cupcake in AttachedCupcakes)
            {
                cupcake.UpdatePosition();
            }
        }
    }
}
