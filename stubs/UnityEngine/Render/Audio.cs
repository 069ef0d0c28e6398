// Stands in for UnityEngine.AudioSource and AudioClip: no sound device; Play prints "sound: <clip or object name>" to
// Engine.Output so a player can hear it, and isPlaying holds for the clip's length (until Stop when it loops or has no length).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Seconds (settable here, unlike Unity).</summary>
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        bool playing;
        float played;

        public bool isPlaying => playing;
        public void Play()
        {
            playing = true; played = 0;
            Engine.Output?.Invoke("sound: " + (clip != null ? clip.name : name));
        }
        public void Stop() => playing = false;

        void Update()
        {
            played += Time.deltaTime;
            if (playing && !loop && clip != null && clip.length > 0 && played >= clip.length) playing = false;
        }
    }
}
