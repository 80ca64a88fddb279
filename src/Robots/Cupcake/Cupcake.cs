/*
 * A pooled cupcake that sits on a belt module, can be grabbed and dragged, and is smashed or
 * eaten. The manager depools it, OnDepool resets frosting, touch and smash state, and
 * InitializeCupcake attaches it to a module and shows the variant at the given index. A user grab
 * leaves crumbs of the same variant on the module, detaches the cupcake and starts
 * Update_Detached, which follows the finger. After release the cupcake falls under gravity.
 * Releasing over the robot head explodes it; otherwise it explodes and is repooled when it lands
 * on a belt collider while falling, or is repooled once it drops below y = -5. EnableSmashable and
 * DisableSmashable switch the touch area, collider, sequencer and IsSmashCupcake together.
 */
using Robots.Robot;
using MelvoRo;
using CalterelTouch;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Robots.Cupcake
{
    public class Cupcake : Robots.Robot.SequencerTrigger, TalveLio.IComponentPoolElement
    {
        //------------------------------------------------------------------------------------------
        //---[Variables]----------------------------------------------------------------------------

        //[Editor]-----------------------------[
        [SerializeField]
        private float m_DragSpeedScaler = 0.1f;
        /// <summary>
        /// Radius of every circle cast this class uses to find belt and head colliders.
        /// </summary>
        [SerializeField]
        private float m_Radius = 0.1f;
        /// <summary>
        /// Added to Velocity once per coroutine frame, without deltaTime scaling, so how fast it
        /// falls depends on the frame rate.
        /// </summary>
        [SerializeField]
        private Vector3 m_Gravity = new Vector3(0f, -0.01f, 0f);
        [SerializeField]
        private float m_DestroyCupcakeTapDelay = 0.1f;
        /// <summary>
        /// Base chance that a grab turns the cupcake into a smash cupcake. SmashProbabilityAdded
        /// raises it on each failed roll.
        /// </summary>
        [SerializeField, Range(0f, 1f)]
        private float m_SmashCupcakeProbability = 0.25f;
        /// <summary>
        /// Minimum limb EndVelocity magnitude at which a dragged limb smashes the cupcake in
        /// OnLimbEnter.
        /// </summary>
        [SerializeField, Range(0.05f, 0.5f)]
        private float m_SmashCupcakeLimbSpeed = 0.35f;

        [SerializeField]
        private GameObject m_CupcakeExplodePrefab;
        //-------------------------------------]
        
        //-[Components]------------------------[
        [System.NonSerialized]
        private ParticleSystem m_CupcakeExplode;

        [System.NonSerialized]
        private MeshAnimatorMultiplexer m_CurrentCupcakeMultiplexer;
        [System.NonSerialized]
        private MeshAnimatorMultiplexer[] m_CupcakesMultiplexers;
        
        [System.NonSerialized]
        private CupcakeManager          m_CupcakeManager;

        [System.NonSerialized]
        private Frost                   m_Frost;

        [System.NonSerialized]
        private Transform               m_FrostPosCupcakeOn;
        [System.NonSerialized]
        private Transform               m_FrostPosCupcakeOff;

        [System.NonSerialized]
        private VerticalSquishEffect    m_VerticalSquishEffect;

        [System.NonSerialized]
        private CupcakeSpotController   m_CupcakeSpotController;

        [System.NonSerialized]
        private ParticleEmitterManager m_ParticleEmitterManager;

        [System.NonSerialized]
        private RobotFaceReactionManager m_RobotFaceReactionManager;

        [System.NonSerialized]
        private Collider2D m_Collider;

        /// <summary>
        /// A cached value of 0 means the variants have not been counted yet.
        /// </summary>
        [System.NonSerialized]
        private int m_AmountOfWierdCupcakePossibilitiesAmount;

        [System.NonSerialized]
        private ConveyerBelt            m_ConveyerBelt;

        [System.NonSerialized]
        private List<Transform>         m_CrumsSprinkleStickPositions;

        [System.NonSerialized]
        private JalteTra.AudioSet              m_AudioSet;
        //-------------------------------------]
        
        public int CupcakeVariationsAmount { get { return CupcakesMultiplexers.Length; } }

        public CupcakeManager CupcakeManager
        {
            get
            {
                return m_CupcakeManager ?? (m_CupcakeManager = GetComponentInParent<CupcakeManager>());
            }
        }
        /// <summary>
        /// Displacement applied each frame. Update_Detached adds it to the world position, and
        /// Update_Hop adds it to the local position.
        /// </summary>
        private Vector3 Velocity { get; set; }
        private MeshAnimatorMultiplexer[] CupcakesMultiplexers
        {
            get
            {
                // Includes inactive children, because InitializeCupcake deactivates every variant
                // except the chosen one.
                return m_CupcakesMultiplexers ?? (m_CupcakesMultiplexers = GetComponentsInChildren<MeshAnimatorMultiplexer>(true));
            }
        }
        private MeshAnimatorMultiplexer CurrentCupcakeMultiplexer
        {
            get
            {
                // On first read, if nothing was assigned, a random variant is picked.
                // InitializeCupcake overwrites the pick with its index. With no variants,
                // Random.Range(0, 0) returns 0 and the index throws.
                return m_CurrentCupcakeMultiplexer ?? (m_CurrentCupcakeMultiplexer = CupcakesMultiplexers[UnityEngine.Random.Range(0, CupcakesMultiplexers.Length)]);
            }
            set
            {
                m_CurrentCupcakeMultiplexer = value;
            }
        }

        private ConveyerBeltModule ConveyerBeltModuleRef { get; set; }

        private CalterelTouch.Touch TouchRef { get; set; }

        private Vector3 Gravity
        {
            get
            {
                return m_Gravity;
            }
        }

        private float    Radius
        {
            get
            {
                return m_Radius;
            }
        }

        private float DragSpeedScaler { get { return m_DragSpeedScaler; } }

        private Frost Frost
        {
            get
            {
                return m_Frost ?? (m_Frost = GetComponentInChildren<Frost>(true));
            }
        }

        private Transform FrostPosCupcakeOn
        {
            get
            {
                return m_FrostPosCupcakeOn ?? (m_FrostPosCupcakeOn = GetComponentInChildren<Find_FrostPosCupcakeON>().Transform);
            }
        }
        private Transform FrostPosCupcakeOff
        {
            get
            {
                return m_FrostPosCupcakeOff ?? (m_FrostPosCupcakeOff = GetComponentInChildren<Find_FrostPosCupcakeOFF>().Transform);
            }
        }

        public VerticalSquishEffect SquishEffect
        {
            get
            {
                return m_VerticalSquishEffect ?? (m_VerticalSquishEffect = GetComponentInChildren<VerticalSquishEffect>());
            }
        }

        public CupcakeSpotController CupcakeSpotController
        {
            get
            {
                return m_CupcakeSpotController ?? (m_CupcakeSpotController = GetComponentInParent<CupcakeSpotController>());
            }
        }

        private float DestroyCupcakeTapDelay { get { return m_DestroyCupcakeTapDelay; } }
        private float TouchBeginTime { get; set; }

        private Color CurrentCupcakeColor
        {
            get
            {
                // Tint of the current variant, used for the explosion particles.
                return CurrentCupcakeMultiplexer.GetComponent<Find_CupcakeColor>().Color;
            }
        }
        private ParticleEmitterManager ParticleEmitterManager
        {
            get
            {
                return m_ParticleEmitterManager ?? (m_ParticleEmitterManager = GetComponentInParent<ParticleEmitterManager>());
            }
        }


        private Collider2D Collider
        {
            get
            {
                return m_Collider ?? (m_Collider = GetComponent<Collider2D>());
            }
        }

        public RobotFaceReactionManager RobotFaceReactionManager
        {
            get
            {
                return m_RobotFaceReactionManager ?? (m_RobotFaceReactionManager = GetComponentInParent<RobotFaceReactionManager>());
            }
        }

        /// <summary>
        /// Amount of weird Cupcakes into "Crums", "Full" or "Eaten" folders
        /// </summary>
        public int AmountOfWierdCupcakePossibilitiesAmount
        {
            get
            {
                // Recounted while the cache is 0 or less. A cupcake with no Find_WierdCupcake
                // children therefore recounts on every read and returns 0.
                if (m_AmountOfWierdCupcakePossibilitiesAmount <= 0)
                {
                    m_AmountOfWierdCupcakePossibilitiesAmount = GetComponentsInChildren<Find_WierdCupcake>(true).Length;
                }
                return m_AmountOfWierdCupcakePossibilitiesAmount;
            }
        }

        private ConveyerBelt ConveyerBelt
        {
            get
            {
                // Taken from the manager, so a cupcake outside a CupcakeManager hierarchy fails
                // here.
                return m_ConveyerBelt ?? (m_ConveyerBelt = this.CupcakeManager.ConveyerBelt);
            }
        }

        private JalteTra.AudioSet AudioSet
        {
            get
            {
                return m_AudioSet ?? (m_AudioSet = GetComponent<JalteTra.AudioSet>());
            }
        }

        private bool Hopping { get; set; }

        private float SmashCupcakeProbability { get { return m_SmashCupcakeProbability; } }
        /// <summary>
        /// True once the cupcake has rolled as a smash cupcake or has been made unsmashable. It
        /// blocks rerolling in OnUserTouchBegin and is cleared only by EnableSmashable.
        /// </summary>
        private bool IsSmashCupcake { get; set; }

        private List<Transform> CrumsSprinkleStickPositions
        {
            get
            {
                // Built once from every Find_SprinkleStickPosition child, including inactive ones.
                // EatCupcake hands this list to the frost for the crumbs state.
                if (m_CrumsSprinkleStickPositions == null)
                {
                    m_CrumsSprinkleStickPositions = new List<Transform>();

                    Find_SprinkleStickPosition[] sprinklePositions = GetComponentsInChildren<Find_SprinkleStickPosition>(true);
                    foreach (Find_SprinkleStickPosition stickPos in sprinklePositions)
                    {
                        m_CrumsSprinkleStickPositions.Add(stickPos.Transform);
                    }
                }
                return m_CrumsSprinkleStickPositions;
            }
        }

        /// <summary>
        /// Grows by 0.2 per failed smash roll and resets on success or depool. With the default
        /// 0.25, the thresholds are 0.25, 0.45, 0.65, 0.85 and then 1.05, so the fifth grab always
        /// succeeds.
        /// </summary>
        private float SmashProbabilityAdded { get; set; }

        private float SmashCupcakeLimbSpeed { get { return m_SmashCupcakeLimbSpeed; } }

        /// <summary>
        /// Variant index, reused so the crumbs left on the belt on grab match this cupcake.
        /// </summary>
        private int LastCupcakeIndexConfigUsed { get; set; }

        /// <summary>
        /// World-space offset from the finger, scaled to 70% of the grab distance.
        /// </summary>
        private Vector3 GrabOffset { get; set; }
        
        /// <summary>
        /// Non-null while Update_Detached runs. ExplodeCupcake uses it to tell a dragged or falling
        /// cupcake from one on the belt.
        /// </summary>
        private Coroutine UpdateDetachedRef { get; set; }

        //------------------------------------------------------------------------------------------
        //---[Cupcake Pool Element]-----------------------------------------------------------------

        public void OnDepool(TalveLio.IComponentPool pool)
        {
            // Activation comes first so the frost setup below runs on an active object.
            gameObject.SetActive(true);

            this.Frost.Transform.position = this.FrostPosCupcakeOn.position;
            this.Frost.ActivateStickiness();

            // Links the cupcake's and the frost's squish effects to each other, in both
            // directions.
            this.Frost.SquishEffect.PreviousSquishy = this.SquishEffect;
            this.Frost.Cupcake = this;
            this.Frost.ResetAvailableSprinklePosition();
            this.SquishEffect.NextSquishy = this.Frost.SquishEffect;
            TouchArea.enabled = true;

            // Resets the touch bounds to one frosting layer.
            UpdateCollisionSize(1);
            EnableSmashable();
            SmashProbabilityAdded = 0f;
        }
        public void OnRepool(TalveLio.IComponentPool pool)
        {
            // Runs ForceRelease and disables touch and collider before the object is deactivated.
            DisableSmashable();

            gameObject.SetActive(false);

            Velocity = Vector3.zero;

            // Does nothing if the cupcake already left its module on grab.
            DetachFromConveyerBeltModule();
            Transform.parent = this.CupcakeManager.CupcakePool.Transform;
            SquishEffect.ResetToUnactive();

            TouchRef = null;
        }

        public void InitializeCupcake(ConveyerBeltModule conveyerBeltModule, int cupcakeIndex)
        {
            LastCupcakeIndexConfigUsed = cupcakeIndex;

            AttachToConveyerBeltModule(conveyerBeltModule);
            // Attaching first parents the cupcake to the module. Setting the world position
            // afterwards puts it 0.1 below the spawn point, with the spawn point's z.
            Transform.position = conveyerBeltModule.CupcakeSpawnPos.position - new Vector3(0f, 0.1f, 0f);
            // Disable all cupcaces
            foreach (MeshAnimatorMultiplexer cupcakeMultiplexer in CupcakesMultiplexers)
            {
                cupcakeMultiplexer.gameObject.SetActive(false);
            }

            // cupcakeIndex must be in [0, CupcakeVariationsAmount), or the array index throws.
            CurrentCupcakeMultiplexer = CupcakesMultiplexers[cupcakeIndex];

            CurrentCupcakeMultiplexer.gameObject.SetActive(true);
            CurrentCupcakeMultiplexer.Play(CurrentCupcakeMultiplexer.GetAnimator("Full"));
            
            // Frost position and collider radius come from the chosen variant's
            // FrostingCollisionConfig.
            FrostingCollisionConfig frostConfig = CurrentCupcakeMultiplexer.GetComponentInChildren<FrostingCollisionConfig>();
            this.Frost.Transform.position = frostConfig.Transform.position;
            this.Frost.Collider.radius = frostConfig.Radius;
            
            this.Frost.ConfigSprinkleStickPositions(CurrentCupcakeMultiplexer.GetComponentInChildren<Find_SprinkleStickPositionsConfig>(true).SprinklePositions);
            
            this.Frost.gameObject.SetActive(true);
        }

        //------------------------------------------------------------------------------------------
        //---[Cupcake]------------------------------------------------------------------------------
        
        private void AttachToConveyerBeltModule(ConveyerBeltModule conveyerBeltModule)
        {
            ConveyerBeltModuleRef = conveyerBeltModule;
            ConveyerBeltModuleRef.RegisterCupcake(this);
        }

        private void DetachFromConveyerBeltModule()
        {
            if (ConveyerBeltModuleRef != null)
            {
                ConveyerBeltModuleRef.UnregisterCupcake(this);
                ConveyerBeltModuleRef = null;
            }
        }

        /// <summary>
        /// Switches to the "Crums" state: the crumbs animation, only the first frosting kept, crumb
        /// sprinkle positions, frost moved to the off position, and smashing disabled. The module,
        /// ExplodeCupcake and the manager's crumbs placement all call it.
        /// </summary>
        public void EatCupcake()
        {
            if (CurrentCupcakeMultiplexer != null) { 
                CurrentCupcakeMultiplexer.Play(CurrentCupcakeMultiplexer.GetAnimator("Crums"));

                this.Frost.DetachAndRepoolAllExceptFirst();
            }

            this.Frost.ConfigSprinkleStickPositions(CrumsSprinkleStickPositions);
            this.Frost.Transform.position = this.FrostPosCupcakeOff.position;
            
            UpdateCollisionSize(1);
            DisableSmashable();
        }
        public void RepoolCupcake()
        {
            // The touch is released before the cupcake goes back to the pool.
            ForceRelease();

            this.CupcakeManager.CupcakePool.Repool(this);

            // Extra frostings are detached after the cupcake is repooled.
            this.Frost.DetachAndRepoolAllExceptFirst();
        }

        public void UpdatePosition()
        {
            this.Frost.UpdatePosition();
        }


        //------------------------------------------------------------------------------------------
        //---[Coroutines]---------------------------------------------------------------------------
        private void StartUpdateDetached()
        {
            // Stops any running Update_Detached before starting a new one, so only one runs at a
            // time.
            if (UpdateDetachedRef != null)
            {
                StopCoroutine(UpdateDetachedRef);
            }
            UpdateDetachedRef = StartCoroutine(Update_Detached());
        }
        private void StopUpdateDetached()
        {
            if (UpdateDetachedRef != null)
            {
                StopCoroutine(UpdateDetachedRef);
                UpdateDetachedRef = null;
            }
        }
        
        //------------------------------------------------------------------------------------------
        //---[Robot Callbacks]----------------------------------------------------------------------

        protected override void OnUserTouchBegin()
        {
            TouchRef = this.Touch;

            // Finger position in world space, later moved to the cupcake's z so the offset stays
            // in the xy plane.
            GrabOffset = this.CupcakeSpotController.Camera.ScreenToWorldPoint((Vector3)TouchRef.Position);
            GrabOffset = new Vector3(GrabOffset.x, GrabOffset.y, this.Transform.position.z); 
            // Example: cupcake at (0,1) and touch at (0.5,1.2) give (-0.35,-0.14), so the drag
            // target stays slightly down and to the left of the finger.
            GrabOffset = (this.Transform.position - GrabOffset) * 0.7f;

            // Must run before DetachFromConveyerBeltModule, which clears ConveyerBeltModuleRef.
            // The crumbs of this variant take the cupcake's place on the same module.
            this.ConveyerBelt.AddCrumsToConveyerBeltModule(ConveyerBeltModuleRef, LastCupcakeIndexConfigUsed);
            DetachFromConveyerBeltModule();

            RobotFaceReactionManager.Look(Transform, true);
            
            StartUpdateDetached();
            
            // Rolls only while the cupcake is not yet a smash cupcake. A success enables the
            // sequencer and resets the bonus.
            if ( !IsSmashCupcake && (UnityEngine.Random.value <= SmashCupcakeProbability + SmashProbabilityAdded) )
            {
                IsSequencerEnabled = true;
                IsSmashCupcake = true;
                SmashProbabilityAdded = 0f;
            }
            else
            {

                // A failed roll keeps the sequencer on only for a cupcake that is already a smash
                // cupcake, and raises the next roll's chance.
                IsSequencerEnabled = IsSmashCupcake;
                SmashProbabilityAdded += 0.2f;
            }

            TouchBeginTime = Time.time;
        }

        protected override void OnUserTouchEnd()
        {
            // Face locks are released before the active check, so they are freed even for a
            // cupcake that was repooled while held.
            RobotFaceReactionManager.ReleaseReactionLock();
            RobotFaceReactionManager.ReleaseLockedLookAt();
            
            if (gameObject.activeInHierarchy == false)
                return;

            // With TouchRef cleared, Update_Detached switches from following the finger to
            // falling.
            TouchRef = null;
            
            if (CheckIfOverRobotHead())
            {
                ExplodeCupcake();

                RobotFaceReactionManager.React_EatCupcake(Transform);
            }
            else
            {
                // A cupcake released away from the head can't be touched or smashed again while it
                // falls.
                TouchArea.enabled = false;
                IsSequencerEnabled = false;
                IsSmashCupcake = true;
                Collider.enabled = false;
            }
        }

        protected override void OnRobotTouchBegin(Robots.Robot.RoboLimb limb)
        {
            base.OnRobotTouchBegin(limb);
            ExplodeCupcake();
        }
        protected override void OnRobotTouchEnd(Robots.Robot.RoboLimb limb)
        {
            base.OnRobotTouchEnd(limb);
        }

        protected override void OnLimbEnter(RoboLimb limb)
        {
            // && binds tighter than ||. The limb triggers if it is a target, or if it is being
            // dragged and its EndVelocity magnitude exceeds SmashCupcakeLimbSpeed. At 0.35, a
            // dragged limb at 0.4 smashes and one at 0.3 doesn't.
            if (IsLimbTarget(limb) || limb.Dragger.Touch != null && limb.Mover.EndVelocity.magnitude > SmashCupcakeLimbSpeed)
            {
                OnRobotTouchBegin(limb);
            }
        }
        protected override void OnLimbExit(RoboLimb limb)
        {
            if (IsLimbTarget(limb))
            {
                OnRobotTouchEnd(limb);
            }
        }

        //------------------------------------------------------------------------------------------
        //---[Update]-------------------------------------------------------------------------------
        private IEnumerator Update_Hop()
        {
            // A hop: an upward kick of 0.15, then gravity each frame in local space, until it
            // lands on a belt collider while moving down.
            Hopping = true;

            Velocity = new Vector3(Velocity.x, 0.15f, 0f);
            while (true)
            {
                Velocity += Gravity;
                Transform.localPosition += Velocity;

                // No distance is given, so the cast reports colliders that overlap the circle or
                // lie anywhere above it along +y.
                RaycastHit2D[] hits = Physics2D.CircleCastAll(Transform.position, Radius, Vector2.up);
                foreach (RaycastHit2D hit in hits)
                {
                    if (hit.collider != null && ConveyerBelt.AllConveyorBeltModuleColliders.Contains(hit.collider))
                    {
                        if (Velocity.y < 0f)
                        {
                            ConveyerBeltModule conveyerBeltModule = hit.collider.GetComponent<ConveyerBeltModule>();
                            // Lands at the module's floor height, with z -0.2. The bounce strength
                            // is the landing speed.
                            Transform.localPosition = new Vector3(Transform.localPosition.x, conveyerBeltModule.HorizonFloorHeight, -0.2f);
                            SquishEffect.Bounce(false, Velocity.magnitude);
                            Velocity = Vector3.zero;

                            AudioSet.Play("Audio_Bounce");

                            Hopping = false;

                            StopCoroutine("Update_Hop");

                            yield return null;
                        }
                    }
                }

                yield return null;
            }
        }

        private IEnumerator Update_Detached()
        {
            // The reaction is locked for the whole drag. OnUserTouchEnd releases it.
            RobotFaceReactionManager.React_CupcakeGrabbed(Transform);
            RobotFaceReactionManager.LockReaction();

            // Flattened to z = 0 while detached.
            Transform.position = new Vector3(Transform.position.x, Transform.position.y, 0f);
            while (true)
            {
                if (TouchRef == null)
                {
                    // Falling keeps the last drag velocity and adds gravity each frame. With the
                    // default -0.01, the downward speed grows by 0.01 per frame.
                    Velocity += Gravity;
                    Transform.position += Velocity;

                    RaycastHit2D[] hits = Physics2D.CircleCastAll(Transform.position, Radius, Vector2.up);
                    foreach (RaycastHit2D hit in hits)
                    {
                        if (hit.collider != null && ConveyerBelt.AllConveyorBeltModuleColliders.Contains(hit.collider))
                        {
                            // Hitting the belt while falling smashes the cupcake and returns it to
                            // the pool. The loop is stopped first, so ExplodeCupcake leaves the
                            // repool to this branch.
                            if (Velocity.y < 0f)
                            {
                                StopUpdateDetached();
                                ExplodeCupcake();
                                RepoolCupcake();
                                yield return null;
                            }
                        }
                    }
                    // Fall-out limit: a cupcake that misses the belt is repooled once it is below
                    // y = -5.
                    if (Transform.position.y < -5f)
                    {
                        RepoolCupcake();
                        StopUpdateDetached();
                    }
                }
                else
                {
                    // Each frame covers DragSpeedScaler of the gap to the finger target. At 0.1, a
                    // 1-unit gap closes by 0.1, then 0.09, and so on, which eases the cupcake
                    // toward the finger.
                    Velocity = CalterelTouch.CameraUtils.TouchToWorldPoint(TouchRef, this.CupcakeSpotController.CameraTransform) - Transform.position + GrabOffset;
                    Velocity = new Vector3(Velocity.x, Velocity.y, 0f);
                    Velocity *= DragSpeedScaler;

                    Transform.position += Velocity;
                }

                // The frost follows the cupcake every frame, whether it is dragged or falling.
                this.Frost.UpdatePosition();


                yield return null;
            }
        }

        //------------------------------------------------------------------------------------------
        //---[Action Methods]-----------------------------------------------------------------------
        private bool CheckIfOverRobotHead()
        {
            RaycastHit2D[] hits = Physics2D.CircleCastAll(Transform.position, Radius, Vector2.up);
            foreach (RaycastHit2D hit in hits)
            {
                // Counts as over the head when a hit collider's parent has a Head component.
                if (hit.collider != null && hit.collider.transform.parent != null && hit.collider.transform.parent.GetComponent<Head>() != null)
                {
                    return true;
                }
            }

            return false;
        }

        private void ExplodeCupcake()
        {
            // Clearing TouchRef stops any drag from steering the cupcake.
            TouchRef = null;
            
            DisableSmashable();

            SquishEffect.BouncePropagateNoDelay(1f, false);

            SmashParticles();

            // The frosting cascade is detached, then the frost is made sticky and its sprinkle
            // positions reset, before EatCupcake switches it to the crumbs layout.
            Frost.DetachFrostingCascadeNext();
            this.Frost.ActivateStickiness();
            this.Frost.ResetAvailableSprinklePosition();

            EatCupcake();

            this.RobotFaceReactionManager.React_SmashCupcake(Transform);

            this.CupcakeManager.EmitSound_SmashCupcake();

            // A cupcake on the belt stays as crumbs. One whose detached coroutine is still running
            // is stopped and returned to the pool.
            if (UpdateDetachedRef != null)
            {
                UpdateDetachedRef = null;
                // Stops every coroutine on this behaviour, not only Update_Detached.
                base.StopAllCoroutines();
                RepoolCupcake();
            }
        }

        private void SmashParticles()
        {
            // Emits 30 particles tinted with the variant color.
            ParticleEmitterManager.EmitParticles(ParticleType.CupcakeExplode, Transform.position, 30, CurrentCupcakeColor);
        }

        public void UpdateCollisionSize(int size)
        {
            // Height is size × Frost.VerticalTouchAreaSize + 0.5. The center sits at half that
            // height, so the area starts at local y 0. For example, 0.4 and size 1 give a height
            // of 0.9 spanning 0 to 0.9.
            Vector3 boundsSize = new Vector3(TouchArea.Bounds.size.x, size * Frost.VerticalTouchAreaSize + 0.5f, TouchArea.Bounds.size.z);
            TouchArea.Bounds = new Bounds(new Vector3(0f, boundsSize.y / 2, 0f), boundsSize);
        }

        /// <summary>
        /// Turns on touch, sequencer and collider, and clears IsSmashCupcake so the next grab can
        /// roll for a smash.
        /// </summary>
        public void EnableSmashable()
        {
            TouchArea.enabled = true;
            IsSequencerEnabled = true;
            IsSmashCupcake = false;
            Collider.enabled = true;
        }
        private void DisableSmashable()
        {
            // The current touch is released first, so a held cupcake is let go before touch is
            // disabled.
            ForceRelease();
            TouchArea.enabled = false;
            IsSequencerEnabled = false;
            IsSmashCupcake = true;
            Collider.enabled = false;
        }
    }
}
