/*
 * Holds the per-face-part data of one face-expression animation: marker animations, mesh
 * animations and position curves in three arrays indexed by a part type's integer value, plus
 * frame settings and a set of alternative audio animations. Every access to an array property, and
 * every Get or Set by part, first resizes the backing array to FaceUtil.FacePartTypes.Length,
 * padding with null or dropping trailing entries. ChooseRandomAudioAnimation picks the current
 * audio animation from a draw-without-replacement queue, and the AudioAnimation property exposes
 * that pick.
 */
using System;
using System.Collections.Generic;
using JalteTra;
using MelvoRo;
using TalveLio;
using UnityEngine;

namespace Robots.Robot
{
    // Describes an fexp animation structure
    [Serializable]
    public struct FaceExpressionAnimation
    {
        [SerializeField]
        private FaceExpressionAnimationType m_AnimationType;

        [SerializeField]
        private AudioAnimation[] m_AudioAnimations;

        [SerializeField]
        private int m_FrameCount;

        [SerializeField]
        private int m_FrameRate;

        [SerializeField]
        private MeshAnimation[] m_MeshAnimations;

        [SerializeField]
        private MarkerAnimation[] m_MarkerAnimations;

        [SerializeField]
        private BezierPath[] m_PositionCurves;

        /// <summary>
        /// Not serialized; set only by ChooseRandomAudioAnimation.
        /// </summary>
        [NonSerialized]
        public AudioAnimation m_AudioAnimation;

        /// <summary>
        /// Entries not yet drawn in the current round, refilled from m_AudioAnimations when it
        /// empties. Because it is a List reference, copies of this struct made after it is created
        /// share the same queue.
        /// </summary>
        [NonSerialized]
        private List<AudioAnimation> m_AudioAnimationQueue;

        public FaceExpressionAnimationType AnimationType
        {
            get {
                return m_AnimationType;
            }
            set {
                m_AnimationType = value;
            }
        }

        public AudioAnimation AudioAnimation
        {
            get {
                return m_AudioAnimation;
            }
        }

        public AudioAnimation[] AudioAnimations
        {
            get {
                return m_AudioAnimations;
            }
            set {
                m_AudioAnimations = value;
            }
        }

        public int FrameCount
        {
            get {
                return m_FrameCount;
            }
            set {
                m_FrameCount = value;
            }
        }

        public int FrameRate
        {
            get {
                return m_FrameRate;
            }
            set {
                m_FrameRate = value;
            }
        }

