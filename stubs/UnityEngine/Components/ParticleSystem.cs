// Stand-in for UnityEngine.ParticleSystem: only the members this project calls. It emits no
// particles. Play starts it and Stop ends it; as a non-looping system it stops playing by itself
// once main.duration seconds (game time) have passed, so callers that wait for the end go on.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private bool _playing;
        private float _playStartTime;
        private float _duration = 5f;
        private int _maxParticles = 1000;
        private MinMaxGradient _startColor;
        private float _shapeArc = 360f;
        private Vector3 _shapeBox = Vector3.one;
        private bool _emissionEnabled = true;

        public bool isPlaying
        {
            get { return _playing && Time.time - _playStartTime < _duration; }
        }

        public MainModule main { get { return new MainModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public void Play(bool withChildren = true)
        {
            _playing = true;
            _playStartTime = Time.time;
        }

        public void Stop()
        {
            _playing = false;
        }

        // No particles are alive in the stand-in.
        public int GetParticles(Particle[] particles)
        {
            return 0;
        }

        public void SetParticles(Particle[] particles, int size)
        {
        }

        // Module views write through to their particle system, as in Unity.
        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            public float duration { get { return _system._duration; } set { _system._duration = value; } }
            public int maxParticles { get { return _system._maxParticles; } set { _system._maxParticles = value; } }
            public MinMaxGradient startColor { get { return _system._startColor; } set { _system._startColor = value; } }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem _system;

            internal ShapeModule(ParticleSystem system)
            {
                _system = system;
            }

            public float arc { get { return _system._shapeArc; } set { _system._shapeArc = value; } }
            public Vector3 box { get { return _system._shapeBox; } set { _system._shapeBox = value; } }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem _system;

            internal EmissionModule(ParticleSystem system)
            {
                _system = system;
            }

            public bool enabled { get { return _system._emissionEnabled; } set { _system._emissionEnabled = value; } }
        }

        // Nothing is drawn, so a gradient keeps no colours.
        public struct MinMaxGradient
        {
            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient();
            }
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public float startLifetime { get; }
            public float remainingLifetime { get; set; }
        }
    }
}
