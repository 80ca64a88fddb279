// Stand-in for the Unity engine (UnityEngine): AudioClip and AudioSource. There is no sound: playing a clip prints
// "♪ <clip name>" on standard output, which is the speaker. Not the engine; just enough for the game's scripts to run.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        [SerializeField] private float m_Length = 1f;

        public float length
        {
            get { return m_Length; }
        }

        public static AudioClip Create(string name, float length)
        {
            return new AudioClip { name = name, m_Length = length };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private bool m_Loop;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private float m_Volume = 1f;
        private float m_StartTime = -1f;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }

        /// <summary>Playing while the clip has not run out at its pitch, or for ever when looping.</summary>
        public bool isPlaying
        {
            get
            {
                if (m_StartTime < 0f || m_Clip == null) return false;
                if (m_Loop) return true;
                return (Time.time - m_StartTime) * Mathf.Abs(m_Pitch) < m_Clip.length;
            }
        }

        public void Play()
        {
            if (m_Clip == null) return;
            m_StartTime = Time.time;
            Host.Print("♪ " + m_Clip.name);
        }

        public void Stop()
        {
            m_StartTime = -1f;
        }
    }
}
