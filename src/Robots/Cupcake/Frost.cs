/*
 * Simulates one frosting drop: it falls, sticks onto the top of a frosting stack, and may later be
 * knocked off as a falling blob. Drops come from a FrostPool. OnDepool resets them,
 * EnableFrostDrop starts UpdateDropFalling, and CheckStick circle-casts every frame until it hits
 * another Frost. StickToFrost then links the two through PreviousFrost and NextFrost into a doubly
 * linked stack, whose layout UpdatePosition drives from the bottom up. Sticking disables the lower
 * frost's collider and enables the new one's, so later drops land on the top. Sprinkles register
 * on a frost and claim its stick positions. Detaching either repools the frosts above or launches
 * them as blobs that fall until repooled.
 */
using JalteTra;
using MelvoRo;
using TalveLio;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Robots.Cupcake
{
    public class Frost : MonoBehaviour, IComponentPoolElement
    {
        [SerializeField]
        private UnityEngine.Color[] m_FrostColors;

        [SerializeField]
        private float m_Radius = 0.35f;

        [SerializeField]
        private float m_VerticalTouchAreaSize = 0.25f;

        [SerializeField]
        private Vector3 m_Gravity = new Vector3(0, -0.01f, 0);

        /// <summary>
        /// Maximum stack length StickToFrost accepts, counted from the bottom frost inclusive.
        /// </summary>
        [SerializeField]
        private int m_StackLimit = 8;

        [SerializeField]
        private Transform m_BlobTransform;

        /// <summary>
        /// Its y value is the spacing between a stuck frost and the one below it, measured along
        /// the stack's bent axis.
        /// </summary>
        [SerializeField]
        private Vector3 m_StickedOffset = new Vector3(0, 0.2f, 0);

        /// <summary>
        /// Vertical band around ExitPosition in which a falling drop is stretched, as if still
        /// being pulled from the dispenser.
        /// </summary>
        [SerializeField]
        private float m_ExitStickinessDistance = 0.3f;

        /// <summary>
        /// Fraction of the remaining gap that UpdatePosition covers in one step for a stuck frost.
        /// Each frost stacked on another gets 0.08 less than the one below it.
        /// </summary>
        [System.NonSerialized]
        private float m_Inertia = 1.08f;

        [System.NonSerialized]
        private CircleCollider2D m_Collider;

        [System.NonSerialized]
        private Transform m_Transform;

        [System.NonSerialized]
        private FrostPool m_FrostPoolRef;

        [System.NonSerialized]
        private MeshAnimatorMultiplexer m_FrostMultiplexer;

        [System.NonSerialized]
        private MeshRenderer[] m_Renderers;

        [System.NonSerialized]
        private VerticalSquishEffect m_VerticalSquishEffect;

        [System.NonSerialized]
        private List<Sprinkle> m_Sprinkles;

        /// <summary>
        /// Static, so the color cycle is shared by every Frost instance instead of restarting for
        /// each drop.
        /// </summary>
        private static int m_LastColorUsedIndex;

        [System.NonSerialized]
        protected List<Transform> m_SprinkleStickPositions;

        [System.NonSerialized]
        private ParticleEmitterManager m_ParticleEmitterManager;

        [System.NonSerialized]
        private RobotFaceReactionManager m_RobotFaceReactionManager;

        [System.NonSerialized]
        private Vector3 m_ZOffset = new Vector3(0, 0, -0.01f);

        [System.NonSerialized]
        private AudioSetElementCollection m_Audio;

        /// <summary>
        /// Stick positions not yet claimed by a sprinkle; refilled from SprinkleStickPositions on
        /// depool and on detach.
        /// </summary>
        private List<Transform> m_CurrentAvailableSprinklePositions;

        /// <summary>
        /// World y below which a falling blob is repooled; drops use their own threshold of -5.
        /// </summary>
        private static float s_DestroyHeight = -15;


        #region Public Variables
        public Vector3 ZOffset
        {
            get
            {
                return m_ZOffset;
            }
        }

        /// <summary>
        /// The setter clamps to at least 0.4, so the 0.08 decrements (1.08, 1.0, 0.92 …) stop at
        /// 0.4 in deep stacks.
        /// </summary>
        public float Inertia
        {
            get
            {
                return m_Inertia;
            }

            set
            {
                if (value < 0.4f)
                {
                    m_Inertia = 0.4f;
                }
                else
                {
                    m_Inertia = value;
                }
            }
        }

        public Transform Transform
        {
            get
            {
                m_Transform = m_Transform ?? GetComponent<Transform>();
                return m_Transform;
            }
        }

        /// <summary>
        /// World-space displacement applied once per frame by the falling coroutines.
        /// </summary>
        private Vector3 Velocity { get; set; }

        private Vector3 Gravity
        {
            get
            {
                return m_Gravity;
            }
        }

        private float Radius
        {
            get
            {
                return m_Radius;
            }
        }

        /// <summary>
        /// PreviousFrost is the frost this one sits on; NextFrost is the one sitting on it.
        /// </summary>
        private Frost PreviousFrost { get; set; }

        private Frost NextFrost { get; set; }

        public CircleCollider2D Collider
        {
            get
            {
                m_Collider = m_Collider ?? GetComponent<CircleCollider2D>();
                return m_Collider;
            }
        }

        private Vector3 StickedOffset
        {
            get
            {
                return m_StickedOffset;
            }
        }

        /// <summary>
        /// Falls back to a FrostPool among the parents when none was assigned; DispenserFrost
        /// assigns it at spawn.
        /// </summary>
        public FrostPool FrostPoolRef
        {
            get
            {
                m_FrostPoolRef = m_FrostPoolRef ?? GetComponentInParent<FrostPool>();
                return m_FrostPoolRef;
            }
            set
            {
                m_FrostPoolRef = value;
            }
        }

        private MeshAnimatorMultiplexer FrostMultiplexer
        {
            get
            {
                m_FrostMultiplexer =
                    m_FrostMultiplexer ?? GetComponent<MeshAnimatorMultiplexer>();
                return m_FrostMultiplexer;
            }
        }

        private MeshRenderer[] Renderers
        {
            get {
                m_Renderers = m_Renderers ??
                    GetComponentsInChildren<MeshRenderer>(true);
                return m_Renderers;
            }
        }

        private Color RandomFrostColor
        {
            get
            {
                return m_FrostColors[Random.Range(0, m_FrostColors.Length)];
            }
        }

        private Color[] FrostColors
        {
            get
            {
                return m_FrostColors;
            }
        }

        public VerticalSquishEffect SquishEffect
        {
            get {
                m_VerticalSquishEffect = m_VerticalSquishEffect ??
                    gameObject.GetComponent<VerticalSquishEffect>();
                return m_VerticalSquishEffect;
            }
        }

        public int StackLimit
        {
            get
            {
                return m_StackLimit;
            }
        }

        /// <summary>
        /// Counts this frost plus every frost below it by recursing through PreviousFrost, so a
        /// frost with two frosts beneath it returns 3. The walk is repeated on every read.
        /// </summary>
        public int CurrentStackCount
        {
            get
            {
                int count = 1;

                if (PreviousFrost != null)
                {
                    count += PreviousFrost.CurrentStackCount;
                }

                return count;
            }
        }

        public List<Sprinkle> Sprinkles
        {
            get
            {
                m_Sprinkles = m_Sprinkles ??
                    new List<Sprinkle>();
                return m_Sprinkles;
            }
            set
            {
                m_Sprinkles = value;
            }
        }

        /// <summary>
        /// Built once from child markers, including inactive ones, then cached; children added
        /// later are not picked up.
        /// </summary>
        public virtual List<Transform> SprinkleStickPositions
        {
            get
            {
                if (m_SprinkleStickPositions == null)
                {
                    m_SprinkleStickPositions = new List<Transform>();
                    Find_SprinkleStickPosition[] stickPositions =
                        GetComponentsInChildren<Find_SprinkleStickPosition>(
                            true);
                    foreach (Find_SprinkleStickPosition stickPosition in stickPositions)
                    {
                        m_SprinkleStickPositions.Add(stickPosition.Transform);
                    }
                }
                return m_SprinkleStickPositions;
            }
        }

        private List<Transform> CurrentAvailableSprinklePositions
        {
            get
            {
                m_CurrentAvailableSprinklePositions = m_CurrentAvailableSprinklePositions ?? new List<Transform>();
                return m_CurrentAvailableSprinklePositions;
            }
            set
            {
                m_CurrentAvailableSprinklePositions = value;
            }
        }

        /// <summary>
        /// False once every stick position has been claimed, or after
        /// ClearAvailableSprinklePositions.
        /// </summary>
        public bool HasAvailableSprinkleStickPositions
        {
            get
            {
                return CurrentAvailableSprinklePositions.Count > 0;
            }
        }

        private Color CurrentColor { get; set; }

        /// <summary>
        /// Wraps to 0 past the last entry of FrostColors: with three colors, incrementing from 2
        /// gives 0.
        /// </summary>
        private int LastColorUsedIndex
        {
            get
            {
                return m_LastColorUsedIndex;
            }
            set
            {
                m_LastColorUsedIndex = value;
                if (m_LastColorUsedIndex >= FrostColors.Length)
                {
                    m_LastColorUsedIndex = 0;
                }
            }
        }

        public Vector3 ExitPosition { get; set; }

        /// <summary>
        /// Maximum XY distance at which GetRandomStickLocation lets a sprinkle claim a position.
        /// </summary>
        private float SprinkleStickDistance
        {
            get
            {
                return 0.1f;
            }
        }

        private float SprinkleDefaultZOffset
        {
            get
            {
                return -0.01f;
            }
        }

        private float SprinkleZOffSetAdder
        {
            get
            {
                return -0.001f;
            }
        }

        private Transform BlobTransform
        {
            get
            {
                return m_BlobTransform;
            }
        }

        private ParticleEmitterManager ParticleEmitterManager
        {
            get
            {
                m_ParticleEmitterManager = m_ParticleEmitterManager ??
                    GetComponentInParent<ParticleEmitterManager>();
                return m_ParticleEmitterManager;
            }
        }

        public RobotFaceReactionManager RobotFaceReactionManager
        {
            get
            {
                m_RobotFaceReactionManager = m_RobotFaceReactionManager ?? GetComponentInParent<RobotFaceReactionManager>();
                return m_RobotFaceReactionManager;
            }
        }

        public Cupcake Cupcake { get; set; }

        public float VerticalTouchAreaSize
        {
            get
            {
                return m_VerticalTouchAreaSize;
            }
        }

        private AudioSetElementCollection Audio
        {
            get
            {
                m_Audio = m_Audio ?? GetComponentInChildren<AudioSetElementCollection>();
                return m_Audio;
            }
        }
        #endregion
        #region Public Functions
        /// <summary>
        /// Readies a pooled frost for reuse. It stops leftover coroutines, turns the collider off
        /// so neither other drops' casts nor its own cast hit it while falling, assigns the next
        /// cycled color, and restores every claimable sprinkle position.
        /// </summary>
        public void OnDepool(IComponentPool pool)
        {
            StopAllCoroutines();

            gameObject.SetActive(true);
            Velocity = Vector3.zero;
            Collider.enabled = false;
            RandomizeColor();
            FrostMultiplexer.Play(FrostMultiplexer.GetAnimator("Drop"));
            Transform.up = Vector3.up;
            SquishEffect.ResetToUnactive();
            SquishEffect.enabled = false;
            ResetAvailableSprinklePosition();
            // Starts at zero scale; UpdateDropFalling grows it back toward full size.
            Transform.localScale = Vector3.zero;
        }

        /// <summary>
        /// Clears the Cupcake link so a reused frost does not keep an old owner.
        /// </summary>
        public void OnRepool(IComponentPool pool)
        {
            gameObject.SetActive(false);
            SquishEffect.ResetToUnactive();
            Cupcake = null;
            StopAllCoroutines();
        }

        /// <summary>
        /// Gravity is added once per frame and is not scaled by Time.deltaTime. Position, stretch
        /// and the stick check are updated in that order every frame.
        /// </summary>
        private IEnumerator UpdateDropFalling()
        {
            while (true)
            {
                Velocity += Gravity;
                Transform.position += Velocity;

                // A drop that falls below y = -5 without landing is returned to the pool.
                if(Transform.position.y < -5)
                {
                    RepoolFrost();
                    yield return null;
                }

                float stickyDif =
                    Mathf.Abs(Transform.position.y - ExitPosition.y);

                // Close to the exit the drop is stretched. At stickyDif 0 the scale is (0, 2); at
                // stickyDif 0.15 with the default band of 0.3 it is (0.5, 1.5). Outside the band
                // the scale eases toward one at a rate of 10 per second.
                if (stickyDif < m_ExitStickinessDistance)
                {
                    float scaleY = 2 - stickyDif / m_ExitStickinessDistance;
                    float scaleX = 1 * (stickyDif / m_ExitStickinessDistance);

                    Transform.localScale = new Vector3(scaleX, scaleY, 1);
                }
                else
                {
                    Transform.localScale = Vector3.Lerp(
                        Transform.localScale,
                        Vector3.one,
                        Time.deltaTime * 10f);
                }

                // A successful stick happens inside this call, and StickToFrost's
                // StopAllCoroutines then ends this coroutine.
                CheckStick();

                yield return null;
            }
        }

        /// <summary>
        /// Casts a circle of Radius upward over a distance of Radius and sticks to the first hit
        /// that carries a Frost; hits without one are skipped.
        /// </summary>
        private void CheckStick()
        {
            RaycastHit2D[] hits = Physics2D.CircleCastAll(
                Transform.position,
                Radius,
                Vector2.up,
                Radius);

            foreach (RaycastHit2D h in hits)
            {
                if (h.collider != null)
                {
                    Frost f = h.collider.GetComponent<Frost>();

                    if (f != null)
                    {
                        StickToFrost(f);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Falling motion for a knocked-off blob that stretches the blob mesh with speed. scaleY is
        /// abs(vy*8) floored at 0.8, and scaleX is its reciprocal floored at 0.3. For example, vy =
        /// -0.2 gives (0.625, 1.6), while a slow blob stays at (1.25, 0.8).
        /// </summary>
        private IEnumerator UpdateBlobFalling()
        {
            SquishEffect.enabled = false;

            while (true)
            {
                Velocity += Gravity;

                float goToScaleY = Mathf.Abs(Velocity.y * 8);

                if(goToScaleY < 0.8f)
                {
                    goToScaleY = 0.8f;
                }

                float goToScaleX = 1.0f / goToScaleY;

                goToScaleX = goToScaleX > 0.3f ? goToScaleX : 0.3f;

                BlobTransform.localScale =
                    new Vector3(goToScaleX, goToScaleY, 1);
                Transform.position += Velocity;

                // The depth check runs only while descending, so a blob launched upward is not
                // repooled on its way up.
                if (Velocity.y < 0)
                {
                    if (Transform.position.y < s_DestroyHeight)
                    {
                        FrostMultiplexer.Play(
                            FrostMultiplexer.GetAnimator("Splat"));
                        Velocity = Vector3.zero;
                        BlobTransform.localScale = Vector3.one;
                        RepoolFrost();
                        yield return null;
                    }
                }

                yield return null;
            }
        }

        /// <summary>
        /// Started by name so that ActivateStickiness can stop it with the same string, as Unity
        /// requires for coroutines started this way.
        /// </summary>
        public void EnableFrostDrop()
        {
            StartCoroutine("UpdateDropFalling");
        }

        /// <summary>
        /// Copies local positions index by index, so config must hold at least as many entries as
        /// SprinkleStickPositions.
        /// </summary>
        public void ConfigSprinkleStickPositions(List<Transform> config)
        {
            for(int i = 0; i <  SprinkleStickPositions.Count; i++)
            {
                SprinkleStickPositions[i].localPosition = config[i].localPosition;
            }
        }

        /// <summary>
        /// Turns a landed drop into a stacked frost: the collider turns on so the next drop can hit
        /// it, the fall stops, and the "Frost" animation plays.
        /// </summary>
        public void ActivateStickiness()
        {
            Collider.enabled = true;
            StopCoroutine("UpdateDropFalling");
            if (FrostMultiplexer != null)
            {
                FrostMultiplexer.Play(
                    FrostMultiplexer.GetAnimator("Frost"));
            }
        }

        private void DeactivateStickiness()
        {
            Collider.enabled = false;
        }

        public void ResetAvailableSprinklePosition()
        {
            CurrentAvailableSprinklePositions =
                new List<Transform>(SprinkleStickPositions);
        }

        public void ClearAvailableSprinklePositions()
        {
            CurrentAvailableSprinklePositions =
                 new List<Transform>();
        }

        /// <summary>
        /// Releases the face's gaze, returns the frost to its pool and releases attached sprinkles
        /// via Unstick. It then stops this frost's coroutines, including one that may be calling
        /// it.
        /// </summary>
        public void RepoolFrost()
        {
            RobotFaceReactionManager.DoneLookingAt(Transform);
            FrostPoolRef.Repool(this);
            UnstickToPoolSprinkles();
            StopAllCoroutines();
        }

        /// <summary>
        /// Places this frost relative to the one below, then recurses through NextFrost, so calling
        /// it on a lower frost re-lays out everything above it. The inertia step moves the frost
        /// toward targetPos by Inertia of the gap; values above 1 overshoot, so 1.08 covers 108%.
        /// That moved position sets the tilt computed below.
        /// </summary>
        public void UpdatePosition()
        {
            if (PreviousFrost)
            {
                Vector3 targetPos =
                    PreviousFrost.Transform.position + StickedOffset;
                Vector3 toTarget =
                    targetPos - Transform.position;

                Transform.position += toTarget * Inertia;

                // Keeps the frost from sitting below its target height before the tilt is
                // computed.
                if (Transform.position.y < targetPos.y)
                {
                    Transform.position = new Vector3(
                        Transform.position.x,
                        targetPos.y + 0.01f,
                        Transform.position.z);
                }

                // LookAt points forward at the lower frost. Negating the XY part of forward makes
                // up point away from that frost within the 2D plane, so the stack bends toward
                // where each frost has lagged behind.
                Transform.LookAt(PreviousFrost.Transform);

                Transform.up =
                    -new Vector3(Transform.forward.x, Transform.forward.y, 0).normalized;

                // The final position is targetPos plus a further StickedOffset.y along the tilted
                // up axis, plus ZOffset. Each frost therefore sits 0.01 further along -z than the
                // one below it.
                Transform.position = targetPos +
                    Transform.up * StickedOffset.y +
                    ZOffset;
            }

            if (NextFrost)
            {
                NextFrost.UpdatePosition();
            }
        }

        /// <summary>
        /// Keeps this frost but releases its sprinkles and repools every frost above it, cutting
        /// the link on this side.
        /// </summary>
        public void DetachAndRepoolAllExceptFirst()
        {
            UnstickToPoolSprinkles();
            if (NextFrost != null)
            {
                NextFrost.DetachAndRepoolAll();
                NextFrost = null;
                SquishEffect.NextSquishy = null;
            }
        }
        #endregion
        #region Private Functions
        /// <summary>
        /// Repools this frost and, recursively, all frosts above it, clearing both links on each.
        /// </summary>
        private void DetachAndRepoolAll()
        {
            RepoolFrost();
            if (NextFrost != null)
            {
                NextFrost.DetachAndRepoolAll();
            }
            NextFrost = null;
            PreviousFrost = null;
        }

        /// <summary>
        /// Takes the next color from the shared cycle and writes it to every child renderer's
        /// material. CurrentColor keeps it for tinting particles.
        /// </summary>
        private void RandomizeColor()
        {
            Color color = FrostColors[LastColorUsedIndex];
            LastColorUsedIndex++;

            foreach(MeshRenderer m in Renderers)
            {
                m.material.SetColor("_Color", color);
            }

            CurrentColor = color;
        }

        private void Bounce()
        {
            SquishEffect.Bounce(true, 0.1f);
        }

        public void SprinkleBounce()
        {
            SquishEffect.Bounce(true, 0.02f);
        }

        /// <summary>
        /// Each new sprinkle also notifies the bottom of the stack again through PropagateStick.
        /// </summary>
        public void RegisterSprinkle(Sprinkle sprinkle)
        {
            Sprinkles.Add(sprinkle);
            PropagateStick();
        }

        public void UnregisterSprinkle(Sprinkle sprinkle)
        {
            Sprinkles.Remove(sprinkle);
        }

        /// <summary>
        /// Iterates over a snapshot array so that Sprinkles can change during the Unstick calls
        /// without breaking the loop.
        /// </summary>
        private void UnstickToPoolSprinkles()
        {
            Sprinkle[] sprinkleRef = new Sprinkle[Sprinkles.Count];
            Sprinkles.CopyTo(sprinkleRef);
            foreach(Sprinkle s in sprinkleRef)
            {
                s.Unstick();
            }
        }

        private void UnstickToWorldSprinkles()
        {
            Sprinkle[] sprinkleRef = new Sprinkle[Sprinkles.Count];
            Sprinkles.CopyTo(sprinkleRef);
            foreach (Sprinkle s in sprinkleRef)
            {
                s.UnstickToWorld();
            }
        }

        /// <summary>
        /// Returns the first still-available stick position within SprinkleStickDistance of the
        /// sprinkle in XY, or null if none is close enough or none remain. The claimed position
        /// leaves the available list, and its z moves 0.001 further forward for each claimed
        /// position. With 5 positions, the first claim gives z = -0.011 and the second -0.012, so
        /// later sprinkles layer in front.
        /// </summary>
        public Transform GetRandomStickLocation(Transform sprinkle)
        {
            if (SprinkleStickPositions.Count == 0 ||
                CurrentAvailableSprinklePositions.Count == 0)
            {
                return null;
            }

            Transform targetTransform = null;
            foreach(Transform t in CurrentAvailableSprinklePositions)
            {
                Vector3 distance = t.position - sprinkle.position;
                distance.z = 0;
                if (distance.magnitude < SprinkleStickDistance)
                {
                    targetTransform = t;
                    // The removal is followed directly by break, so the foreach never moves on
                    // over the changed list.
                    CurrentAvailableSprinklePositions.Remove(targetTransform);
                    targetTransform.localPosition =
                        new Vector3(targetTransform.localPosition.x, targetTransform.localPosition.y,
                        SprinkleDefaultZOffset +
                        SprinkleZOffSetAdder * 
                        (SprinkleStickPositions.Count - CurrentAvailableSprinklePositions.Count));
                    break;
                }
            }

            return targetTransform;
        }

        /// <summary>
        /// PreviousFrost is set first so that CurrentStackCount includes this frost. If the count
        /// exceeds StackLimit, the link is undone and the drop keeps falling, retested every frame.
        /// With the default limit of 8, a drop landing on a stack of 7 becomes the eighth and
        /// triggers the face reaction; a drop landing on 8 is refused.
        /// </summary>
        private void StickToFrost(Frost frost)
        {
            PreviousFrost = frost;

            if (CurrentStackCount <= StackLimit)
            {
                Audio.Play();

                PreviousFrost.NextFrost = this;
                PreviousFrost.Collider.enabled = false;
                PreviousFrost.SquishEffect.NextSquishy = SquishEffect;
                SpawnSplat(Transform.position);
                // Each frost is 0.08 looser than the one beneath it, with the floor set by the
                // Inertia setter.
                Inertia = PreviousFrost.Inertia - 0.08f;

                SquishEffect.PreviousSquishy = PreviousFrost.SquishEffect;
                ActivateStickiness();
                SquishEffect.enabled = true;
                Bounce();
                SquishEffect.SetCurrentBounceState(1.2f);
                UpdatePosition();

                // The cupcake reference is taken from the frost below, and the cupcake's collision
                // size follows the new stack height.
                Cupcake = PreviousFrost.Cupcake;
                Cupcake.UpdateCollisionSize(CurrentStackCount);

                if (CurrentStackCount >= StackLimit)
                {
                    RobotFaceReactionManager.React_FrostStick(Transform);
                }

                // Ends UpdateDropFalling, which reached this method through CheckStick.
                StopAllCoroutines();
                PropagateStick();
            }
            else
            {
                PreviousFrost = null;
            }
        }

        /// <summary>
        /// Walks down through PreviousFrost until an override ends the walk;
        /// CupcakeInvisibleFrost's override enables smashing on the cupcake.
        /// </summary>
        protected virtual void PropagateStick()
        {
            PreviousFrost.PropagateStick();
        }

        /// <summary>
        /// Emits 10 splat particles tinted with this frost's color.
        /// </summary>
        private void SpawnSplat(Vector3 position)
        {
            ParticleEmitterManager.EmitParticles(
                ParticleType.FrostingSplat, position, 10, CurrentColor, 0);
        }

        private void SpawnSmashParticles(Vector3 position)
        {
            ParticleEmitterManager.EmitParticles(
                ParticleType.FrostingSmash, position, 20, CurrentColor, 0);
        }

        /// <summary>
        /// Keeps this frost in place, drops its sprinkles into the world, and turns every frost
        /// above it into a falling blob.
        /// </summary>
        public void DetachFrostingCascadeNext()
        {
            UnstickToWorldSprinkles();
            if (NextFrost != null)
            {
                NextFrost.DetachFrostingNext();
                SquishEffect.NextSquishy = null;
                NextFrost = null;
            }
        }

        /// <summary>
        /// Launches this frost upward as a blob with a random velocity and resets its sprinkle
        /// claims. It recurses to the frost above and clears both links, then starts
        /// UpdateBlobFalling.
        /// </summary>
        private void DetachFrostingNext()
        {
            StopAllCoroutines();
            Collider.enabled = false;
            Velocity = RandomUpVelocity;
            SquishEffect.Detach();
            BlobTransform.localScale = Vector3.one;
            DeactivateStickiness();
            UnstickToWorldSprinkles();
            ResetAvailableSprinklePosition();
            SpawnSmashParticles(Transform.position);
            FrostMultiplexer.Play(FrostMultiplexer.GetAnimator("Blob"));
            if (NextFrost != null)
            {
                NextFrost.DetachFrostingNext();
                NextFrost.PreviousFrost = null;
                NextFrost = null;
            }
            
            if (PreviousFrost != null)
            {
                PreviousFrost = null;
            }

            Transform.up = Vector3.up;

            StartCoroutine("UpdateBlobFalling");
        }

        /// <summary>
        /// The horizontal component lies within ±0.035 and the upward component between 0.05 and
        /// 0.15 per frame.
        /// </summary>
        private Vector3 RandomUpVelocity
        {
            get
            {
                return new Vector3(
                    Random.Range(0.035f, -0.035f),
                    Random.Range(0.05f, 0.15f),
                    0);
            }
        }
        #endregion
    }
}
