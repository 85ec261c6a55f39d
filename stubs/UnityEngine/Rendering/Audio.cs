// Stand-in for the Unity engine: audio clips, sources and the listener volume, nothing heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        [SerializeField] int _samples;
        [SerializeField] int _frequency = 44100;
        [SerializeField] int _channels = 1;

        public int samples => _samples;
        public int frequency => _frequency;
        public int channels => _channels;
        public float length => _frequency > 0 ? _samples / (float)_frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, _samples = lengthSamples, _channels = channels, _frequency = frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        bool _playing;

        public bool isPlaying => _playing && clip != null;

        public void Play() { _playing = true; }
        public void Stop() { _playing = false; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }
}
