// Stand-in for the Unity engine: AudioSource, AudioListener, AudioSettings and the AudioMixer. Nothing
// is sounded; a source keeps its settings and plays on the audio clock (unscaled time, held while
// AudioListener.pause is on) for the length of its clip.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public sealed class AudioSource : Behaviour
    {
        bool _playing;
        double _end;
        double _oneShotEnd = double.NegativeInfinity;

        [field: SerializeField] public AudioClip clip { get; set; }
        [field: SerializeField] public bool loop { get; set; }
        /// <summary>
        /// This stub keeps any volume exactly as set, while Unity clamps AudioSource.volume to the
        /// range 0 to 1.
        /// </summary>
        [field: SerializeField] public float volume { get; set; } = 1f;
        [field: SerializeField] public bool mute { get; set; }
        [field: SerializeField] public float pitch { get; set; } = 1f;
        [field: SerializeField] public AudioRolloffMode rolloffMode { get; set; }
        [field: SerializeField] public float minDistance { get; set; } = 1f;
        [field: SerializeField] public float maxDistance { get; set; } = 500f;
        [field: SerializeField] public float dopplerLevel { get; set; } = 1f;
        [field: SerializeField] public float spatialBlend { get; set; }
        [field: SerializeField] public bool ignoreListenerPause { get; set; }
        [field: SerializeField] public bool ignoreListenerVolume { get; set; }
        [field: SerializeField] public bool bypassEffects { get; set; }

        double Now { get { return ignoreListenerPause ? AudioSettings.dspTime : AudioListener.Clock; } }

        public bool isPlaying
        {
            get
            {
                double now = Now;
                return _playing && (loop || now < _end) || now < _oneShotEnd;
            }
        }

        double Length(AudioClip c) { return c.length / Mathf.Max(Mathf.Abs(pitch), 0.01f); }

        bool CanPlay()
        {
            if (enabled && gameObject.activeInHierarchy) return true;
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }

        public void Play() { PlayScheduled(AudioSettings.dspTime); }

        public void PlayDelayed(float delay) { PlayScheduled(AudioSettings.dspTime + delay); }

        /// <summary>Starts at a time of AudioSettings.dspTime.</summary>
        public void PlayScheduled(double time)
        {
            if (!CanPlay() || clip == null) return;
            double start = Now + System.Math.Max(0.0, time - AudioSettings.dspTime);
            _playing = true;
            _end = start + Length(clip);
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (!CanPlay() || clip == null) return;
            _oneShotEnd = System.Math.Max(_oneShotEnd, Now + Length(clip));
        }

        public void Stop()
        {
            _playing = false;
            _oneShotEnd = double.NegativeInfinity;
        }

        void OnDisable() { Stop(); }
    }

    public sealed class AudioListener : Behaviour
    {
        static bool _pause;
        static double _pausedAt, _pausedTotal;

        static AudioListener() { EngineLoop.Resetting += () => { _pause = false; _pausedTotal = 0; }; }

        /// <summary>Pauses the audio clock of every source that does not ignore the listener pause.</summary>
        public static bool pause
        {
            get { return _pause; }
            set
            {
                if (_pause == value) return;
                _pause = value;
                if (value) _pausedAt = AudioSettings.dspTime;
                else _pausedTotal += AudioSettings.dspTime - _pausedAt;
            }
        }

        internal static double Clock { get { return (_pause ? _pausedAt : AudioSettings.dspTime) - _pausedTotal; } }
    }

    public sealed class AudioSettings
    {
        /// <summary>The audio clock in seconds: the engine's unscaled time.</summary>
        public static double dspTime { get { return Time.unscaledTime; } }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Keeps the exposed parameters set on it; a parameter never set is not found.</summary>
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> _values = new Dictionary<string, float>();

        internal AudioMixer() { }

        /// <summary>
        /// This stub stores a value under any name and always returns true, unlike Unity, which
        /// returns false when the mixer exposes no parameter of that name.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            _values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) { return _values.TryGetValue(name, out value); }
    }
}
