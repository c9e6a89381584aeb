// Stand-in for the Unity engine's audio components (UnityEngine): AudioSource, AudioClip, AudioListener, AudioLowPassFilter; plain state, no sound.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; internal set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, time;
        public bool mute, loop;
        bool playing;
        public bool isPlaying => playing;
        public void Play() { playing = clip != null; time = 0; }
        /// <summary>
        /// Does nothing here, whereas Unity plays the clip once without stopping the current clip.
        /// </summary>
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
        public void Stop() { playing = false; time = 0; }
        public void Pause() => playing = false;
    }

    public class AudioListener : Behaviour
    {
        public static bool pause;
        public static float volume = 1f;
    }

    public class AudioLowPassFilter : Behaviour { }
}
