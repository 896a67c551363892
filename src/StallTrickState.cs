/*
 * Times a stall trick, where the ball is caught and held on a kicker bone. OnUpdate walks a phase
 * machine: it starts the kicker animation ahead of the ball's arrival, snaps the ball to the bone
 * at the snap time, releases it after the stall duration, and reports the score once done. Presses
 * and releases are checked against windows around those two times. Any miss goes through Fail,
 * which either drops the ball or, when the round does not accept the miss, lets the phases carry
 * on.
 */
using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex {
	public class StallTrickState : TrickState {
		/// <summary>
		/// Presses are accepted within tolerance of the snap time plus toleranceBias, so from 0.2 s
		/// before to 0.3 s after the snap; releases are accepted within 0.25 s either side of the
		/// release time.
		/// </summary>
		private const float tolerance = 0.25f;
		private const float toleranceBias = 0.05f;
		private TrickParameters _parameters;
		private StallTrick _definition;
		private float _snapTime;
		private float _releaseTime;
		private float _animationStartTime;
		private Phase _phase;
		private bool _isFailed;
		private float _timeoutTime;
		private int _clickCount;
		private bool _buttonDown;
		private float _buttonDownTime;
		private float _buttonUpTime;
		private bool _ignoreFail;

		public StallTrickState(TrickParameters parameters, StallTrick definition) {
			_parameters = parameters;
			_definition = definition;
		}

		public override void OnEnter() {
			// The animation starts AnimationDelay before the ball reaches the target height, and
			// the snap lands one 60 fps frame before that arrival: arrival in 0.8 s at time 10
			// with a delay of 0.3 gives the animation at 10.5 and the snap near 10.783.
			_animationStartTime = Ball.GetTimeToHeight(DesiredBallPosition.y) + Time.time - _definition.AnimationDelay;
			_snapTime = _animationStartTime + _definition.AnimationDelay - 1f / 60f;
			_releaseTime = _snapTime + StallDuration;
			_phase = Phase.waitForAnimation;
			_buttonDown = false;
			_ignoreFail = false;
		}

		public override void OnUpdate() {
			if (_isFailed)
				return;
			switch(_phase) {
			case Phase.waitForAnimation:
				if (Time.time >= _animationStartTime) {
					KickerController.Instance.TriggerTrick(_parameters.side, Variant.Id);
					_phase = Phase.watForSnap;
					Next.OnPickVariant();
				}
				break;
			case Phase.watForSnap:
				if (CheckSnap()) {
					SnapBall();
					// If the hold already came in time, go straight to waiting for release;
					// otherwise allow until 0.3 s after the snap, matching the late edge of the
					// press window.
					_phase = _buttonDown ? Phase.waitForRelease : Phase.waitForSnapTimeout;
					_timeoutTime = _snapTime + toleranceBias + tolerance;
				}
				break;
			case Phase.waitForSnapTimeout:
				if (Time.time >= _timeoutTime)
					Fail(FailReason.LateHold);
				break;
			case Phase.waitForRelease:
				if (Time.time >= _releaseTime) {
					ReleaseBall();
					_phase = _buttonDown ? Phase.waitForReleaseTimeout : Phase.done;
					_timeoutTime = _releaseTime + tolerance + toleranceBias;
				}
				break;
			case Phase.waitForReleaseTimeout:
				if (Time.time >= _timeoutTime)
					Fail(FailReason.LateRelease);
				break;
			default: break;
			}

			if (_phase == Phase.done) {
				// Score is the mean of the hold offset (bias removed) and the release's offset from
				// the release time (this frame's while still held). A hold 0.1 s late released
				// 0.05 s after the release time scores 0.075.
				RoundManager.Instance.ReportTrick( 0.5f*((_buttonDownTime - _snapTime - toleranceBias) + ((_buttonDown ? Time.time : _buttonUpTime) - _releaseTime)) );
				TrickManager.TrickDone();
			}
			if (_phase == Phase.waitForAnimation || _phase == Phase.watForSnap) {
				SetBallXZVelocity(_snapTime - Time.time);
			}
		}

		public override void ProcessButtonDown(bool isLeftClick) {
			if (isLeftClick != (_parameters.side == TrickSide.Left) && _definition.IsLeftOrRight) {
				Fail(FailReason.WrongInput);
				return;
			}
			_clickCount++;
			// Tricks without a side need two clicks, and only the second is timed.
			if (!_definition.IsLeftOrRight && (_clickCount < 2))
				return;
			float timeDifference = Time.time - _snapTime - toleranceBias;
			if (Mathf.Abs(timeDifference) > tolerance) {
				Fail(timeDifference > 0 ? FailReason.LateHold : FailReason.EarlyHold);
			} else {
				_buttonDown = true;
				_buttonDownTime = Time.time;
				// A hold arriving after the ball has snapped moves on from the snap-timeout phase.
				if (_phase == Phase.waitForSnapTimeout) {
					_phase = Phase.waitForRelease;
				}
			}
		}

		public override void ProcessButtonUp(bool isLeftClick) {
			// Releases count only after an accepted hold; a release made before ReleaseBall clears
			// _buttonDown, so OnUpdate then moves straight to done.
			if (!_buttonDown)
				return;
			float timeDifference = Time.time - _releaseTime;
			if (Mathf.Abs(timeDifference) > tolerance) {
				Fail(timeDifference > 0 ? FailReason.LateRelease : FailReason.EarlyRelease);
			} else {
				_buttonDown = false;
				_buttonUpTime = Time.time;
				if (_phase == Phase.waitForReleaseTimeout) {
					_phase = Phase.done;
				}
			}
		}

		public override TrickDefinition Definition {
			get {
				return _definition;
			}
		}

		public override float MinEntryTime {
			get {
				return _definition.AnimationDelay;
			}
		}

		public override TrickParameters Parameters {
			get {
				return _parameters;
			}
		}

		public override Vector3 DesiredBallPosition {
			get {
				Vector3 res = Variant.GetPosition(0);
				if (_definition.IsLeftOrRight) {
					res.x *= _parameters.side == TrickSide.Left ? 1 : -1;
				}
				return res + KickerController.Instance.transformCached.localPosition;
			}
		}

		public float SnapTime {
			get {
				return _snapTime;
			}
		}

		public float ReleaseTime {
			get {
				return _releaseTime;
			}
		}

		public float StallDuration {
			get {
				return _definition.Duration;
			}
		}

		protected bool CheckSnap() {
			if (Time.time >= _snapTime) {
				return true;
			}

			// check if frame after doesn't get us to desired position, then snap this frame
			if (_snapTime - Time.time < 2*Time.smoothDeltaTime) {
				float distanceNow 		= Mathf.Abs(DesiredBallPosition.y - Ball.transformCached.position.y);
				float distanceNextFrame = Mathf.Abs(DesiredBallPosition.y - Ball.NextFramePosition.y);
				if (distanceNextFrame > distanceNow) {
					return true;
				}
			}
			return false;
		}
		protected void SnapBall() {
			Manager<KickerSounds>.Instance.BalanceTrick();

			Ball.UseGravity = false;
			Ball.Velocity = Vector3.zero;
			Ball.IsMoving = false;
			Transform bone = KickerController.Instance.GetBone(_definition.Target, GetSubBodyPart(), !_definition.IsLeftOrRight);
			if (bone != null) {
				Ball.transformCached.position = DesiredBallPosition;
				Ball.transformCached.SetParent(bone, true);
			}
		}
		protected SubBodyPart GetSubBodyPart() {
			if (!_definition.IsLeftOrRight)
				return SubBodyPart.NONE;
			// Mirroring swaps the side: Left on a mirrored body and Right on an unmirrored one
			// both use the right part.
			if ((_parameters.side == TrickSide.Left && _definition.IsBodyMirrored) ||
				(_parameters.side == TrickSide.Right && !_definition.IsBodyMirrored)
				)
				return SubBodyPart.RIGHT;
			if ((_parameters.side == TrickSide.Right && _definition.IsBodyMirrored) ||
			    (_parameters.side == TrickSide.Left && !_definition.IsBodyMirrored)
			    )
				return SubBodyPart.LEFT;
			return SubBodyPart.NONE;
		}

		protected void ReleaseBall() {
			Ball.UseGravity = true;
			Ball.IsMoving = true;
			Ball.MoveToNextTrick();
			Vector3 ballPosition = Ball.GraphicsTransform.position;
			Vector3 offsetPosition = Ball.GraphicsTransform.localPosition;
			Quaternion ballRotation = Ball.GraphicsTransform.rotation;
			// Graphics position and offset are read before unparenting; with the root rotation
			// reset, subtracting the offset puts the graphics back where they were.
			Ball.transformCached.SetParent(null, false);
			Ball.transformCached.rotation = Quaternion.identity;
			Ball.transformCached.position = ballPosition - offsetPosition;
			Ball.GraphicsTransform.rotation = ballRotation;
		}

		protected void Fail(FailReason reason) {
			if (!_ignoreFail && RoundManager.Instance.ReportMissedTrick(reason)) {
				Ball.UseGravity = true;
				Ball.IsMoving = true;
				Ball.transformCached.SetParent(null, true);

				// After the snap the ball is knocked off with a random sideways push; before it,
				// the ball just fades out.
				if (Time.time > _snapTime)
					Ball.Velocity = new Vector3(UnityEngine.Random.Range(-1.0f, 1.0f), 1, 1);
				else
					Ball.FadeOut();
				_isFailed = true;
				TrickManager.Fail();
			}else{
				// When the round declines the miss, pending timeouts advance as if the input had
				// come, and later misses in this state stop being reported.
				switch(_phase){
				case Phase.waitForSnapTimeout: _phase = Phase.waitForRelease; break;
				case Phase.waitForReleaseTimeout: _phase = Phase.done; break;
				}
				_ignoreFail = true;
			}
		}

		private enum Phase {
			watForSnap,
			waitForRelease,
			waitForSnapTimeout,
			waitForReleaseTimeout,
			waitForAnimation,
			done
		}
	}
}
