/*
 * Plays a timed intro for a campaign stage. First the stage label and number slide in and fade
 * out, then the tricks label and number slide across, with sounds at set points. One DOTween
 * sequence is built in Start with absolute insert times and kept alive. OnEnable restarts it, and
 * OnDisable pauses it and restores the main camera's field of view. The alerts camera is switched
 * on at time zero and off after the last tween.
 */
using Zalvevex.Common;

using DG.Tweening;

using UnityEngine;

namespace Zalvevex.GUI
{
	public class CampaignLabelsAnimation : MonoBehaviour
	{
		[SerializeField] protected Transform _stageLabel;
		[SerializeField] protected Transform _stageNumber;
		[SerializeField] protected Transform _tricksLabel;
		[SerializeField] protected Transform _tricksNumber;

		/// <summary>
		/// Times are absolute positions in the sequence, in seconds. With the defaults, the stage
		/// labels move from 0.1 to 0.6 and fade from 1 to 1.5. The tricks labels enter from 1.1 to
		/// 1.6 and leave from 2 to 2.5.
		/// </summary>
		[SerializeField] protected float _stageInTime = 0.1f;
		[SerializeField] protected float _stageInDuration = 0.5f;
		[SerializeField] protected float _stageOutTime = 1f;
		[SerializeField] protected float _stageOutDuration = 0.5f;

		[SerializeField] protected float _tricksInTime = 1.1f;
		[SerializeField] protected float _tricksInDuration = 0.5f;
		[SerializeField] protected float _tricksOutTime = 2f;
		[SerializeField] protected float _tricksOutDuration = 0.5f;

		[SerializeField] protected AnimationCurve _stageInAnimation;
		[SerializeField] protected AnimationCurve _stageOutAnimation;
		[SerializeField] protected AnimationCurve _tricksInAnimation;
		[SerializeField] protected AnimationCurve _tricksOutAnimation;

		/// <summary>
		/// The field of view the camera zooms back from at the start of every stage after the
		/// first.
		/// </summary>
		[SerializeField] protected float _fromCameraFov;
		[SerializeField] protected float _cameraDuration;

		private Sequence _stageSequence;
		private float _defaultFOV;

		private SoundPlayer _soundPlayer;

		private void Start()
		{
			_stageSequence = DOTween.Sequence();
			var cam = Camera.main;
			_defaultFOV = cam.fieldOfView;
			_soundPlayer = GetComponent<SoundPlayer>();

			_stageSequence.
				InsertCallback( 0,
					() =>
						{
							AlertsCamera.SetEnabled( true );

							// From() makes the camera jump to _fromCameraFov and tween back to its
							// current field of view after the _stageInTime delay. Stage one skips
							// this zoom.
							if ( CampaignMode.CurrentStage > 1 )
							{
								cam.DOFieldOfView( _fromCameraFov, _cameraDuration ).SetDelay( _stageInTime ).From().SetEase( Ease.InSine );
							}
						} ).
				Insert( _stageInTime, _stageLabel.DOLocalMoveY( 30f, _stageInDuration, true ).SetEase( _stageInAnimation ) ).
				Insert( _stageInTime, _stageNumber.DOLocalMoveY( -30f, _stageInDuration, true ).SetEase( _stageInAnimation ) ).
				InsertCallback( _stageInTime, () => { _soundPlayer.Play( true ); } ).
				Insert( _stageOutTime, _stageLabel.GetComponent<CanvasGroup>().DOFade( 0, _stageOutDuration ).SetEase( _stageOutAnimation ) ).
				Insert( _stageOutTime, _stageNumber.GetComponent<CanvasGroup>().DOFade( 0, _stageOutDuration ).SetEase( _stageOutAnimation ) ).
				Insert( _tricksInTime, _tricksLabel.DOLocalMoveX( 0, _tricksInDuration, true ).SetEase( _tricksInAnimation ) ).
				Insert( _tricksInTime, _tricksNumber.DOLocalMoveX( 0, _tricksInDuration, true ).SetEase( _tricksInAnimation ) ).
				InsertCallback( _tricksInTime, () => { _soundPlayer.PlayAlternative(); } ).
				Insert( _tricksOutTime, _tricksLabel.DOLocalMoveX( 600, _tricksOutDuration, true ).SetEase( _tricksOutAnimation ) ).
				Insert( _tricksOutTime, _tricksNumber.DOLocalMoveX( -600, _tricksOutDuration, true ).SetEase( _tricksOutAnimation ) ).
				InsertCallback( _tricksOutTime, () => { _soundPlayer.PlayAlternative(); } ).
				AppendCallback( () => { AlertsCamera.SetEnabled( false ); } ).SetLoops( 1 ).SetAutoKill( false );
		}

		private void OnEnable()
		{
			_stageSequence.Restart( true );
		}

		private void OnDisable()
		{
			_stageSequence.Pause();
			var cam = Camera.main;
			// Puts the field of view back in case the sequence stopped partway through the zoom.
			// The positive check skips this if no value was captured.
			if ( cam != null && _defaultFOV > 0 )
			{
				cam.fieldOfView = _defaultFOV;
			}
		}
	}
}
