/*
 * Picks the face shown on a robot head as the part moves through its lifecycle. Attaching to a
 * dispenser or a robot, detaching, release, discard, torso taps and sequencer triggers each choose
 * a face expression type and hand it to the face animator, but only if the face loader already
 * holds that expression. The first dispenser attach loads Idle asynchronously, then requests the
 * other configured expressions. While the head is detached it updates its own face each frame, and
 * ApplyProng also updates it. When an in-animation finishes with nothing queued and no
 * out-animation, the face falls back to Idle.
 */
using UnityEngine;

namespace Robots.Robot
{
    public class Head : Part
    {
        #region Editable Attributes

        /// <summary>
        /// Shown when the head attaches to a robot, and preloaded after the first dispenser attach.
        /// </summary>
        [SerializeField, Header("Face Expressions")] public FaceExpressionType AttachedExpressionType;
        [SerializeField] public FaceExpressionType DetachedExpressionType;
        [SerializeField] public FaceExpressionType DroppedExpressionType;
        /// <summary>
        /// One entry is picked at random on each torso tap, so the array must be non-empty. With
        /// zero entries the index is 0 and the lookup throws.
        /// </summary>
        [SerializeField] public FaceExpressionType[] TapTorsoExpressionTypes;
        /// <summary>
        /// One entry is picked at random when a sequencer trigger is entered, and it is applied
        /// with force.
        /// </summary>
        [SerializeField] public FaceExpressionType[] EnterTriggerExpressionTypes;

        #endregion

        #region Private Members

        private FaceAnimator m_FaceAnimator;
        private FaceLoader m_FaceLoader;
        private FaceLook m_FaceLook;
        private FaceMotionTracker m_FaceMotionTracker;

        #endregion

        #region Properties

        public FaceAnimator FaceAnimator
        {
            get
            {
                // Unity's bool test also treats a destroyed animator as missing, so the lookup and
                // subscription repeat for each newly found animator. If no FaceAnimator child
                // exists, the += throws.
                if (!m_FaceAnimator)
                {
                    m_FaceAnimator = this.GetComponentInChildren<FaceAnimator>();
                    m_FaceAnimator.OnInAnimationDidFinish += OnInAnimationDidFinish;
                }

                return m_FaceAnimator;
            }
        }

        public FaceExpressionType FaceExpressionType
        {
            // Reads what the animator is showing, which can differ from the last value set if that
            // set was skipped because the expression was not loaded.
            get { return this.FaceAnimator.Current.ExpressionType; }

            set { SetFaceExpressionType(value); }
        }

        public FaceLoader FaceLoader
        {
            get { return m_FaceLoader = m_FaceLoader ?? this.GetComponentInChildren<FaceLoader>(); }
        }

        public FaceLook FaceLook
        {
            get { return m_FaceLook = m_FaceLook ?? this.GetComponentInChildren<FaceLook>(); }
        }

        public FaceMotionTracker FaceMotionTracker
        {
            get { return m_FaceMotionTracker = m_FaceMotionTracker ?? this.GetComponentInChildren<FaceMotionTracker>(); }
        }

        #endregion

        #region Methods

        #region Public.API

        public override void ApplyProng(PartProng prong)
        {
            base.ApplyProng(prong);
            // Runs after the base prong handling on each call.
            UpdateFace();
        }

        public override void OnTapTorso()
        {
            base.OnTapTorso();

            // Null makes the head look forward rather than at a target.
            LookAt(null);
            SetFaceExpressionType(TapTorsoExpressionTypes, false);
        }

        public override void OnEnterTrigger(SequencerTrigger trigger)
        {
            base.OnEnterTrigger(trigger);
            SetFaceExpressionType(EnterTriggerExpressionTypes, true);
        }

        public void LookAt(Transform target)
        {
            if (target)
                this.FaceLook.LookAt(target, true);
            else
                this.FaceLook.LookForward(true);
        }

