// Stand-in for UnityEngine's built-in components and assets: plain state, no physics, renderer or sound card.
// An AudioSource prints the clip it plays, as the speaker's stand-in.
using System;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;

        // No physics engine: the host decides where the pieces go.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class SphereCollider : Collider
    {
    }

    public class MeshCollider : Collider
    {
    }

    public class Collision
    {
        public Collision(Collider other)
        {
            collider = other;
        }

        public Collider collider { get; private set; }

        public Transform transform
        {
            get { return collider.transform; }
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        private bool m_ownMaterial;

        // As in Unity, the first use of material gives this renderer a copy of its own.
        public Material material
        {
            get
            {
                if (!m_ownMaterial)
                {
                    sharedMaterial = new Material { color = sharedMaterial.color };
                    m_ownMaterial = true;
                }
                return sharedMaterial;
            }
        }
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Does nothing here, whereas Unity's ParticleSystem.Play starts emitting particles.
        /// </summary>
        public void Play()
        {
        }
    }

    public class Camera : Component
    {
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool mute;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("[sound] " + clip.name + (loop ? " (loop)" : "") + (mute ? " (muted)" : ""));
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Texture2D : Object
    {
        private readonly byte[] m_bytes;

        internal Texture2D(byte[] bytes)
        {
            m_bytes = bytes;
        }

        public int width { get; set; }

        public int height { get; set; }

        /// <summary>
        /// Gives back the bytes the texture was made from, unencoded, whereas Unity encodes the
        /// texture's pixels as PNG.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            return m_bytes;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The rect and pivot are ignored here; only the texture is kept.
            return new Sprite { texture = texture };
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }
}
