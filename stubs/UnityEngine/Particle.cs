// Stand-in for the Unity engine: ParticleEmitter. No particles are made; the emitter keeps its settings.

namespace UnityEngine
{
    /// <summary>
    /// Emits particles. Nothing is drawn; the emitter keeps its settings.
    /// </summary>
    public class ParticleEmitter : Component
    {
        internal bool m_Enabled = true;

        /// <summary>Whether particles are emitted all the time.</summary>
        public bool emit = true;
        /// <summary>The fewest particles emitted a second.</summary>
        public float minEmission = 50f;
        /// <summary>The most particles emitted a second.</summary>
        public float maxEmission = 50f;

        /// <summary>Whether the emitter runs.</summary>
        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        /// <summary>
        /// Emits a burst of particles; none are made here.
        /// </summary>
        public void Emit()
        {
        }

        /// <summary>
        /// Emits count particles at once; none are made here.
        /// </summary>
        public void Emit(int count)
        {
        }
    }
}