        public void SetFaceExpressionType(FaceExpressionType value)
        {
            SetFaceExpressionType(value, false);
        }

        public void SetFaceExpressionType(FaceExpressionType[] value, bool force)
        {
            // The int overload of Random.Range excludes its upper bound: with three entries the
            // index is 0, 1 or 2, each equally likely.
            SetFaceExpressionType(value[Random.Range(0, value.Length)], force);
        }

        public void SetFaceExpressionType(FaceExpressionType value, bool force)
        {
            // Requests for expressions that are not loaded yet are dropped, not queued; code that
            // must show an expression loads it first, as OnAttachToDispenser does for Idle.
            if (this.FaceLoader.IsLoaded(value))
            {
                // Force hard-resets the animator before the new expression is assigned.
                if (force) this.FaceAnimator.HardReset();

                this.FaceAnimator.Expression = this.FaceLoader.GetExpression(value);
            }
        }

        #endregion

        #region Private.Callbacks

        protected override void Update()
        {
            base.Update();
            // While detached the head updates its face itself each frame.
            if (!IsAttached) UpdateFace();
        }

        protected override void OnAttachToDispenser()
        {
            base.OnAttachToDispenser();

            // If the Idle expression is not loaded, load it before setting expression to Idle

            if (!this.FaceLoader.IsLoaded(FaceExpressionType.Idle))
            {
                // Declared as null first so the lambda can refer to itself and unsubscribe, making
                // it run a single time.
                System.Action<FaceLoader> completion = null;

                completion = loader =>
                {
                    // Runs on the first load-complete event raised after subscribing, whichever
                    // load that event reports.
                    this.FaceLoader.OnLoadComplete -= completion;

                    // First expression that a face will animate to after pop-up
                    // is the attached expression type - load this type as well
                    this.FaceLoader.Load(DroppedExpressionType);
                    // These loads are only requested here; the forced Idle below does not wait for
                    // them to finish.
                    this.FaceLoader.Load(AttachedExpressionType);
                    this.FaceLoader.Load(DetachedExpressionType);

                    SetFaceExpressionType(FaceExpressionType.Idle, true);
                };

                this.FaceLoader.OnLoadComplete += completion;
                this.FaceLoader.Load(FaceExpressionType.Idle);
            }

            else
                SetFaceExpressionType(FaceExpressionType.Idle, true);
        }

        protected override void OnAttachToRobot()
        {
            base.OnAttachToRobot();
            SetFaceExpressionType(AttachedExpressionType);
        }

        protected override void OnDetachFromRobot()
        {
            base.OnDetachFromRobot();
            SetFaceExpressionType(DetachedExpressionType);
        }

        protected override void OnRelease()
        {
            base.OnRelease();
            // Release with no robot counts as a drop, and the drop expression is forced.
            if (!AttachedRobot) SetFaceExpressionType(DroppedExpressionType, true);
        }

        protected override void OnDiscard()
        {
            base.OnDiscard();
            ResetFace();
        }

        private void OnInAnimationDidFinish(FaceAnimator animator)
        {
            // Unity's bool conversion: a missing next expression means nothing is queued.
            bool isQueueEmpty = !animator.Next;
            bool isTerminalAnimation = !animator.Current.HasAnimation(FaceExpressionAnimationType.Out);
            // Idle is set only when both hold. An expression that has an Out animation, or one
            // that is followed by a queued expression, is left alone.
            if (isQueueEmpty && isTerminalAnimation) SetFaceExpressionType(FaceExpressionType.Idle);
        }

        #endregion

        #region Private.Methods.Face

        private void UpdateFace()
        {
            // The animator updates before the look each time.
            this.FaceAnimator.OnUpdate();
            this.FaceLook.OnUpdate();
        }

        private void ResetFace()
        {
            this.FaceAnimator.HardReset();
        }

        #endregion

        #endregion
    }
}
