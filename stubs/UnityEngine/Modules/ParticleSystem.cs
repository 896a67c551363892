// Stand-in for the Unity engine: ParticleSystem. Nothing is drawn and nothing is emitted over time;
// particles made by Emit keep their state, and move and age by their velocity and lifetime in game
// time whenever the code reads them.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        readonly List<Particle> _particles = new List<Particle>();
        float _updatedAt;
        bool _playing;
        [SerializeField] bool _emissionEnabled = true;

        [field: SerializeField] public bool playOnAwake { get; set; } = true;
        [field: SerializeField] public float startLifetime { get; set; } = 5f;
        public bool isPlaying { get { return _playing; } }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public int particleCount
        {
            get { Age(); return _particles.Count; }
        }

        public void Play() { _playing = true; }

        public void Stop() { _playing = false; }

        public void Emit(int count)
        {
            Age();
            for (int i = 0; i < count; i++)
                _particles.Add(new Particle { position = transform.position, lifetime = startLifetime, color = new Color32(255, 255, 255, 255) });
        }

        public int GetParticles(Particle[] particles)
        {
            Age();
            int n = Mathf.Min(particles.Length, _particles.Count);
            _particles.CopyTo(0, particles, 0, n);
            return n;
        }

        /// <summary>Replaces the live particles with the first size ones given; those with no lifetime left die.</summary>
        public void SetParticles(Particle[] particles, int size)
        {
            Age();
            _particles.Clear();
            for (int i = 0; i < size && i < particles.Length; i++)
                if (particles[i].lifetime > 0f) _particles.Add(particles[i]);
        }

        void Age()
        {
            float dt = Time.time - _updatedAt;
            _updatedAt = Time.time;
            if (dt <= 0f) return;
            for (int i = _particles.Count - 1; i >= 0; i--)
            {
                var p = _particles[i];
                p.lifetime -= dt;
                p.position += p.velocity * dt;
                if (p.lifetime <= 0f) _particles.RemoveAt(i);
                else _particles[i] = p;
            }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem _system;

            internal EmissionModule(ParticleSystem system) { _system = system; }

            public bool enabled
            {
                get { return _system._emissionEnabled; }
                set { _system._emissionEnabled = value; }
            }
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            /// <summary>The lifetime left, in seconds.</summary>
            public float lifetime { get; set; }
            public Color32 color { get; set; }
        }
    }
}
