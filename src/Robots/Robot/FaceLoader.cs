/*
 * Loads face expressions on demand from Unity Resources and keeps them in an array indexed by
 * expression type, next to a parallel array of resource references that gives each type's path.
 * Load appends types to a queue and starts one coroutine if none is running. That coroutine works
 * through the queue head first, requests only types whose expression is still null, and raises
 * OnLoadStarted and then OnLoadComplete once the queue is empty. Cancel stops the coroutine and
 * drops the queue, and Unload dequeues types and clears their expressions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TalveLio;
using UnityEngine;

namespace Robots.Robot
{
    public class FaceLoader : MonoBehaviour
    {
        [NonSerialized]
        private IEnumerator m_Coroutine;

        [NonSerialized]
        private FaceExpression[] m_Expressions;

        [SerializeField]
        private FaceType m_FaceType;

        /// <summary>
        /// Null when idle and non-null from the first Load until LoadAsync finishes or Cancel runs;
        /// types added while the coroutine runs are picked up by its loop.
        /// </summary>
        [NonSerialized]
        private List<FaceExpressionType> m_Queue;

        [SerializeField]
        private ResourceReference[] m_References;

        public event Action<FaceLoader> OnLoadCancelled;

        public event Action<FaceLoader> OnLoadComplete;

        public event Action<FaceLoader> OnLoadStarted;

        public FaceType FaceType
        {
            get {
                return m_FaceType;
            }
            set {
                m_FaceType = value;
            }
        }

        public FaceExpression GetExpression(FaceExpressionType type)
        {
            this.NormalizeExpressions();
            return m_Expressions[(int)type];
        }

        public void SetExpression(FaceExpressionType type, FaceExpression value)
        {
            this.NormalizeExpressions();
            m_Expressions[(int)type] = value;
        }

        /// <summary>
        /// Pads with null or trims so there is one slot per FaceUtil.FaceExpressionTypes entry; it
        /// runs on every get and set, so the array is rebuilt each time.
        /// </summary>
        private void NormalizeExpressions()
        {
            List<FaceExpression> expressions = new List<FaceExpression>();

            if (m_Expressions != null) {
                expressions.AddRange(m_Expressions);
            }

            while (expressions.Count < FaceUtil.FaceExpressionTypes.Length) {
                expressions.Add(null);
            }

            while (expressions.Count > FaceUtil.FaceExpressionTypes.Length) {
                expressions.RemoveAt(expressions.Count - 1);
            }

            m_Expressions = expressions.ToArray();
        }

        public ResourceReference GetReference(FaceExpressionType type)
        {
            this.NormalizeReferences();
            return m_References[(int)type];
        }

        public void SetReference(FaceExpressionType type, ResourceReference value)
        {
            this.NormalizeReferences();
            m_References[(int)type] = value;
        }

        private void NormalizeReferences()
        {
            List<ResourceReference> references = new List<ResourceReference>();

            if (m_References != null) {
                references.AddRange(m_References);
            }

            while (references.Count < FaceUtil.FaceExpressionTypes.Length) {
                references.Add(null);
            }

            while (references.Count > FaceUtil.FaceExpressionTypes.Length) {
                references.RemoveAt(references.Count - 1);
            }

            m_References = references.ToArray();
        }

        /// <summary>
        /// True for an empty array; stops at the first type whose expression is still null, which
        /// includes a type whose resource failed to load.
        /// </summary>
        public bool IsLoaded(FaceExpressionType[] types)
        {
            foreach (FaceExpressionType type in types) {
                if (!this.IsLoaded(type)) {
                    return false;
                }
            }

            return true;
        }

        public bool IsLoaded(FaceExpressionType type)
        {
            return this.GetExpression(type) != null;
        }

        public bool IsLoading()
        {
            return !(m_Queue == null);
        }

        public bool IsLoading(FaceExpressionType type)
        {
            return m_Queue != null && m_Queue.Contains(type);
        }

        public void Cancel()
        {
            // Does nothing when idle, so OnLoadCancelled fires only if a load was running;
            // expressions already loaded are kept.
            if (m_Coroutine != null) {
                this.StopCoroutine(m_Coroutine);

                m_Coroutine = null;
                m_Queue = null;

                if (this.OnLoadCancelled != null) {
                    this.OnLoadCancelled(this);
                }
            }
        }

        public void Load(FaceExpressionType[] types)
        {
            foreach (FaceExpressionType type in types) {
                this.Load(type);
            }
        }

        public void Load(FaceExpressionType type)
        {
            m_Queue = m_Queue ?? new List<FaceExpressionType>();

            // Duplicates are ignored; a type that is already loaded is still queued, but LoadAsync
            // skips it without a request.
            if (!m_Queue.Contains(type)) {
                m_Queue.Add(type);
            }

            if (m_Coroutine == null) {
                m_Coroutine = this.LoadAsync();
                this.StartCoroutine(m_Coroutine);
            }
        }

        public void Unload(FaceExpressionType[] types)
        {
            foreach (FaceExpressionType type in types) {
                if (m_Queue != null) {
                    m_Queue.Remove(type);
                }

                this.SetExpression(type, null);
            }
        }

        private IEnumerator LoadAsync()
        {
            if (this.OnLoadStarted != null) {
                this.OnLoadStarted(this);
            }

            while (m_Queue != null && m_Queue.Count > 0) {
                FaceExpressionType expressionType = m_Queue[0];
                // The head stays in the queue during its request, so IsLoading for that type stays
                // true until the asset arrives.
                FaceExpression expression = this.GetExpression(expressionType);

                if (expression == null) {
                    ResourceReference reference = this.GetReference(expressionType);
                    // The reference comes from m_References for this type; the as-cast below
                    // stores null when the asset is missing or of another type, which leaves the
                    // type unloaded.
                    ResourceRequest request = Resources.LoadAsync(reference.ResourcePath, typeof(FaceExpression));

                    yield return request;

                    // set expression
                    this.SetExpression(expressionType, request.asset as FaceExpression);
                }

                // Removed by value after the yield because Load or Unload may have changed the
                // queue in the meantime.
                m_Queue.Remove(expressionType);
            }

            // State is cleared before OnLoadComplete, so a handler can call Load and start a fresh
            // coroutine.
            m_Queue = null;
            m_Coroutine = null;

            if (this.OnLoadComplete != null) {
                this.OnLoadComplete(this);
            }

            yield break;
        }
    }
}
