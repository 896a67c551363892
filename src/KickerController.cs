/*
 * Drives the player character's Animator through named parameters whose hashes are cached in
 * Awake. Tricks are started by setting PoseId and TrickId and then calling TriggerTrick, which
 * sets the side, variant and trigger. Each frame the global time scale follows the animator's
 * "timeScale" float. The gender flag is kept in step with body items from AppearanceManager.
 * GetBone finds body-part transforms among the child KickerTrigger components, and IK callbacks
 * are forwarded to the current IK provider.
 */
using UnityEngine;
using Zalvevex.Common;
using DG.Tweening;

namespace Zalvevex {
	public class KickerController : Manager<KickerController> {

		#region animation params
		protected Animator _animator;
		protected int _triggerTrick, _trickSideProp;
		protected int _balance;
		protected int _trickIdProperty;
		protected Transform _transform;
		protected int _poseIdProperty;
		protected int _movementXProperty;
		protected int _movemenetYProperty;
		protected int _doMoveProperty;
		protected int _previousPose;
		protected int _ballBalanceProperty;
		protected int _exitBalanceProperty;
		protected int _movingProperty;

		protected int _variantProperty;
		protected int _isMaleProperty;

		protected int _timeScaleProperty;

		protected int _prevPoseIdProperty;
		#endregion

		protected IKProviderComponent _defaultIK;
		protected KickerTrigger[] _triggers;

		protected override void Awake() {
			base.Awake();
			// Registers this instance in a static field so TrickDefinition code can reach the
			// controller.
			TrickDefinition.Kicker = this;
			_transform = transform;
			_defaultIK = GetComponent<IKProviderComponent>();
			// Collected once, so GetBone only sees KickerTrigger children that exist at Awake.
			_triggers = GetComponentsInChildren<KickerTrigger>();
			CurrentIKProvider = _defaultIK;
			_animator = GetComponent<Animator>();
			_balance = Animator.StringToHash("bodyBalance");
			_trickIdProperty = Animator.StringToHash("trickId");
			_poseIdProperty = Animator.StringToHash("poseId");
			_movemenetYProperty = Animator.StringToHash("movementY");
			_movementXProperty = Animator.StringToHash("movementX");
			_doMoveProperty = Animator.StringToHash("doMove");
			_previousPose = Animator.StringToHash("previousPose");
			_ballBalanceProperty = Animator.StringToHash("ballBalance");
			_exitBalanceProperty = Animator.StringToHash("exitBalance");
			_triggerTrick = Animator.StringToHash("triggerTrick");
			_trickSideProp = Animator.StringToHash("trickSide");
			_movingProperty = Animator.StringToHash("moving");

			_variantProperty = Animator.StringToHash("trickVariant");
			_isMaleProperty = Animator.StringToHash("isMale");
			_timeScaleProperty = Animator.StringToHash("timeScale");
			_prevPoseIdProperty = Animator.StringToHash("prevPoseId");
		}

		void Start() {
			AppearanceManager.ItemEquipped += HandleAppearanceChange;
			_animator.SetBool(_isMaleProperty, AppearanceManager.Instance.IsMale);
		}

		void OnDestroy() {
			AppearanceManager.ItemEquipped -= HandleAppearanceChange;
		}

		void Update() {
			// Skipped while paused, so the animator's value doesn't replace whatever time scale is
			// set during a pause.
			if (!PauseManager.IsPaused) {
				Time.timeScale = _animator.GetFloat(_timeScaleProperty);
			}
		}

		void HandleAppearanceChange(AppearanceAsset item) {
			BodyAsset body = item as BodyAsset;
			if (body != null) {
				_animator.SetBool(_isMaleProperty, body.IsMale);
			}
		}

		public Transform transformCached {
			get { return _transform; }
		}

		public void OnAnimatorIK(int layerIndex) {
			// Awake points CurrentIKProvider at the IKProviderComponent on this object.
			CurrentIKProvider.OnUpdate(layerIndex);
		}

		public void TriggerClothAnimation() {
			// Already in trick 3 with pose 0, so the trigger isn't fired again.
			if (TrickId == 3 && PoseId == 0)
				return;
			PoseId = 0;
			TrickId = 3;
			TriggerTrick(TrickSide.Center, 0);
		}

		public bool IsMoving {
			get { return _animator.GetBool(_movingProperty); }
			set {
				_animator.SetBool(_movingProperty, value);
				// Trick 4 is the talk pose set by EnterTalkPose; changing the moving state drops
				// it back to trick 0.
				if (TrickId == 4)
					TrickId = 0;
			}
		}

		public void TriggerTrick(TrickSide side, int variant = 0) {
			// Center maps to 0, Left to -1, and any other side to 1.
			_animator.SetInteger(_trickSideProp, (side == TrickSide.Center ? 0 : (side == TrickSide.Left ? -1 : 1)));
			_animator.SetInteger(_variantProperty, variant);
			_animator.SetTrigger(_triggerTrick);
		}

		public void TriggerHappyAnimation() {
			PoseId = 0;
			TrickId = 2;
			TriggerTrick(TrickSide.Center, 0);
		}

		public void EnterTalkPose() {
			PoseId = 0;
			TrickId = 4;
			TriggerTrick(TrickSide.Center, 0);
		}

		public void ExitTalkPose() {
			// No trigger is fired here; setting TrickId to 0 also clears any pending trick
			// trigger.
			PoseId = 0;
			TrickId = 0;
		}

		public void ResetTriggerTrick() {
			_animator.ResetTrigger(_triggerTrick);
		}

		public float BodyBalance {
			get { return _animator.GetFloat(_balance); }
			set { _animator.SetFloat(_balance, value); }
		}

		public float BallBalance {
			get { return _animator.GetFloat(_ballBalanceProperty); }
			set { _animator.SetFloat(_ballBalanceProperty, value); }
		}

		public int TrickId {
			get { return _animator.GetInteger(_trickIdProperty); }
			set {
				// Clearing a pending trigger first keeps an earlier, unconsumed trigger from
				// firing the new trick id.
				_animator.ResetTrigger(_triggerTrick);
				_animator.SetInteger(_trickIdProperty, value);
			}
		}

		public Transform GetBone(BodyPart bodyPart, bool anySubPart = false) {
			return GetBone(bodyPart, SubBodyPart.NONE, anySubPart);
		}

		/// <summary>
		/// Linear scan in child order that returns the first match, or null if none. With
		/// anySubPart set, the sub part is ignored and the first trigger with the body part wins.
		/// </summary>
		public Transform GetBone(BodyPart bodyPart, SubBodyPart subBodyPart, bool anySubPart = false) {
			for (int i = 0; i < _triggers.Length; i++) {
				if (_triggers[i].bodyPart == bodyPart) {
					if (_triggers[i].subBodyPart == subBodyPart || anySubPart) {
						return _triggers[i].transformCached;
					}
				}
			}
			return null;
		}

		public int PoseId {
			get { return _animator.GetInteger(_poseIdProperty); }
			set {
				// Only on a real change: going from pose 2 to 5 sets prevPoseId to 2 and poseId to
				// 5, while setting 5 again leaves prevPoseId alone.
				if (value != PoseId) {
					_animator.SetInteger(_prevPoseIdProperty, PoseId);
					_animator.SetInteger(_poseIdProperty, value);
				}
			}
		}

		public Animator Animator {
			get { return _animator; }
		}

		public IIKProvider CurrentIKProvider { get; protected set; }

		void InitIdleStart() {
		}
	}
}
