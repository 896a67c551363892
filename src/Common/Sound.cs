/*
 * Wraps one or more AudioSources on the same GameObject, treats one as current and rotates through
 * them by index. Initialization is lazy and runs only once: Awake, the Audio getter and
 * ApplyVolume all call Initialize. Initialize builds the list from the object's own AudioSource
 * and records its starting loudness. CrossFade starts a new clip on the next source, and a
 * coroutine trades the two volumes over time. When the fade ends, the index advances, so the new
 * source becomes Audio.
 */
namespace Zalvevex.Common
{
	using System.Collections;
	using System.Collections.Generic;

	using DG.Tweening;

	using UnityEngine;

	public class Sound : Base
	{
		public const string VO_TAG = "VoiceSource";

		public enum SoundType
		{
            SFX = 0,
            UI = 1,
            MUSIC = 2,
            VO = 3,
            UI_MENU = 4
        };

		public SoundType soundType;

		private List<AudioSource>	_audioList;
		private int					_currentAudioIdx;
		protected float				_initialVolume;
		protected float				_currentVolume;

		private float 				_timeElapsed;
		private bool				_initialized;

		protected override void Awake()
		{
			base.Awake();
			Initialize();
		}

		protected void Initialize()
		{
			if (_initialized) {
				return;
			}

			InitAudioList();

			_initialized = true;

			// With no AudioSource on the object, the list holds null and capturing the volume is
			// skipped.
			if (!Audio) {
				return;
			}

			_initialVolume = Loudness.GetLoudness(Audio);
			_currentVolume = _initialVolume;
			ApplyVolume();
		}

		protected void InitAudioList()
		{
			_audioList = new List<AudioSource>
             {
                GetComponent<AudioSource>()
             };

			_currentAudioIdx = 0;
		}

		/// <summary>
		/// Copies the current source's spatial and playback settings so every source in the
		/// rotation sounds alike. Clip and loop are left to the caller.
		/// </summary>
		protected void AddAudioSource()
		{
			AudioSource newSource = gameObject.AddComponent<AudioSource>();

            Loudness.SetLoudness(newSource, Loudness.GetLoudness(Audio));

			newSource.rolloffMode = Audio.rolloffMode;
			newSource.minDistance = Audio.minDistance;
			newSource.maxDistance = Audio.maxDistance;
			newSource.dopplerLevel = Audio.dopplerLevel;
			newSource.spatialBlend = Audio.spatialBlend;
			newSource.ignoreListenerPause = Audio.ignoreListenerPause;
			newSource.ignoreListenerVolume = Audio.ignoreListenerVolume;
			newSource.pitch = Audio.pitch;
			newSource.bypassEffects = Audio.bypassEffects;

			_audioList.Add(newSource);
		}

		/// <summary>
		/// Wraps around: with 3 sources and index 2 the result is 0. With a single source it is
		/// always 0, so the next source and the current one are the same.
		/// </summary>
		protected int NextAudioIndex {
			get { 
				return (_currentAudioIdx + 1) % _audioList.Count;
			}
		}

		/// <summary>
		/// Can be read before Awake because it initializes first.
		/// </summary>
		public AudioSource Audio {
			get {
				Initialize();
				return _audioList[_currentAudioIdx];
			}
		}

		protected AudioSource NextAudio {
			get {
				return _audioList[NextAudioIndex];
			}
		}

		protected List<AudioSource> AudioList {
			get {
				return _audioList;
			}
		}

		protected void MoveToNextAudio()
		{
			_currentAudioIdx = NextAudioIndex;
		}

		/// <summary>
		/// The Volume setter only stores the value, so ApplyVolume must run before a new volume is
		/// heard.
		/// </summary>
		protected void ApplyVolume()
		{
			Initialize();
			foreach (AudioSource src in _audioList) {
                Loudness.SetLoudness(src, _currentVolume);
            }
		}

		#region Sound methods

		public void CrossFade(AudioClip clip, float time)
		{
			Initialize();
			if (_audioList.Count < 2) {
				AddAudioSource();
			}

			NextAudio.clip	= clip;
			NextAudio.loop	= true;
			NextAudio.volume = 0;
			NextAudio.mute	= false;
			NextAudio.Play();

			// The incoming source starts silent and looping, and the coroutine raises it.
			StartCoroutine(CrossFadeRoutine(time));
		}

		public void FadeOut(float time)
		{
			// The lambdas re-read Audio on every tween step, so the fade follows the current
			// source even if the index moves. The source keeps playing at volume 0.
			DOTween.To(() => { return Audio.volume; }, x => Audio.volume = x, 0, time).SetEase(Ease.InOutCubic);
		}

		public void PlayLoop(AudioClip clip)
		{
			PlayLoop(clip, _currentVolume);
		}

		public void PlayLoop(AudioClip clip, float volume)
		{
			Audio.clip = clip;
			Audio.loop = true;
			Audio.mute = false;
            Loudness.SetLoudness(Audio, volume);

			// Mutes only the source at the next index. Any other sources keep their state.
			if (_audioList.Count > 1) {
				NextAudio.mute = true;
			}

			Audio.Play();
		}

		#endregion

		public float Volume {
			get {
				return _currentVolume;
			}

			set {
				_currentVolume = value;
			}
		}

		/// <summary>
		/// Uses frame time. With time 2 and the current source at 0.8, after 0.5 s the next source
		/// is at 0.2 and the current one at 0.6. A time of 0 or less swaps on the first frame.
		/// </summary>
		private IEnumerator CrossFadeRoutine(float time)
		{
			_timeElapsed = 0;
			float dstVolume = Audio.volume;

			while (true) {
				_timeElapsed += Time.deltaTime;

				if (_timeElapsed < time) {
					NextAudio.volume = Mathf.Lerp(0, dstVolume, _timeElapsed / time);
					Audio.volume = Mathf.Lerp(dstVolume, 0, _timeElapsed / time);
					yield return null;
				} else {
					Audio.mute = true;
					Audio.Stop();
					MoveToNextAudio();
					break;
				}
			}
		}

		#region Properties

		protected bool IsInitialized {
			get {
				return _initialized;
			}
		}

		#endregion
	}
}
