// Stand-in for the Unity engine (rendering: sprites, materials, textures, animators, particles): written from the game's calls.
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite(string name = "Sprite") { this.name = name; }
    }

    public class Material : Object
    {
        public Material(string name = "Material") { this.name = name; }
    }

    // Keeps no pixels: nothing is drawn.
    public class Texture2D : Object
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { }
        public void ReadPixels(Rect source, int destX, int destY) { }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
    }

    public class Animator : Behaviour { }

    // Play runs for `duration` seconds of scaled time, or until Stop when `loop` is set.
    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public float duration = 1;
        public bool loop;
        bool playing;
        float end;
        public bool isPlaying => playing && (loop || Time.time < end);
        public void Play() { playing = true; end = Time.time + duration; }
        public void Stop() => playing = false;
    }
}
