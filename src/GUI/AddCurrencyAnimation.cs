using UnityEngine;

namespace Zalvevex.GUI
{
    /// <summary>
    /// Shows currency being added: a burst of particles, one per unit up to _maxParticles, that
    /// fly from where the player clicked to the counter at _target.
    /// </summary>
    public class AddCurrencyAnimation : MonoBehaviour
    {
        [SerializeField]
        protected ParticleSystem _particleSystem;
        [SerializeField]
        protected MoveParticles _moveParticles;
        [SerializeField]
        protected Transform _target;
        [SerializeField]
        protected int _maxParticles = 20;
        [SerializeField]
        protected float _animTime = 1f;

        /// <summary>
        /// Seconds until the particles reach the counter; the counter waits this long before it
        /// counts up.
        /// </summary>
        public float CurencyAnimTime
        {
            get { return _animTime; }
        }

        /// <summary>
        /// With no click source the particles start at this object.
        /// </summary>
        public void Show(int amount, Transform clickSource)
        {
            Vector3 start = clickSource != null ? clickSource.position : transform.position;
            _particleSystem.transform.position = start;
            _particleSystem.Emit(Mathf.Clamp(amount, 1, _maxParticles));
            _moveParticles.DoMove(start, _target.position);
        }
    }
}
