/*
 * On state entry this applies fixed IK look weights to the current IK provider, optionally saving
 * the previous weights so they can be restored on exit. With animate set, each update blends from
 * the weights read back after entry toward the configured ones over duration seconds, shaped by
 * the curve. The arrays hold five weights in the order global, body, head, eyes, clamp.
 */
using UnityEngine;
using Zalvevex.Common;
using Zalvevex.Common.PropertyDrawers;

namespace Zalvevex.StateBehaviours {
	public class SetLookWeights : StateMachineBehaviour {

		public float globalWeight = 1f;
		public float bodyWeight = 0.3f;
		public float headWeight = 0.3f;
		public float eyesWeight = 0.9f;
		public float clampWeight = 0.5f;
		public bool resetOnExit;

		#region Animation

		public bool animate;
		[Toggle("animate")]
		public AnimationCurve anmiationCurve;
		[Toggle("animate")]
		public float duration;
		[Toggle("animate")]
		private float[] _srcWeights;
		private float[] _dstWeights;
		private float[] _parentWeights;
		private float _startTime;

		#endregion

		#region LifeCycle

		/// <summary>
		/// The arrays are built here on enable, so later changes to animate, resetOnExit or the
		/// weight fields do not allocate or refresh them.
		/// </summary>
		void OnEnable() {
			if (animate) {
				_srcWeights = new float[5];
				_dstWeights = new float[] { globalWeight, bodyWeight, headWeight, eyesWeight, clampWeight };
			}
			if (resetOnExit) {
				_parentWeights = new float[5];
			}
		}

		#endregion

		#region StateBehaviour callbacks

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			if (resetOnExit) {
				Manager<KickerController>.Instance.CurrentIKProvider.GetLookWeights(out _parentWeights[0], out _parentWeights[1], out _parentWeights[2], out _parentWeights[3], out _parentWeights[4]);
			}

			Manager<KickerController>.Instance.CurrentIKProvider.SetLookWeights(globalWeight, bodyWeight, headWeight, eyesWeight, clampWeight);

			if (animate) {
				Manager<KickerController>.Instance.CurrentIKProvider.GetLookWeights(out _srcWeights[0], out _srcWeights[1], out _srcWeights[2], out _srcWeights[3], out _srcWeights[4]);
				_startTime = Time.time;
			}
		}

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			if (resetOnExit) {
				Manager<KickerController>.Instance.CurrentIKProvider.SetLookWeights(_parentWeights[0], _parentWeights[1], _parentWeights[2], _parentWeights[3], _parentWeights[4]);
			}
		}

		public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			// The blend runs only until duration has elapsed. InverseLerp maps the elapsed time to
			// the range 0..1 before the curve is applied. Example: with duration 2 s and 0.5 s
			// elapsed, InverseLerp gives 0.25, and the curve's value at 0.25 becomes the blend
			// factor.
			if (animate && _startTime + duration > Time.time) {
				float t = anmiationCurve.Evaluate(Mathf.InverseLerp(_startTime, _startTime + duration, Time.time));
				Manager<KickerController>.Instance.CurrentIKProvider.SetLookWeights(Mathf.Lerp(_srcWeights[0], _dstWeights[0], t), Mathf.Lerp(_srcWeights[1], _dstWeights[1], t), Mathf.Lerp(_srcWeights[2], _dstWeights[2], t), Mathf.Lerp(_srcWeights[3], _dstWeights[3], t), Mathf.Lerp(_srcWeights[4], _dstWeights[4], t));
			}
		}
		#endregion
	}
}
