// Stand-in of the Unity engine (not Unity's code): the built-in components and assets the game
// calls. No rendering and no physics: a Rigidbody keeps its flags and the force it was given,
// and contacts come from the host through SendMessage.
using System;

namespace UnityEngine
{
    public enum RigidbodyConstraints
    {
        None = 0
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
        public Vector3 velocity;
        Vector3 m_force;

        public void AddRelativeForce(Vector3 force)
        {
            m_force = m_force + force;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class MeshCollider : Collider
    {
        public bool convex;
    }

    public class MeshRenderer : Component
    {
        Material m_material;

        /// <summary>
        /// Like Unity's renderer.material, a copy that belongs to this renderer.
        /// </summary>
        public Material material
        {
            get { return m_material; }
            set { m_material = value == null ? null : new Material(value); }
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;

        internal Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }
    }

    public class Sprite : Object
    {
        internal Sprite()
        {
        }
    }

    public class AudioClip : Object
    {
        internal AudioClip()
        {
        }
    }

    public class Camera : Behaviour
    {
    }

    public class ParticleSystem : Component
    {
        Color m_startColor = Color.white;

        public MainModule main { get { return new MainModule(this); } }

        public struct MainModule
        {
            readonly ParticleSystem m_system;

            internal MainModule(ParticleSystem system)
            {
                m_system = system;
            }

            public Color startColor
            {
                get { return m_system.m_startColor; }
                set { m_system.m_startColor = value; }
            }
        }
    }

    public class Collision
    {
        /// <summary>
        /// Stand-in only: the host makes the contact.
        /// </summary>
        public Collision(Collider collider)
        {
            this.collider = collider;
        }

        public Collider collider { get; private set; }
    }

    /// <summary>
    /// Plays nothing: it prints what starts and stops.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("[audio] play " + (clip == null ? "nothing" : clip.name) + (loop ? " (loop)" : ""));
        }

        public void Stop()
        {
            if (isPlaying)
            {
                isPlaying = false;
                Console.WriteLine("[audio] stop " + clip.name);
            }
        }
    }

    /// <summary>
    /// Stands for an object on the Android side: each call is printed and nothing answers.
    /// </summary>
    public class AndroidJavaObject
    {
        readonly string m_name;

        public AndroidJavaObject(string className)
        {
            m_name = className;
        }

        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject
        {
            return (T)new AndroidJavaObject(fieldName);
        }

        public void Call(string methodName, params object[] args)
        {
            Console.WriteLine("[android] " + m_name + "." + methodName + "(" + string.Join(", ", args) + ")");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
