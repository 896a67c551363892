/*
 * Runs one bounce trick while it is the active state: it times each bounce of the ball, judges the
 * player's taps against those times and reports hits or misses to the round. OnEnter sets the
 * first bounce time from how long the ball needs to reach the first desired height, and starts the
 * animation early by the first timing. OnUpdate then moves through the phases: it waits for the
 * animation start, calls DoBounce at each bounce time and, when no tap was accepted, waits out the
 * late window before failing. Tap handlers run between updates and set _inputDone, which DoBounce
 * and the timeout phase read.
 */
using UnityEngine;
using System;
using Zalvevex.Common;
using Zalvevex;
namespace Zalvevex {
	// User state when trick is active. Keeps trick specific logic
	public class BounceTrickState : TrickState {
		/// <summary>
		/// Early window: a tap up to this many seconds before the bounce time, divided by the time
		/// scale, still counts; at time scale 0.5 that is 0.4 s.
		/// </summary>
		private const float inputTolerance = 0.2f;
		/// <summary>
		/// Late window after the bounce time. It is also how long waitForTimeout waits after a
		/// bounce's time before the bounce counts as missed.
		/// </summary>
		private const float timeout = 0.05f;
		private TrickParameters _parameters;
		private BounceTrick _definition;
		private int _bouncesDone;
		private bool _isFailed;
		private Phase _phase;
		private float _timeoutTime;
		private int _clickCount; 
		private float _animationStartTime;
		private float _bounceTime;
		private Vector3 _referencePosition;
		private bool _inputDone;
		private TrickState _nextState;
		/// <summary>
		/// Sum of the taps in the current pair, +1 for left and -1 for right; zero after two taps
		/// means one of each.
		/// </summary>
		private int _dualTapDetector;
		/// <summary>
		/// Set when ReportMissedTrick returns false; from then on misses are not reported and
		/// bounces go on without waiting for input.
		/// </summary>
		private bool _ignoreFail;
		public BounceTrickState(TrickParameters parameters, BounceTrick definition) {
			_parameters = parameters;
			_definition = definition;
			_phase = Phase.waitForAnimation;
		}

		public override void OnEnter() {
			_bounceTime = Ball.GetTimeToHeight(DesiredBallPosition.y) + Time.time;
			// Example: a first timing of 0.3, with the ball reaching height in 1.0 s from time 10,
			// gives a bounce at 11.0 and an animation start at 10.7; later bounces are timed from
			// 10.7.
			_animationStartTime = _bounceTime - _definition.BounceTimings [0]; 

		}

		public override void OnUpdate() {
			if (_isFailed)
				return;
			switch(_phase) {
			case Phase.waitForAnimation:
					if (Time.time >= _animationStartTime) {
						KickerController.Instance.TriggerTrick(Parameters.side, Variant.Id);
						_referencePosition = KickerController.Instance.transformCached.localPosition;
						_phase = Phase.watForBounce;
						Next.OnPickVariant();
					}
					break;
			case Phase.watForBounce:
				if (_bouncesDone < _definition.BounceCount && Time.time >= NextBounceTime) {
					DoBounce();
				}
				break;
			case Phase.waitForTimeout:
				// A tap accepted in the late window moves on to the next bounce.
				if (_inputDone) {
					_inputDone = false;
					_phase = Phase.watForBounce;
				} else if (Time.time >= _timeoutTime) {
						// Single-tap tricks fail a timeout as LateTap. Dual-tap tricks fail as
						// WrongInput, because their _clickCount is reset after each judged pair
						// and is below 2 here.
						Fail((_clickCount >= 2 || _definition.IsLeftOrRight) ? FailReason.LateTap : FailReason.WrongInput);
						if(_ignoreFail) _phase = _bouncesDone < _definition.BounceCount ? Phase.watForBounce : Phase.done;
				}
				break;
			default: break;
			}
			if (_phase == Phase.waitForAnimation) {
			SetBallXZVelocity(_bounceTime - Time.time);
			}
			if (_phase == Phase.done) {
				TrickManager.TrickDone();
			}
		}
		public override void ProcessButtonDown(bool isLeftClick) {
			if (_definition.IsLeftOrRight) {
				ProcessSingleTap(isLeftClick);
			} else {
				ProcessDualTap(isLeftClick);
			}
		}

		public override  TrickDefinition Definition {
			get {
				return _definition;
			}
		}
		public override  float MinEntryTime {
			get {
				return _definition.BounceTimings[0];
			}
		}

