// Stand-in for the Unity engine (audio, silent): written from the game's calls.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
        public AudioClip(string name = "AudioClip", float length = 1) { this.name = name; this.length = length; }
    }

    // Silent: a source "plays" for its clip's length on unscaled time, or until Stop while looping.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        bool playing;
        float start;
        public bool isPlaying => playing && clip != null && isActiveAndEnabled && (loop || Time.unscaledTime - start < clip.length);
        public void Play() { playing = isActiveAndEnabled; start = Time.unscaledTime; }
        public void Stop() => playing = false;
    }
}
