// Stand-in for the Unity engine: Animation, AnimationState, AnimationClip and their enums. Nothing
// moves; the states keep their settings and their time runs with game time while they play.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// What happens when the time of a clip runs past its end.
    /// </summary>
    public enum WrapMode
    {
        /// <summary>What the clip says (Once when it says nothing).</summary>
        Default = 0,
        /// <summary>The clip stops at its end and goes back to the start.</summary>
        Once = 1,
        /// <summary>The clip starts again.</summary>
        Loop = 2,
        /// <summary>The clip runs back and forth.</summary>
        PingPong = 4,
        /// <summary>The clip keeps playing, holding its last frame.</summary>
        ClampForever = 8
    }

    /// <summary>
    /// Which other clips Play and CrossFade stop.
    /// </summary>
    public enum PlayMode
    {
        /// <summary>The clips of the same layer.</summary>
        StopSameLayer = 0,
        /// <summary>All clips.</summary>
        StopAll = 4
    }

    /// <summary>
    /// When a queued clip starts.
    /// </summary>
    public enum QueueMode
    {
        /// <summary>After all other clips have stopped.</summary>
        CompleteOthers = 0,
        /// <summary>At once.</summary>
        PlayNow = 2
    }

    /// <summary>
    /// How a clip mixes with the clips below it.
    /// </summary>
    public enum AnimationBlendMode
    {
        /// <summary>Blended by weight.</summary>
        Blend = 0,
        /// <summary>Added on top.</summary>
        Additive = 1
    }

    /// <summary>
    /// An animation asset. A placeholder clip lasts one second.
    /// </summary>
    public sealed class AnimationClip : Object
    {
        internal float m_Length = 1f;

        /// <summary>Creates a placeholder clip of one second.</summary>
        public AnimationClip()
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
    /// One clip on an Animation: its time, speed, weight, layer and whether it plays. The time
    /// runs with game time while the state is enabled; a Once clip stops (time back to 0) when it
    /// reaches its end, Loop, PingPong and ClampForever clips keep playing.
    /// </summary>
    public sealed class AnimationState
    {
        internal Animation m_Animation;
        internal AnimationClip m_Clip;
        internal string m_Name;
        internal bool m_Enabled;
        internal float m_Time;
        internal float m_Speed = 1f;
        internal float m_Weight;
        internal int m_Layer;
        internal WrapMode m_WrapMode;
        internal AnimationBlendMode m_BlendMode = AnimationBlendMode.Blend;
        /// <summary>Game time up to which m_Time has been run.</summary>
        internal float m_Stamp;
        /// <summary>Game time at which a Once clip last reached its end.</summary>
        internal float m_EndedAt = float.NegativeInfinity;

        internal AnimationState(Animation animation, AnimationClip clip, string name)
        {
            m_Animation = animation;
            m_Clip = clip;
            m_Name = name;
            m_Stamp = Time.time;
        }

        /// <summary>The name of the state (the clip's name unless added under another).</summary>
        public string name
        {
            get { return m_Name; }
        }

        /// <summary>The length of the clip in seconds.</summary>
        public float length
        {
            get { return Object.IsNull(m_Clip) ? 1f : m_Clip.length; }
        }

        /// <summary>
        /// Whether the state plays: its time runs and it counts for IsPlaying.
        /// </summary>
        public bool enabled
        {
            get
            {
                m_Animation.Sync();
                return m_Enabled;
            }
            set
            {
                m_Animation.Sync();
                m_Enabled = value;
                m_Stamp = Time.time;
            }
        }

        /// <summary>The time in seconds from the start of the clip.</summary>
        public float time
        {
            get
            {
                m_Animation.Sync();
                return m_Time;
            }
            set
            {
                m_Animation.Sync();
                m_Time = value;
            }
        }

        /// <summary>The time as a fraction of the length (1 is the end).</summary>
        public float normalizedTime
        {
            get { return time / length; }
            set { time = value * length; }
        }

        /// <summary>How fast the time runs (1 normal, negative backwards).</summary>
        public float speed
        {
            get { return m_Speed; }
            set
            {
                m_Animation.Sync();
                m_Speed = value;
            }
        }

        /// <summary>The weight of the state when mixing.</summary>
        public float weight
        {
            get { return m_Weight; }
            set { m_Weight = value; }
        }

        /// <summary>The layer of the state; Play and CrossFade stop the states of the same layer.</summary>
        public int layer
        {
            get { return m_Layer; }
            set { m_Layer = value; }
        }

        /// <summary>What happens past the end of the clip.</summary>
        public WrapMode wrapMode
        {
            get { return m_WrapMode; }
            set
            {
                m_Animation.Sync();
                m_WrapMode = value;
            }
        }

        /// <summary>How the state mixes with the layers below.</summary>
        public AnimationBlendMode blendMode
        {
            get { return m_BlendMode; }
            set { m_BlendMode = value; }
        }

        /// <summary>
        /// Runs the time up to the game time now; a Once clip that reaches its end stops.
        /// </summary>
        internal void Advance(float now)
        {
            float dt = now - m_Stamp;
            if (dt <= 0f)
            {
                return;
            }
            m_Stamp = now;
            if (!m_Enabled)
            {
                return;
            }
            m_Time += dt * m_Speed;
            if (m_WrapMode != WrapMode.Default && m_WrapMode != WrapMode.Once)
            {
                return;
            }
            float len = length;
            if (m_Speed > 0f && m_Time >= len)
            {
                m_EndedAt = now - (m_Time - len) / m_Speed;
            }
            else if (m_Speed < 0f && m_Time <= 0f)
            {
                m_EndedAt = now - m_Time / m_Speed;
            }
            else
            {
                return;
            }
            m_Enabled = false;
            m_Time = 0f;
        }

        /// <summary>Stops the state and puts its time back to the start.</summary>
        internal void StopNow()
        {
            m_Enabled = false;
            m_Time = 0f;
            m_Weight = 0f;
            m_Stamp = Time.time;
        }

        /// <summary>Starts the state at full weight from where its time stands.</summary>
        internal void StartAt(float start, float targetWeight)
        {
            m_Enabled = true;
            m_Weight = targetWeight;
            m_Stamp = start;
        }
    }

    /// <summary>
    /// Plays animation clips on an object. Nothing moves; the component keeps one AnimationState
    /// a clip (from clip and clips, or added when a clip is asked for by a name it does not know,
    /// with a placeholder clip of one second) and runs their time with game time.
    /// </summary>
    public class Animation : Behaviour, IEnumerable
    {
        /// <summary>The clips the component holds.</summary>
        public AnimationClip[] clips = new AnimationClip[0];
        /// <summary>Whether the default clip plays when the object first appears in the scene.</summary>
        public bool playAutomatically = true;

        internal AnimationClip m_Clip;
        internal List<AnimationState> m_States;
        internal List<QueuedPlay> m_Queue = new List<QueuedPlay>();
        internal bool m_AutoPlayed;

        /// <summary>A clip waiting in the queue of CrossFadeQueued.</summary>
        internal sealed class QueuedPlay
        {
            internal AnimationState state;
            internal QueueMode queue;
            internal PlayMode mode;
            internal float at;
        }

        /// <summary>
        /// The default clip, played by Play() and at the start with playAutomatically. Set on a
        /// component already in the scene, it is not played automatically any more.
        /// </summary>
        public AnimationClip clip
        {
            get { return m_Clip; }
            set
            {
                if (m_GameObject != null && m_GameObject.m_InScene)
                {
                    m_AutoPlayed = true;
                }
                m_Clip = value;
                if (m_States != null && !Object.IsNull(value) && Find(value.name) == null)
                {
                    AddState(value, value.name);
                }
            }
        }

        /// <summary>
        /// The state of the named clip; an unknown name adds a state with a placeholder clip of
        /// one second.
        /// </summary>
        public AnimationState this[string name]
        {
            get
            {
                Sync();
                return GetState(name, true);
            }
        }

        /// <summary>
        /// Whether the named clip plays.
        /// </summary>
        public bool IsPlaying(string name)
        {
            Sync();
            AnimationState state = GetState(name, false);
            return state != null && state.m_Enabled;
        }

        /// <summary>
        /// Plays the default clip at once, stopping the clips of its layer.
        /// </summary>
        public bool Play()
        {
            if (Object.IsNull(clip))
            {
                return false;
            }
            return Play(clip.name, PlayMode.StopSameLayer);
        }

        /// <summary>
        /// Plays the named clip at once, stopping the clips of its layer.
        /// </summary>
        public bool Play(string animation)
        {
            return Play(animation, PlayMode.StopSameLayer);
        }

        /// <summary>
        /// Plays the named clip at once, stopping the clips of its layer or all clips. A clip that
        /// already plays goes on from where it is.
        /// </summary>
        public bool Play(string animation, PlayMode mode)
        {
            Sync();
            m_AutoPlayed = true;
            AnimationState state = GetState(animation, true);
            if (state == null)
            {
                // No clip name: nothing plays, as Unity answers false.
                return false;
            }
            StopOthers(state, mode);
            state.StartAt(Time.time, 1f);
            return true;
        }

        /// <summary>
        /// Fades the named clip in over 0.3 seconds, fading out the clips of its layer.
        /// </summary>
        public void CrossFade(string animation)
        {
            CrossFade(animation, 0.3f, PlayMode.StopSameLayer);
        }

        /// <summary>
        /// Fades the named clip in over fadeLength seconds, fading out the clips of its layer.
        /// </summary>
        public void CrossFade(string animation, float fadeLength)
        {
            CrossFade(animation, fadeLength, PlayMode.StopSameLayer);
        }

        /// <summary>
        /// Fades the named clip in, fading out the clips of its layer or all clips. Here the fade
        /// is at once: the others stop, the clip plays at full weight.
        /// </summary>
        public void CrossFade(string animation, float fadeLength, PlayMode mode)
        {
            Play(animation, mode);
        }

        /// <summary>
        /// Queues the named clip: with CompleteOthers it starts once every other clip has stopped,
        /// with PlayNow at once. Gives the state that will play.
        /// </summary>
        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue, PlayMode mode)
        {
            Sync();
            m_AutoPlayed = true;
            AnimationState state = GetState(animation, true);
            QueuedPlay q = new QueuedPlay();
            q.state = state;
            q.queue = queue;
            q.mode = mode;
            q.at = Time.time;
            m_Queue.Add(q);
            Sync();
            return state;
        }

        /// <summary>
        /// Blends the named clip towards targetWeight without stopping the others; here the
        /// weight is set at once and the clip plays.
        /// </summary>
        public void Blend(string animation, float targetWeight, float fadeLength)
        {
            Sync();
            m_AutoPlayed = true;
            AnimationState state = GetState(animation, true);
            if (!state.m_Enabled)
            {
                state.StartAt(Time.time, targetWeight);
            }
            state.m_Weight = targetWeight;
        }

        /// <summary>
        /// Stops every clip (their time goes back to the start) and empties the queue.
        /// </summary>
        public void Stop()
        {
            Sync();
            m_AutoPlayed = true;
            m_Queue.Clear();
            List<AnimationState> states = States;
            for (int i = 0; i < states.Count; i++)
            {
                states[i].StopNow();
            }
        }

        /// <summary>
        /// Stops the named clip (its time goes back to the start).
        /// </summary>
        public void Stop(string name)
        {
            Sync();
            AnimationState state = GetState(name, false);
            if (state != null)
            {
                state.StopNow();
            }
        }

        /// <summary>
        /// The states, one a clip.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            Sync();
            return new List<AnimationState>(States).GetEnumerator();
        }

        List<AnimationState> States
        {
            get
            {
                if (m_States == null)
                {
                    m_States = new List<AnimationState>();
                    if (!Object.IsNull(clip))
                    {
                        AddState(clip, clip.name);
                    }
                    if (clips != null)
                    {
                        for (int i = 0; i < clips.Length; i++)
                        {
                            if (!Object.IsNull(clips[i]) && Find(clips[i].name) == null)
                            {
                                AddState(clips[i], clips[i].name);
                            }
                        }
                    }
                }
                return m_States;
            }
        }

        AnimationState Find(string name)
        {
            List<AnimationState> states = m_States;
            for (int i = 0; i < states.Count; i++)
            {
                if (states[i].m_Name == name)
                {
                    return states[i];
                }
            }
            return null;
        }

        AnimationState AddState(AnimationClip c, string name)
        {
            AnimationState state = new AnimationState(this, c, name);
            m_States.Add(state);
            return state;
        }

        AnimationState GetState(string name, bool create)
        {
            List<AnimationState> states = States;
            if (name == null)
            {
                return null;
            }
            AnimationState state = Find(name);
            if (state == null && create)
            {
                AnimationClip placeholder = new AnimationClip();
                placeholder.name = name;
                state = AddState(placeholder, name);
            }
            return state;
        }

        void StopOthers(AnimationState keep, PlayMode mode)
        {
            List<AnimationState> states = States;
            for (int i = 0; i < states.Count; i++)
            {
                AnimationState s = states[i];
                if (s != keep && (mode == PlayMode.StopAll || s.m_Layer == keep.m_Layer))
                {
                    s.StopNow();
                }
            }
        }

        /// <summary>
        /// Runs every state's time up to now, plays the default clip the first time the object is
        /// seen in the scene (playAutomatically), and starts queued clips whose turn has come (at
        /// the moment the others ended).
        /// </summary>
        internal void Sync()
        {
            float now = Time.time;
            List<AnimationState> states = States;
            for (int i = 0; i < states.Count; i++)
            {
                states[i].Advance(now);
            }
            if (!m_AutoPlayed && playAutomatically && !Object.IsNull(clip) && enabled && m_GameObject != null
                && m_GameObject.m_InScene && m_GameObject.activeInHierarchy)
            {
                m_AutoPlayed = true;
                AnimationState state = GetState(clip.name, true);
                StopOthers(state, PlayMode.StopSameLayer);
                state.StartAt(now, 1f);
            }
            while (m_Queue.Count > 0)
            {
                QueuedPlay q = m_Queue[0];
                float start = now;
                if (q.queue == QueueMode.CompleteOthers)
                {
                    bool busy = false;
                    start = q.at;
                    for (int i = 0; i < states.Count; i++)
                    {
                        if (states[i].m_Enabled)
                        {
                            busy = true;
                        }
                        if (states[i].m_EndedAt > start)
                        {
                            start = states[i].m_EndedAt;
                        }
                    }
                    if (busy)
                    {
                        break;
                    }
                    if (start > now)
                    {
                        start = now;
                    }
                }
                m_Queue.RemoveAt(0);
                StopOthers(q.state, q.mode);
                q.state.m_Time = 0f;
                q.state.StartAt(start, 1f);
                q.state.Advance(now);
            }
        }
    }
}
