using DG.Tweening;
using UnityEngine;

namespace Zalvevex
{
    /// <summary>
    /// Fades out the particles of a system instead of cutting them off.
    /// </summary>
    public class FadeParticles : MonoBehaviour
    {
        [SerializeField]
        protected ParticleSystem _particleSystem;
        [SerializeField]
        protected float _duration = 0.5f;

        private ParticleSystem.Particle[] _particles = new ParticleSystem.Particle[0];
        private float _alpha;

        /// <summary>
        /// Stops emitting, lowers the alpha of the live particles to zero over _duration seconds,
        /// then removes them. A tween does the fading, so it also runs when the object has just
        /// been deactivated with its screen.
        /// </summary>
        public void FadeOut()
        {
            _particleSystem.Stop();
            _alpha = 1f;
            DOTween.To(() => _alpha, SetAlpha, 0f, _duration).OnComplete(() => _particleSystem.SetParticles(_particles, 0));
        }

        private void SetAlpha(float alpha)
        {
            _alpha = alpha;
            if (_particleSystem.particleCount > _particles.Length)
            {
                _particles = new ParticleSystem.Particle[_particleSystem.particleCount];
            }

            int count = _particleSystem.GetParticles(_particles);
            for (int i = 0; i < count; i++)
            {
                // A particle never gets brighter: one already more transparent keeps its alpha.
                Color32 color = _particles[i].color;
                color.a = (byte)Mathf.Min(color.a, 255f * alpha);
                _particles[i].color = color;
            }
            _particleSystem.SetParticles(_particles, count);
        }
    }
}
