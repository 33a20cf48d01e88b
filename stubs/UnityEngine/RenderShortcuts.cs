// Stand-in for the Unity engine: the Component and GameObject shortcuts to the rendering, audio, animation and particle components.

namespace UnityEngine
{
    public partial class Component
    {
        /// <summary>The Renderer on the game object, or null.</summary>
        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        /// <summary>The AudioSource on the game object, or null.</summary>
        public AudioSource audio
        {
            get { return GetComponent<AudioSource>(); }
        }

        /// <summary>The Animation on the game object, or null.</summary>
        public Animation animation
        {
            get { return GetComponent<Animation>(); }
        }

        /// <summary>The Light on the game object, or null.</summary>
        public Light light
        {
            get { return GetComponent<Light>(); }
        }

        /// <summary>The Camera on the game object, or null.</summary>
        public Camera camera
        {
            get { return GetComponent<Camera>(); }
        }

        /// <summary>The ParticleEmitter on the game object, or null.</summary>
        public ParticleEmitter particleEmitter
        {
            get { return GetComponent<ParticleEmitter>(); }
        }
    }

    public sealed partial class GameObject
    {
        /// <summary>The Renderer on the game object, or null.</summary>
        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        /// <summary>The AudioSource on the game object, or null.</summary>
        public AudioSource audio
        {
            get { return GetComponent<AudioSource>(); }
        }

        /// <summary>The Animation on the game object, or null.</summary>
        public Animation animation
        {
            get { return GetComponent<Animation>(); }
        }

        /// <summary>The Light on the game object, or null.</summary>
        public Light light
        {
            get { return GetComponent<Light>(); }
        }

        /// <summary>The Camera on the game object, or null.</summary>
        public Camera camera
        {
            get { return GetComponent<Camera>(); }
        }

        /// <summary>The ParticleEmitter on the game object, or null.</summary>
        public ParticleEmitter particleEmitter
        {
            get { return GetComponent<ParticleEmitter>(); }
        }
    }
}
