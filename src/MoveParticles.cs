/*
 * Pulls a particle system's live particles toward a destination for a fixed duration. As they near
 * it they fade, and once close enough they are killed. DoMove records the points and starts a
 * coroutine. Each frame it reads the particles, adjusts their alpha, lifetime and velocity, and
 * writes them back.
 */
using UnityEngine;

namespace Zalvevex
{
public class MoveParticles : MonoBehaviour
{
	[SerializeField]
	protected float _duration;
	[SerializeField]
	protected float _fadeDistance;
	[SerializeField]
	protected float _killDistance;
	[SerializeField]
	protected float _startDelay;
    [SerializeField]
    protected float _magnetPull;

	[SerializeField]
	protected ParticleSystem _particleSystem;

	private Vector3  _start, _destination;
	private float _progress;
	private ParticleSystem.Particle[] _particles;

	private void Awake()
	{
		// The buffer holds at least 15 particles, and the coroutine grows it when the system has
		// more.
		_particles = new ParticleSystem.Particle[Mathf.Max(15, _particleSystem.particleCount)];
	}

    private float Progress
    {
        get
        {
            return _progress;
        }
        set
        {
            _progress =  value;
        }
    }

	public void DoMove(Vector3 start, Vector3 destination)
	{
		_progress   = 0;
		_destination = destination;
		_start = start;

		StartCoroutine( Coroutine() );
	}

	private System.Collections.IEnumerator Coroutine()
	{
		var startTime = Time.time;
		while( Time.time < startTime + _duration )
		{
            if (_particleSystem.particleCount > _particles.Length)
            {
                _particles = new ParticleSystem.Particle[_particleSystem.particleCount];
            }

			var count = _particleSystem.GetParticles( _particles );


			for( int i = 0; i < count; i++ )
			{
                // A particle is pulled only after it has lived longer than _startDelay; before
                // that its velocity change is zero.
                var dV = _particleSystem.startLifetime - _particles[i].lifetime > _startDelay ?
                    _destination - _particles[i].position : Vector3.zero;
                var dist = _destination.y - _particles[i].position.y;

                var col = _particles[i].color;
                // Alpha is 255 at _fadeDistance and falls linearly to 0 at _killDistance. For
                // example, with kill 0 and fade 2, a particle 1 unit below the destination gets
                // 127.
                col.a = (byte)Mathf.Lerp(0, 255, Mathf.InverseLerp(_killDistance, _fadeDistance, dist));
                _particles[i].color = col;

                if ( dist < _killDistance )
                {
                    _particles[i].lifetime = 0;
                }

                _particles[i].velocity += dV / dist * _magnetPull * Time.deltaTime;
			}

			_particleSystem.SetParticles( _particles, count );

			yield return null;
		}
	}
}
}
