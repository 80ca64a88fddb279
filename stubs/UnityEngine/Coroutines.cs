// Stand-in for the Unity engine (UnityEngine): coroutine handles, yield instructions and asynchronous operations.
// Not the engine; just enough for the game's scripts to run.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Waiting;
        internal float m_ResumeTime;
        internal int m_LastFrame;
        internal bool m_Done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    /// <summary>Completes when the engine finishes it on a later frame.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal Action m_Work;
        private bool m_IsDone;

        public bool isDone
        {
            get { return m_IsDone; }
        }

        internal void Complete()
        {
            if (m_Work != null) m_Work();
            m_IsDone = true;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;

        public Object asset
        {
            get { return m_Asset; }
        }
    }
}
