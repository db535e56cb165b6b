// Stand-in for Unity's audio: AudioClip (length from a WAV header), AudioSource playing a clip's length in game time (silently), AudioListener.
using System;
using System.IO;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        [SerializeField] float m_Length;
        [SerializeField] int m_Frequency;

        public float length { get { return m_Length; } }
        public int frequency { get { return m_Frequency; } }

        // Used by Resources for .wav files. Only the WAV header is read.
        internal static AudioClip FromFile(string filePath)
        {
            var clip = new AudioClip { name = Path.GetFileNameWithoutExtension(filePath) };
            using (var r = new BinaryReader(File.OpenRead(filePath)))
            {
                if (r.BaseStream.Length < 12 || new string(r.ReadChars(4)) != "RIFF") return clip;
                r.ReadInt32();
                if (new string(r.ReadChars(4)) != "WAVE") return clip;
                int bits = 0, channels = 0;
                while (r.BaseStream.Length - r.BaseStream.Position >= 8)
                {
                    string id = new string(r.ReadChars(4));
                    int size = r.ReadInt32();
                    long next = r.BaseStream.Position + size + (size & 1);
                    if (id == "fmt ")
                    {
                        r.ReadInt16();
                        channels = r.ReadInt16();
                        clip.m_Frequency = r.ReadInt32();
                        r.ReadInt32(); r.ReadInt16();
                        bits = r.ReadInt16();
                    }
                    else if (id == "data" && channels > 0 && bits >= 8)
                    {
                        long available = Math.Min(size, r.BaseStream.Length - r.BaseStream.Position);
                        long samples = available / (channels * (bits / 8));
                        clip.m_Length = clip.m_Frequency > 0 ? (float)samples / clip.m_Frequency : 0f;
                        break;
                    }
                    r.BaseStream.Position = next;
                }
            }
            return clip;
        }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_Mute;
        bool m_Playing, m_Paused;
        float m_Time;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public bool mute { get { return m_Mute; } set { m_Mute = value; } }
        public bool isPlaying { get { return m_Playing; } }
        public float time { get { return m_Time; } set { m_Time = Math.Max(0f, value); } }
        public int timeSamples
        {
            get { return m_Clip != null ? (int)(m_Time * m_Clip.frequency) : 0; }
            set { m_Time = m_Clip != null && m_Clip.frequency > 0 ? (float)value / m_Clip.frequency : 0f; }
        }

        // Continues a paused source; otherwise starts the clip from the beginning.
        public void Play()
        {
            if (m_Clip == null) return;
            if (!m_Paused) m_Time = 0f;
            m_Paused = false;
            m_Playing = true;
        }

        public void Pause()
        {
            if (!m_Playing) return;
            m_Playing = false;
            m_Paused = true;
        }

        public void Stop()
        {
            m_Playing = m_Paused = false;
            m_Time = 0f;
        }

        // Called each frame by the message loop: advances the play position in game time; at the clip's end it
        // wraps when looping, otherwise stops back at the start.
        void Update()
        {
            if (!m_Playing) return;
            if (m_Clip == null) { Stop(); return; }
            m_Time += Time.deltaTime;
            float length = m_Clip.length;
            if (m_Time < length) return;
            if (m_Loop && length > 0f) m_Time %= length;
            else Stop();
        }
    }

    /// <summary>
    /// It has no members here; Unity's AudioListener also offers the static volume and pause.
    /// </summary>
    public class AudioListener : Behaviour
    {
    }
}