        /// <summary>
        /// Checks every part type through HasPart, so it becomes false as soon as one part is
        /// complete.
        /// </summary>
        public bool IsEmpty
        {
            get {
                foreach (FacePartType facePartType in FaceUtil.FacePartTypes) {
                    if (this.HasPart(facePartType)) {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// The getter rebuilds the array on every access, so an array obtained earlier stops being
        /// the backing one and later Set calls do not show in it.
        /// </summary>
        public MarkerAnimation[] MarkerAnimations
        {
            get {
                this.NormalizeMarkerAnimations();
                return m_MarkerAnimations;
            }
            set {
                m_MarkerAnimations = value;
                this.NormalizeMarkerAnimations();
            }
        }

        public MeshAnimation[] MeshAnimations
        {
            get {
                this.NormalizeMeshAnimations();
                return m_MeshAnimations;
            }
            set {
                m_MeshAnimations = value;
                this.NormalizeMeshAnimations();
            }
        }

        public BezierPath[] PositionCurves
        {
            get {
                this.NormalizePositionCurves();
                return m_PositionCurves;
            }
            set {
                m_PositionCurves = value;
                this.NormalizePositionCurves();
            }
        }

        // Returns whether this fexp animation has the specified face part
        public bool HasPart(FacePartType partType)
        {
            // Both the marker and the mesh entry must be non-null; a part with only one of the two
            // does not count.
            return this.GetMarkerAnimation(partType) != null && this.GetMeshAnimation(partType) != null;
        }

        public MarkerAnimation GetMarkerAnimation(FacePartType key)
        {
            // Indexes by the enum's integer value into the normalized array; a value at or beyond
            // FaceUtil.FacePartTypes.Length throws IndexOutOfRangeException.
            return this.MarkerAnimations[(int)key];
        }

        public void SetMarkerAnimation(FacePartType key, MarkerAnimation value)
        {
            // Writes into the array that the getter has just normalized and stored, so the change
            // lands in m_MarkerAnimations.
            this.MarkerAnimations[(int)key] = value;
        }

        public MeshAnimation GetMeshAnimation(FacePartType key)
        {
            return this.MeshAnimations[(int)key];
        }

        public void SetMeshAnimation(FacePartType key, MeshAnimation value)
        {
            this.MeshAnimations[(int)key] = value;
        }

        public BezierPath GetPositionCurve(FacePartType key)
        {
            return this.PositionCurves[(int)key];
        }

        public void SetPositionCurve(FacePartType key, BezierPath value)
        {
            this.PositionCurves[(int)key] = value;
        }

        // Selects a random audio animation from the list of audio animations
        // so that audio is less repetitive
        public void ChooseRandomAudioAnimation()
        {
            // A null or empty array leaves m_AudioAnimation unchanged; a single entry is always
            // chosen without touching the queue.
            if (m_AudioAnimations != null && m_AudioAnimations.Length > 0) {
                if (m_AudioAnimations.Length == 1) {
                    this.m_AudioAnimation = m_AudioAnimations[0];
                    return;
                }

                // Created on demand because a non-serialized field of a struct starts out null.
                m_AudioAnimationQueue = m_AudioAnimationQueue ?? new List<AudioAnimation>();

                if (m_AudioAnimationQueue.Count == 0) {
                    m_AudioAnimationQueue.AddRange(m_AudioAnimations);
                }

                // The last remaining entry is taken and a new round starts at once; the Remove
                // below then drops it from the refilled queue, so the next draw cannot repeat it.
                // With A, B and C: B and then A are drawn, C is forced, the queue refills and
                // loses C, and the next draw is A or B.
                if (m_AudioAnimationQueue.Count == 1) {
                    m_AudioAnimation = m_AudioAnimationQueue[0];
                    m_AudioAnimationQueue.Clear();
                    m_AudioAnimationQueue.AddRange(m_AudioAnimations);
                } else {
                    m_AudioAnimation = m_AudioAnimationQueue[
                        UnityEngine.Random.Range(0, m_AudioAnimationQueue.Count)];
                }

                // Remove drops only the first equal entry, so duplicates in m_AudioAnimations are
                // each drawn once per round.
                m_AudioAnimationQueue.Remove(m_AudioAnimation);
            }
        }

        /// <summary>
        /// Copies into a list, pads with null up to FaceUtil.FacePartTypes.Length, trims surplus
        /// tail entries and stores a new array; a null field becomes an all-null array. The two
        /// normalizers below do the same for their arrays.
        /// </summary>
        private void NormalizeMarkerAnimations()
        {
            List<MarkerAnimation> animations = new List<MarkerAnimation>();

            if (m_MarkerAnimations != null) {
                animations.AddRange(m_MarkerAnimations);
            }

            while (animations.Count < FaceUtil.FacePartTypes.Length) {
                animations.Add(null);
            }

            while (animations.Count > FaceUtil.FacePartTypes.Length) {
                animations.RemoveAt(animations.Count - 1);
            }

            m_MarkerAnimations = animations.ToArray();
        }

        private void NormalizeMeshAnimations()
        {
            List<MeshAnimation> animations = new List<MeshAnimation>();

            if (m_MeshAnimations != null) {
                animations.AddRange(m_MeshAnimations);
            }

            while (animations.Count < FaceUtil.FacePartTypes.Length) {
                animations.Add(null);
            }

            while (animations.Count > FaceUtil.FacePartTypes.Length) {
                animations.RemoveAt(animations.Count - 1);
            }

            m_MeshAnimations = animations.ToArray();
        }

        private void NormalizePositionCurves()
        {
            List<BezierPath> paths = new List<BezierPath>();

            if (m_PositionCurves != null) {
                paths.AddRange(m_PositionCurves);
            }

            while (paths.Count < FaceUtil.FacePartTypes.Length) {
                paths.Add(null);
            }

            while (paths.Count > FaceUtil.FacePartTypes.Length) {
                paths.RemoveAt(paths.Count - 1);
            }

            m_PositionCurves = paths.ToArray();
        }
    }
}
