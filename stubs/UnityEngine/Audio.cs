// Stand-in for the Unity engine: AudioSource, AudioClip and AudioListener. Nothing is heard; a
// source counts as playing while its clip's length has not passed in game time.

namespace UnityEngine
{
    /// <summary>
    /// A sound asset. A placeholder clip lasts one second.
    /// </summary>
    public sealed class AudioClip : Object
    {
        internal float m_Length = 1f;

        /// <summary>Creates a placeholder clip of one second.</summary>
        internal AudioClip()
        {
        }

        /// <summary>The length of the clip in seconds (1 for a placeholder; settable here).</summary>
        public float length
        {
            get { return m_Length; }
            set { m_Length = value; }
        }
    }

    /// <summary>
    /// The ears of the scene: the overall volume and pause of all sound.
    /// </summary>
    public class AudioListener : Behaviour
    {
        /// <summary>The volume of all sound (0 to 1).</summary>
        public static float volume = 1f;
        /// <summary>Whether all sound is paused.</summary>
        public static bool pause;
    }

    /// <summary>
    /// Plays a clip in the scene. Nothing is heard; the source keeps its settings, and isPlaying
    /// follows Play, Pause and Stop, with a clip that is not looped ending after its length in game
    /// time (divided by the pitch). A source with playOnAwake starts the first time it is looked at
    /// while enabled on an active object in the scene.
    /// </summary>
    public class AudioSource : Behaviour
    {
        /// <summary>The volume (0 to 1).</summary>
        public float volume = 1f;
        /// <summary>The pitch: 1 is normal, 2 twice as fast.</summary>
        public float pitch = 1f;
        /// <summary>Whether the clip repeats.</summary>
        public bool loop;
        /// <summary>Whether the clip plays when the source awakes.</summary>
        public bool playOnAwake = true;
        /// <summary>How fast the sound fades with distance.</summary>
        public float rolloffFactor = 1f;
        /// <summary>The loudest the sound gets, however near.</summary>
        public float maxVolume = 1f;
        /// <summary>Whether AudioListener.volume leaves this source alone.</summary>
        public bool ignoreListenerVolume;

        internal AudioClip m_Clip;
        internal bool m_Started;
        internal bool m_Playing;
        internal bool m_Paused;
        internal float m_StartTime;
        internal float m_PausedAt;

        /// <summary>
        /// The clip that Play plays. Set on a source already in the scene, it no longer plays on
        /// awake (the source has awoken).
        /// </summary>
        public AudioClip clip
        {
            get { return m_Clip; }
            set
            {
                if (m_GameObject != null && m_GameObject.m_InScene)
                {
                    m_Started = true;
                }
                m_Clip = value;
            }
        }

        /// <summary>
        /// Whether the clip is playing (not paused or stopped and, unless looped, not ended).
        /// </summary>
        public bool isPlaying
        {
            get
            {
                AwakePlay();
                if (!m_Playing || m_Paused || Object.IsNull(clip))
                {
                    return false;
                }
                if (!enabled || m_GameObject == null || !m_GameObject.activeInHierarchy)
                {
                    return false;
                }
                if (loop)
                {
                    return true;
                }
                float now = Time.time;
                if (now < m_StartTime)
                {
                    return true;
                }
                float speed = pitch > 0f ? pitch : 1f;
                if ((now - m_StartTime) * speed < clip.length)
                {
                    return true;
                }
                m_Playing = false;
                return false;
            }
        }

        /// <summary>
        /// Plays the clip from the start (or goes on after Pause).
        /// </summary>
        public void Play()
        {
            m_Started = true;
            if (m_Paused && m_Playing)
            {
                m_StartTime += Time.time - m_PausedAt;
                m_Paused = false;
                return;
            }
            m_Paused = false;
            m_Playing = true;
            m_StartTime = Time.time;
        }

        /// <summary>
        /// Stops the clip; the next Play starts it from the beginning.
        /// </summary>
        public void Stop()
        {
            m_Started = true;
            m_Playing = false;
            m_Paused = false;
        }

        /// <summary>
        /// Pauses the clip; Play goes on from where it was.
        /// </summary>
        public void Pause()
        {
            m_Started = true;
            if (m_Playing && !m_Paused)
            {
                m_Paused = true;
                m_PausedAt = Time.time;
            }
        }

        /// <summary>
        /// Plays a clip once over whatever plays; it does not change clip or isPlaying.
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
        }

        /// <summary>
        /// Plays a clip once at a volume over whatever plays; it does not change clip or isPlaying.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }

        /// <summary>
        /// Plays a clip at a point in the world: a "One shot audio" object with a source plays it
        /// and is destroyed after the clip's length.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            if (Object.IsNull(clip))
            {
                return;
            }
            GameObject go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = (AudioSource)go.AddComponent(typeof(AudioSource));
            source.clip = clip;
            source.Play();
            Object.Destroy(go, clip.length);
        }

        /// <summary>
        /// Starts the clip of a playOnAwake source the first time it is seen awake in the scene.
        /// </summary>
        void AwakePlay()
        {
            if (m_Started || !playOnAwake || !enabled || m_GameObject == null || !m_GameObject.m_InScene
                || !m_GameObject.activeInHierarchy)
            {
                return;
            }
            m_Started = true;
            if (!Object.IsNull(clip))
            {
                m_Playing = true;
                m_Paused = false;
                m_StartTime = Time.time;
            }
        }
    }
}