		public override  TrickParameters Parameters {
			get {
				return _parameters;
			}
		}
		public override Vector3 DesiredBallPosition {
			get {
				if (_bouncesDone < _definition.BounceCount) {
					var desiredPosition = Variant.GetPosition(_bouncesDone);
					if (_definition.IsLeftOrRight) {
						// The x offset is kept for Left and negated for Right, which mirrors the
						// position by side.
						desiredPosition.x *= Parameters.side == TrickSide.Left ? 1 : -1;
					}
					return KickerController.Instance.transformCached.TransformPoint(desiredPosition );
				} else {
					return TrickManager.CurrentState.Next.DesiredBallPosition;
				}
			}
		}
		public override  Vector3 EndAvatarPosition {
			get {
				return  _referencePosition + Variant.MoveDelta(Parameters.side);
			}
		}
		public float NextBounceTime {
			get {
				return _bounceTime;
			}
		}
		protected void DoBounce() {
			_bouncesDone++;
			// The late window is set from the bounce just made, before _bounceTime moves on to the
			// next one.
			_timeoutTime = _bounceTime + timeout;
			Manager<BallSounds>.Instance.OnBodyPart(_definition.Target);
			if(_bouncesDone < _definition.BounceCount ) {
			// Example: animation start 10.7 plus a timing of 0.8 puts the next bounce at 11.5.
			_bounceTime = _animationStartTime + _definition.BounceTimings[_bouncesDone];
				Ball.MoveToPosition(DesiredBallPosition, _bounceTime - Time.time);
			} else {
				Ball.MoveToNextTrick(EndAvatarPosition - KickerController.Instance.transformCached.localPosition);
			}
			Ball.Rotate();
			_phase = _inputDone || _ignoreFail ? (_bouncesDone < _definition.BounceCount ? Phase.watForBounce : Phase.done) : Phase.waitForTimeout;
			_inputDone = false;
		}
		
		protected void Fail(FailReason reason) {
			if (!_ignoreFail && RoundManager.Instance.ReportMissedTrick(reason)) {
				if (_bounceTime - Time.time > 0.02f && reason != FailReason.LateTap) Ball.FadeOut();
				else Ball.Velocity = new Vector3(UnityEngine.Random.Range(-1.0f, 1.0f), 1, 1);
				_isFailed = true;
				TrickManager.Fail();
			}else _ignoreFail = true;
		}
		protected void ProcessSingleTap(bool isLeftClick) {
			_clickCount++;
			float currentTime = Time.time;
			float timeScale = Time.timeScale;
			// In the late window the tap is for the bounce just done, whose time is the timeout's
			// less the window; _bounceTime is already the next bounce's.
			bool isLate = _phase == Phase.waitForTimeout;
			// Example: with the bounce at 11.0, a tap at 10.9 gives -0.1, which is inside the 0.2
			// early window. A tap at 10.7 gives -0.3 and fails as MissingTap.
			float timeDifference = (currentTime - (isLate ? _timeoutTime - timeout : _bounceTime));
			// The expected hand flips on mirrored bounces, checked for the bounce the tap is for.
			bool isWrongSide = !(isLeftClick == ((Parameters.side == TrickSide.Left) == !_definition.IsBounceMirrored(isLate ? _bouncesDone - 1 : _bouncesDone)));
			if ((timeDifference < -inputTolerance / timeScale) ||
				(timeDifference > (timeout / timeScale)) ||
				isWrongSide
				) {

				var failReason = isWrongSide ? FailReason.WrongInput : (timeDifference < 0) ? FailReason.MissingTap : FailReason.LateTap;

				Fail(failReason);
			} else {
				RoundManager.Instance.ReportTrick(timeDifference);
				// A hit after the last bounce ends the trick at once; otherwise _inputDone lets
				// the pending bounce skip its late window.
				if (_bouncesDone >= _definition.BounceCount) {
					TrickManager.TrickDone();
				} else {
					_inputDone = true;
				}
			}
		}
		protected void ProcessDualTap(bool isLeftClick) {
			_clickCount++;
			_dualTapDetector += isLeftClick ? 1 : -1;
			// The first tap of a pair is only counted; the pair is judged when the second tap
			// arrives, at that tap's time.
			if (_clickCount < 2) {
				return;
			}
			float timeDifference = Time.time - (_phase == Phase.waitForTimeout ? _timeoutTime - timeout : _bounceTime);
			bool doubleTapFail = (_dualTapDetector != 0);
			// The pair is judged; the next bounce's pair counts from zero.
			_clickCount = _dualTapDetector = 0;
			if ((timeDifference < -inputTolerance / Time.timeScale) ||
			    (timeDifference > (timeout / Time.timeScale)) || doubleTapFail
			    ) {
				Fail(doubleTapFail ? FailReason.WrongInput : timeDifference < 0 ? FailReason.MissingTap : FailReason.LateTap);
			} else {
				RoundManager.Instance.ReportTrick(timeDifference);
				if (_bouncesDone >= _definition.BounceCount) {
					TrickManager.TrickDone();
				} else {
					_inputDone = true;
				}
			}
		}
		/// <summary>
		/// watForBounce waits for the next bounce time, waitForTimeout for a tap in the late
		/// window, and waitForAnimation for the animation start; done makes OnUpdate call
		/// TrickManager.TrickDone.
		/// </summary>
		private enum Phase {
			watForBounce,
			waitForTimeout,
			waitForAnimation,
			done
		}
	}

}
