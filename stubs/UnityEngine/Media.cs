// Stand-in for the Unity engine, not the engine: camera, sound, sprites and particles. Nothing is drawn
// or heard; each clip started prints "sound NAME".
using System;

namespace UnityEngine
{
    public class Camera : Component
    {
        public float orthographicSize = 5;
        public float aspect = 16f / 9;

        public static Camera main
        {
            // Any live camera counts here, whatever its tag; Unity's Camera.main needs the
            // MainCamera tag.
            get { return FindObjectOfType<Camera>(); }
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var centre = transform.position;
            return new Vector3(centre.x + (position.x - 0.5f) * 2 * orthographicSize * aspect, centre.y + (position.y - 0.5f) * 2 * orthographicSize, centre.z + position.z);
        }
    }

    public class AudioClip : Object
    {
        public float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1;
        float endTime = -1;

        public bool isPlaying
        {
            get { return Time.fixedTime < endTime; }
        }

        public void Play()
        {
            endTime = Time.fixedTime + clip.length;
            Console.WriteLine("sound " + clip.name);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            Console.WriteLine("sound " + clip.name);
        }
    }

    // A blank placeholder with a name and a size.
    public class Sprite : Object
    {
        public Bounds bounds;

        public Sprite(string name, float width, float height)
        {
            this.name = name;
            bounds.size = new Vector3(width, height, 0);
        }
    }

    public class Renderer : Component
    {
        public int sortingOrder;

        public virtual Bounds bounds
        {
            get { return new Bounds(); }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color32 color = new Color32(255, 255, 255, 255);

        public override Bounds bounds
        {
            get { return sprite.bounds; }
        }
    }

    // Alive for its duration after it became active.
    public class ParticleSystem : Component
    {
        public float duration = 1;
        float startTime;

        void OnEnable()
        {
            startTime = Time.fixedTime;
        }

        public bool IsAlive(bool withChildren)
        {
            // Alive only by time since enabling. withChildren is ignored, and particles still
            // showing after the duration keep a Unity system alive but not this one.
            return Time.fixedTime < startTime + duration;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Sprite sprite;
    }
}
