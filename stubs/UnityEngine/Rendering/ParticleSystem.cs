// Stand-in for the Unity engine: ParticleSystem (its play state and main-module settings, no particles).
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField] internal MinMaxCurve _startSpeed = 5f;
        [SerializeField] internal MinMaxCurve _startLifetime = 5f;
        bool _playing;

        /// <summary>
        /// This flag stays true until Stop is called, unlike Unity, where a non-looping system
        /// stops by itself once it finishes.
        /// </summary>
        public bool isPlaying => _playing;
        public MainModule main => new MainModule(this);

        public void Play(bool withChildren = true) => Set(transform, true, withChildren);
        public void Stop(bool withChildren = true) => Set(transform, false, withChildren);

        static void Set(Transform t, bool playing, bool withChildren)
        {
            ParticleSystem system = t.gameObject.GetComponent<ParticleSystem>();
            if (system != null) system._playing = playing;
            if (!withChildren) return;
            for (int i = 0; i < t.childCount; i++)
                Set(t.GetChild(i), playing, true);
        }

        public struct MainModule
        {
            readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system) { _system = system; }

            public MinMaxCurve startSpeed { set => _system._startSpeed = value; }
            public MinMaxCurve startLifetime { set => _system._startLifetime = value; }
        }

        [Serializable]
        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant) { this.constant = constant; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
    }
}
