/*
 * Animates a looping conveyor belt made of identical modules that slides one module left or right
 * per step. Modules are cloned from a template child and parented under a belt line transform that
 * is eased along x. After each step, the module pushed off one end is moved to the other end and
 * the belt line returns to zero. Requests made while a step is rolling are queued up to a limit
 * and run in order. A CupcakeManager found in a parent supplies cupcakes and crumbs to modules,
 * and a coroutine keeps module positions updated between steps.
 */
using JalteTra;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Robots.Cupcake
{
    public class ConveyerBelt : MonoBehaviour
    {
        #region Fields

        [SerializeField] Transform m_BeltLine;
        /// <summary>
        /// Seconds per step, split 70% easing out and 30% settling back.
        /// </summary>
        [SerializeField] float m_RollNextItemDuration = 1f;
        [SerializeField] int m_MaximumQueue = 3;
        /// <summary>
        /// Number of modules built, which also sets the belt's span.
        /// </summary>
        [Range(6, 30), SerializeField] int m_BeltLength = 7;

        [NonSerialized] GameObject m_Prefab_ConveyerBeltModule;
        [NonSerialized] float m_ModuleSize;
        [NonSerialized] Transform m_Transform;
        [NonSerialized] List<ConveyerBeltModule> m_AssemblyModules;
        [NonSerialized] Vector3 m_MoveRightVector;
        [NonSerialized] Vector3 m_LineStartPosition;
        [NonSerialized] Vector3 m_LineEndPosition;
        /// <summary>
        /// Queued step directions, +1 or -1, in request order.
        /// </summary>
        [NonSerialized] List<int> m_QueueActions = new List<int>();
        [NonSerialized] CupcakeManager m_CupcakeManagerRef;
        [NonSerialized] List<Collider2D> m_AllConveyorBeltModuleColliders;
        [NonSerialized] AudioSet m_AudioSet;

        #endregion

        #region Properties

        /// <summary>
        /// True while fewer than m_MaximumQueue steps are waiting. With the default of 3, a fourth
        /// request made during a roll is dropped.
        /// </summary>
        public bool CanQueue {
            get { return m_MaximumQueue > QueueActions.Count; }
        }

        public int BeltLength {
            get { return m_BeltLength; }
        }

        /// <summary>
        /// The first ConveyerBeltModule found among the children is the template that
        /// InitializeAssemblyModules clones.
        /// </summary>
        public GameObject Prefab_ConveyerBeltModule {
            get {
                if (m_Prefab_ConveyerBeltModule == null) {
                    m_Prefab_ConveyerBeltModule = GetComponentInChildren<ConveyerBeltModule>().gameObject;
                }
                return m_Prefab_ConveyerBeltModule;
            }
        }

        public Transform Transform {
            get {
                m_Transform = m_Transform ?? GetComponent<Transform>();
                return m_Transform;
            }
        }

        public List<ConveyerBeltModule> AssemblyModules {
            get {
                if (m_AssemblyModules == null) {
                    InitializeAssemblyModules();
                }
                return m_AssemblyModules;
            }
        }

        public bool IsRolling {
            get;
            private set;
        }

        Transform BeltLine {
            get { return m_BeltLine; }
        }

        /// <summary>
        /// Cached with Vector3.zero meaning not yet computed, so a zero result would be recomputed
        /// on every call. BeltLength / 2 is integer division: with 7 modules of size 1, x is the
        /// belt line's local x minus 3. Z takes this object's world z.
        /// </summary>
        Vector3 LineStartPosition {
            get {
                if (m_LineStartPosition == Vector3.zero) {
                    m_LineStartPosition = BeltLine.localPosition + new Vector3(BeltLength / 2 * -ModuleSize, 0, Transform.position.z);
                }
                return m_LineStartPosition;
            }
        }

        /// <summary>
        /// The last slot, BeltLength - 1 module sizes past the start. With 7 modules of size 1,
        /// that is 6 units to the right.
        /// </summary>
        Vector3 LineEndPosition {
            get {
                if (m_LineEndPosition == Vector3.zero) {
                    m_LineEndPosition = LineStartPosition + new Vector3((BeltLength - 1) * ModuleSize, 0, 0);
                }
                return m_LineEndPosition;
            }
        }

        bool QueueActionsLeft {
            get { return m_QueueActions.Count > 0; }
        }

        List<int> QueueActions {
            get { return m_QueueActions; }
            set { m_QueueActions = value; }
        }

        /// <summary>
        /// Read from the template's ConveyerBeltModule, with 0 meaning not yet read.
        /// </summary>
        float ModuleSize {
            get {
                if (m_ModuleSize == 0) {
                    m_ModuleSize = Prefab_ConveyerBeltModule.GetComponent<ConveyerBeltModule>().ModuleSize;
                }

                return m_ModuleSize;
            }
        }

        Vector3 MoveRightVector {
            get {
                if (m_MoveRightVector == Vector3.zero) {
                    m_MoveRightVector = new Vector3(ModuleSize, 0f, 0f);
                }

                return m_MoveRightVector;
            }
        }

        CupcakeManager CupcakeManager {
            get {
                m_CupcakeManagerRef = m_CupcakeManagerRef ?? GetComponentInParent<CupcakeManager>();
                return m_CupcakeManagerRef;
            }
        }

        /// <summary>
        /// Built once. The modules are rotated in their list rather than recreated, so the same
        /// colliders stay valid.
        /// </summary>
        public List<Collider2D> AllConveyorBeltModuleColliders {
            get {
                if (m_AllConveyorBeltModuleColliders == null) {
                    m_AllConveyorBeltModuleColliders = new List<Collider2D>();
                    foreach (ConveyerBeltModule assemblyModule in AssemblyModules) {
                        m_AllConveyorBeltModuleColliders.Add(assemblyModule.GetComponent<Collider2D>());
                    }
                }
                return m_AllConveyorBeltModuleColliders;
            }
        }

        AudioSet AudioSet {
            get {
                m_AudioSet = m_AudioSet ?? GetComponent<AudioSet>();
                return m_AudioSet;
            }
        }

        #endregion

        #region MonoBehaviour

        void Start() {
            Initialize();
        }

        #endregion

        #region Public 

        /// <summary>
        /// Rolls right (+1) at once when idle. While a roll is running, the step is queued if there
        /// is room and ignored otherwise.
        /// </summary>
        public void NextItem() {
            if (IsRolling) {
                if (CanQueue) {
                    m_QueueActions.Add(1);
                }
            } else {
                IsRolling = true;
                StartCoroutine(Roll(1));
            }
        }

        /// <summary>
        /// Same as NextItem, but rolls left (-1).
        /// </summary>
        public void PreviousItem() {
            if (IsRolling) {
                if (CanQueue) {
                    m_QueueActions.Add(-1);
                }
            } else {
                IsRolling = true;
                StartCoroutine(Roll(-1));
            }
        }

        /// <summary>
        /// Runs at the end of each roll. It starts the oldest queued step and leaves IsRolling
        /// true, or clears IsRolling when the queue is empty.
        /// </summary>
        void CheckAndExecuteNextQueued() {
            if (this.QueueActionsLeft) {
                this.StartCoroutine(this.Roll(QueueActions[0]));
                this.QueueActions.RemoveAt(0);
            } else {
                this.IsRolling = false;
            }
        }

        /// <summary>
        /// Modules are reparented to this object first, so they keep their world positions while
        /// the belt line snaps back to zero, and are then reattached. Moving right, the last module
        /// goes to the start and to index 0, and cupcakes are discarded on it and on index Count/2
        /// + 1, which is 4 with 7 modules. Moving left, the first module is emptied and moved to
        /// the end.
        /// </summary>
        void UpdateAssemblyLineModules(bool lastMovedRight) {
            DetachFromParent();

            if (lastMovedRight) {
                ConveyerBeltModule lastModule = AssemblyModules[AssemblyModules.Count - 1];
                lastModule.Transform.localPosition = LineStartPosition;
                AssemblyModules.Remove(lastModule);
                AssemblyModules.Insert(0, lastModule);
                AssemblyModules[(AssemblyModules.Count / 2 + 1)].DiscardCupcakes();
                AssemblyModules[0].DiscardCupcakes();
            } else {
                ConveyerBeltModule firstModule = AssemblyModules[0];
                AssemblyModules[0].DiscardCupcakes();
                firstModule.Transform.localPosition = LineEndPosition;
                AssemblyModules.Remove(firstModule);
                AssemblyModules.Insert(AssemblyModules.Count, firstModule);
            }

            m_BeltLine.localPosition = Vector3.zero;

            AttachToParent();
        }

        public void AddCrumsToConveyerBeltModule(ConveyerBeltModule conveyerBeltModule, int cupcakeIndex) {
            this.CupcakeManager.AddCupcakeCrumsToConveyerBeltModule(conveyerBeltModule, cupcakeIndex);
        }

        #endregion

        #region Private

        void DetachFromParent() {
            for (int i = 0; i < AssemblyModules.Count; i++) {
                AssemblyModules[i].Transform.parent = this.Transform;
            }
        }

        void AttachToParent() {
            for (int i = 0; i < AssemblyModules.Count; i++) {
                AssemblyModules[i].Transform.parent = BeltLine;
            }
        }

        /// <summary>
        /// Stops UpdatePositions and updates positions by hand each frame, restarting it at the
        /// end. A cupcake is given to the module at index Count/2 - 2, which is 1 with 7 modules.
        /// The belt line eases to 105% of a module over 70% of the duration, then eases back 5%.
        /// With a duration of 1 and a size of 1 moving right, it reaches about 1.05 at 0.7 s and
        /// about 1.0 at 1 s.
        /// </summary>
        protected IEnumerator Roll(int direction) {
            this.StopCoroutine("UpdatePositions");
            this.CupcakeManager.AddCupcakeToConveyerBeltModule(AssemblyModules[AssemblyModules.Count / 2 - 2]);
            AudioSet.Play("Audio_NextItem");
            Vector3 moveVector = direction * MoveRightVector;
            float timeUp = this.m_RollNextItemDuration * 0.7f;
            float timeDown = this.m_RollNextItemDuration * 0.3f;
            float extraPercent = 1.05f;
            float extra = extraPercent - 1f;

            for (float i = 0; i < timeUp; i += TimeStep.Value) {
                BeltLine.localPosition = new Vector3(moveVector.x * extraPercent * Mathf.Sin(((i / timeUp) * Mathf.PI) * 0.5f), 0f, 0f);
                UpdateAllPositions();
                yield return null;
            }

            Vector3 endPosition = new Vector3(moveVector.x * extraPercent * Mathf.Sin(1f * Mathf.PI * 0.5f), 0f, 0f);
            for (float i = 0; i < timeDown; i += TimeStep.Value) {
                BeltLine.localPosition = endPosition - new Vector3(moveVector.x * extra * Mathf.Sin(((i / timeDown) * Mathf.PI) * 0.5f), 0f, 0f);
                UpdateAllPositions();
                yield return null;
            }

            // A positive x movement counts as moving right.
            UpdateAssemblyLineModules((moveVector.x > 0));
            CheckAndExecuteNextQueued();
            this.StartCoroutine("UpdatePositions");
        }

        IEnumerator UpdatePositions() {
            while (true) {
                UpdateAllPositions();
                yield return null;
            }
        }

        void UpdateAllPositions() {
            foreach (ConveyerBeltModule assemblyModule in AssemblyModules) {
                assemblyModule.UpdatePosition();
            }
        }

        /// <summary>
        /// Builds the modules only once. Each clone is placed one module size further along. This
        /// relies on LineStartPosition, evaluated first in the same expression, having cached
        /// m_ModuleSize through ModuleSize.
        /// </summary>
        void InitializeAssemblyModules() {
            if (m_AssemblyModules != null) {
                return;
            }

            m_AssemblyModules = new List<ConveyerBeltModule>();

            for (int i = 0; i < BeltLength; i++) {
                AssemblyModules.Add(Instantiate(Prefab_ConveyerBeltModule).GetComponent<ConveyerBeltModule>());
                AssemblyModules[i].Transform.parent = BeltLine;
                AssemblyModules[i].Transform.localPosition = LineStartPosition + new Vector3(m_ModuleSize * i, 0f, 0f);
                AssemblyModules[i].gameObject.name = "Tile_" + i.ToString();
            }
        }

        void Initialize() {
            InitializeAssemblyModules();
            StartCoroutine("UpdatePositions");
        }

        /// <summary>
        /// Replaces the queue with an empty list. A roll already running finishes, and IsRolling
        /// then turns false.
        /// </summary>
        public void ClearQueue() {
            QueueActions = new List<int>();
        }

        #endregion
    }
}
