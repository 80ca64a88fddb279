/*
 * Owns the cupcake pool and fills belt modules. AddCupcakeToConveyerBeltModule depools a cupcake
 * for an empty module and picks a normal or weird variant. AddCupcakeCrumsToConveyerBeltModule
 * places an eaten copy of a given variant. Variant indices hold the normal cupcakes first and the
 * weird ones at the end. AddedCupcakesAmount, counted across both methods, decides when a weird
 * cupcake may appear.
 */
using System;
using UnityEngine;

namespace Robots.Cupcake
{
    public class CupcakeManager : MonoBehaviour
    {
        //------------------------------------------------------------------------------------------
        //---[Variables]----------------------------------------------------------------------------

        //-[Components]------------------------[
        [System.NonSerialized]
        private Transform               m_Transform;
        //-------------------------------------]

        public Transform Transform
        {
            get {
                m_Transform = m_Transform ?? GetComponent<Transform>();
                return m_Transform;
            }
        }

        [System.NonSerialized]
        private CupcakePool m_CupcakePool;
        public CupcakePool CupcakePool
        {
            get
            {
                return m_CupcakePool ?? (m_CupcakePool = this.GetComponentInChildren<CupcakePool>());
            }
        }


        [System.NonSerialized]
        private MeshRenderer m_SplatRenderer;
        private MeshRenderer SplatRenderer
        {
            get
            {
                // Searches the whole scene once. Without a Find_SplatRenderer, the chained call
                // throws a NullReferenceException.
                return m_SplatRenderer ?? (m_SplatRenderer = FindObjectOfType<Find_SplatRenderer>().GetComponent<MeshRenderer>());
            }
        }


        [System.NonSerialized]
        private RobotFaceReactionManager m_RobotFaceReactionManager;
        public RobotFaceReactionManager RobotFaceReactionManager
        {
            get
            {
                return m_RobotFaceReactionManager ?? (m_RobotFaceReactionManager = GetComponentInParent<RobotFaceReactionManager>());
            }
        }

        [System.NonSerialized]
        private ConveyerBelt m_ConveyerBelt;
        public ConveyerBelt ConveyerBelt
        {
            get
            {
                return m_ConveyerBelt ?? (m_ConveyerBelt = this.GetComponentInChildren<ConveyerBelt>());
            }
        }

        [System.NonSerialized]
        private JalteTra.AudioSet              m_AudioSet;
        private JalteTra.AudioSet              AudioSet
        {
            get
            {
                return m_AudioSet ?? (m_AudioSet = GetComponent<JalteTra.AudioSet>());
            }
        }

        [SerializeField]
        private int m_TryWierdCupcakeCount = 4;

        [SerializeField, Range(0f, 1f)]
        private float m_ProbabilityOfWierdCupcake = 0.25f;
        private float ProbabilityOfWierdCupcake
        {
            // Returns the threshold a roll must reach, not the chance itself. A stored 0.25 gives
            // 0.75, so Random.Range(0,1) >= 0.75 succeeds about 25% of the time.
            get { return 1f - m_ProbabilityOfWierdCupcake; }
        }
        /// <summary>
        /// Cupcakes added since the last weird one. Crumbs placements count too.
        /// </summary>
        private int AddedCupcakesAmount { get; set; }
        private int TryWierdCupcakeCount { get { return m_TryWierdCupcakeCount; } }

        public void AddCupcakeToConveyerBeltModule(ConveyerBeltModule conveyerBeltModule)
        {
            // One cupcake per module: an occupied module gets nothing, and no cupcake is depooled.
            if (conveyerBeltModule.HasCupcakes)
                return;

            Cupcake cupcake = this.CupcakePool.Depool();

            // Example: 10 variations with 3 weird ones gives firstWeirdCupcakeIndex 7 and
            // lastCupcakeIndex 9. Weird picks come from 7–9, normal picks from 0–6.
            int firstWeirdCupcakeIndex = cupcake.CupcakeVariationsAmount - cupcake.AmountOfWierdCupcakePossibilitiesAmount;
            int lastCupcakeIndex = cupcake.CupcakeVariationsAmount - 1;
            // With TryWierdCupcakeCount 4, at least four cupcakes must have been added since the
            // last reset before the roll can happen.
            if (AddedCupcakesAmount >= TryWierdCupcakeCount && UnityEngine.Random.Range(0f, 1f) >= ProbabilityOfWierdCupcake)
            {
                AddedCupcakesAmount = 0;
                // The int overload of Random.Range excludes its maximum, so one past
                // lastCupcakeIndex is passed to let the last weird variation be picked too.
                cupcake.InitializeCupcake(conveyerBeltModule, UnityEngine.Random.Range(firstWeirdCupcakeIndex, lastCupcakeIndex + 1));
                this.RobotFaceReactionManager.React_NewWierdCupcake(cupcake.Transform);
            }
            else
            {
                cupcake.InitializeCupcake(conveyerBeltModule, UnityEngine.Random.Range(0, firstWeirdCupcakeIndex));
                this.RobotFaceReactionManager.React_NewCupcake(cupcake.Transform);
            }
            
            // Incremented after the reset as well, so the count is 1 right after a weird cupcake.
            ++AddedCupcakesAmount;
        }

        public void AddCupcakeCrumsToConveyerBeltModule(ConveyerBeltModule conveyerBeltModule, int cupcakeIndex)
        {
            Cupcake cupcake = this.CupcakePool.Depool();

            cupcake.InitializeCupcake(conveyerBeltModule, cupcakeIndex);
            // Initializes the variant as full, then switches it straight to crumbs.
            cupcake.EatCupcake();

            this.RobotFaceReactionManager.React_NewWierdCupcake(cupcake.Transform);
            
            ++AddedCupcakesAmount;
        }

        public void EmitSound_SmashCupcake()
        {
            AudioSet.Play("Audio_CupcakeSmash");
        }
    }
}
