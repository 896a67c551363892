/*
 * Plays randomly chosen clips with randomized pitch on Sound's rotating sources, for one-shots,
 * scheduled repeats and closing sounds. bufferSize sets how many sources rotate, which lets
 * repeats scheduled on the DSP clock overlap. Each frame, Update handles three things: a pending
 * end sound, the repeat scheduler and, with destroyOnEnd set, returning the object to the pool
 * once the last clip's length has passed.
 */
namespace Zalvevex.Common
{
    using UnityEngine;
    using System.Collections.Generic;

    public class SoundPlayer : Sound
    {
        public AudioClip[] sounds;
        public AudioClip[] alternativeSounds;
        public AudioClip[] endSounds;
        public float pitch = 1;
        public float pitchVariation;
        public bool playOnStart;
        public bool destroyOnEnd;
        public int bufferSize = 1;

        bool _ending;
        float _elapsed;
        float _waitTime;
        bool _isRepeating;
        double _nextClipTime;
        double _lastClipTime;
        double _repeatDelay;

        protected override void Awake()
        {
            base.Awake();
            // Index 0 is the object's own source from base.Awake. A bufferSize of 3 adds two more;
            // 1 or less adds none.
            for (int i = 1; i < bufferSize; i++) {
                AddAudioSource();
            }
        }

        protected override void Start()
        {
            base.Start();
            _ending = false;
            _isRepeating = false;
            if (playOnStart) {
                Play();
            }
        }

        void Update()
        {
            // Waits until the current source has stopped, then plays one random end clip a single
            // time.
            if (_ending && Audio.isPlaying == false) {
                PlayClip(endSounds[Random.Range(0, endSounds.Length)]);
                _ending = false;
            }
            RepeatingUpdate();

            _elapsed += Time.deltaTime;
            if (_elapsed > _waitTime && destroyOnEnd) {
                ObjectPoolManager.DestroyPooled(gameObject);
            }
        }

        public void RepeatingUpdate()
        {
            if (!_isRepeating) {
                return;
            }

            double time = AudioSettings.dspTime;
            // Queues each clip half a delay ahead on the DSP clock. With delay 1 and next start
            // 10.0, once dspTime passes 9.5 a clip is queued for 10.0 and the next start becomes
            // 11.0. The index then moves on, so the queued source is not reconfigured unless only
            // one source exists.
            if (time + _repeatDelay * 0.5 > _nextClipTime) {
                Audio.clip = RandomClip;
                Audio.pitch = RandomPitch;
                Audio.PlayScheduled(_nextClipTime);
                _lastClipTime = _nextClipTime;
                _nextClipTime += _repeatDelay;
                MoveToNextAudio();
            }
        }

        public void End()
        {
            // Only arms the end sound when one exists. Update plays it.
            if (endSounds.Length > 0) {
                _ending = true;
            }
        }

        public void Play(bool oneShot = true)
        {
            AudioClip clip = RandomClip;
            PlayClip(clip, oneShot);

            if (destroyOnEnd) {
                _elapsed = 0;
                // One frame of slack keeps the object alive until the clip has finished, before
                // Update pools it.
                _waitTime = clip.length + Time.deltaTime;
            }
        }

        public void PlayDelayed(float delay)
        {
            AudioClip clip = RandomClip;
            Audio.clip = clip;
            // Keeps the source's current pitch and volume. The delay is added to the wait before
            // pooling.
            Audio.PlayDelayed(delay);

            if (destroyOnEnd) {
                _elapsed = 0;
                _waitTime = clip.length + Time.deltaTime + delay;
            }
        }

        public void Repeat(double delay, double startDelay = 0)
        {
            // A second call while repeating is ignored, so the delay changes only after
            // StopRepeating.
            if (_isRepeating) {
                return;
            }

            _isRepeating = true;
            _repeatDelay = delay;
            _nextClipTime = AudioSettings.dspTime + startDelay;
            // Resets every source to the stored volume, since PlayClip may have set a different
            // loudness on individual sources.
            ApplyVolume();
            // Keeps at least one delay between clips across a stop and restart. With the last clip
            // at 10.0, delay 1 and a restart at 10.3, the next start is 11.0.
            if (_nextClipTime - _lastClipTime < _repeatDelay) {
                _nextClipTime = _lastClipTime + _repeatDelay;
            }
        }

        public void StopRepeating()
        {
            _isRepeating = false;
        }

        public void PlayAlternative()
        {
            PlayClip(alternativeSounds[Random.Range(0, alternativeSounds.Length)]);
        }

        public void PlayRandomClip(List<AudioClip> audioList, bool oneShot = true)
        {
            PlayClip(audioList[Random.Range(0, audioList.Count)], oneShot);
        }

        public void PlayClip(AudioClip clip, bool oneShot = true)
        {
            PlayClip(clip, _currentVolume, oneShot);
        }

        public void PlayClip(AudioClip clip, float volume, bool oneShot = true)
        {
            PlayClip(clip, volume, RandomPitch, oneShot);
        }

        public void PlayClip(AudioClip clip, float volume, float pitch, bool oneShot = true)
        {
            Audio.pitch = pitch;
            Loudness.SetLoudness(Audio, volume);
            // PlayOneShot layers the clip over whatever is playing and leaves the clip field
            // unchanged. The other path replaces the clip and restarts the source.
            if (oneShot)
            {
                Audio.PlayOneShot(clip);
            } else
            {
                Audio.clip = clip;
                Audio.Play();
            }
        }

        public void Stop()
        {
            Audio.Stop();
        }

        public bool IsPlaying {
            get {
                return Audio.isPlaying;
            }
        }

        protected AudioClip RandomClip {
            get {
                return sounds[Random.Range(0, sounds.Length)];
            }
        }

        protected float RandomPitch {
            get {
                // Spreads the pitch evenly around the base value: pitch 1 with pitchVariation 0.1
                // gives values from 0.9 to 1.1.
                return pitch - pitchVariation + 2 * pitchVariation * Random.value;
            }
        }
    }
}
