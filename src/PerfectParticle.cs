using UnityEngine;

namespace Zalvevex
{
public class PerfectParticle : MonoBehaviour
{	
	public int				   particleCount		= 15;
	public bool				   emitInCirlce			= true;
    public AudioClip           sound;
    public float               soundVolume          = 1;
	private ParticleSystem	   _pSystem;
	private ParticleSystem.Particle [] _particles;
	private Transform		   _transform;
	
	private void Awake()
	{
		_pSystem = GetComponentInChildren<ParticleSystem>();
		// Play reads every live particle; the buffer starts at one burst and grows as needed.
		_particles = new ParticleSystem.Particle[ particleCount ];

        _transform = transform;
	}

	/// <summary>
	/// Subscribes on enable and unsubscribes on disable, so a disabled effect never reacts to
	/// tricks.
	/// </summary>
	private void OnEnable()
    {		
        // Event.
        RoundManager.TrickMade.Add(HandleTrickMade);
        if (_pSystem.playOnAwake)
            Play();
    }

	private void OnDisable()
    {
		RoundManager.TrickMade.Remove(HandleTrickMade);
	}

    private void HandleTrickMade(RoundManager.TrickMadeData data)
    {
        if (data.score == TrickScore.Perfect)
            Play();
    }

    [ContextMenu("Play")]
    public void Play()
    {
        if (emitInCirlce)
        {
            UISound.Player.PlayClip(sound, soundVolume, true);

            // Emits the burst, then reads back the live particles and repositions the burst's,
            // the last particleCount of them; particles of an earlier burst stay as they are.
            _pSystem.Emit(particleCount);
            if (_particles.Length < _pSystem.particleCount)
                _particles = new ParticleSystem.Particle[_pSystem.particleCount];
            int count = _pSystem.GetParticles(_particles);
            for (int i = 0; i < particleCount; i++)
            {
                // The particles are evenly spaced around the Z axis. With 15 particles they sit
                // 24° apart at radius 0.11 and move outward at 0.22.
                Vector3 initPos = Quaternion.AngleAxis(i * 360f / particleCount, Vector3.forward) * Vector3.up * 0.11f;
                _particles[count - particleCount + i].position = initPos + _transform.position;
                _particles[count - particleCount + i].velocity = initPos * 2;
            }
            _pSystem.SetParticles(_particles, count);
        }
        else
            _pSystem.Play();
    }
}
}
