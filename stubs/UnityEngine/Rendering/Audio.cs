// Stand-in for the Unity engine: audio clips, sources and the listener volume, nothing heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        [SerializeField] int _samples;
        [SerializeField] int _frequency = 44100;

        public float length => _frequency > 0 ? _samples / (float)_frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, _samples = lengthSamples, _frequency = frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;

        /// <summary>
        /// Play does nothing here, unlike Unity, which starts playing the clip.
        /// </summary>
        public void Play() { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }
}
