/*
 * Drives an Animator's look-at IK toward a target, easing both the weights and the look point on
 * each update. The setters change only destination weights, rates or the target. OnUpdate blends
 * the current weights toward the destinations, moves the look point toward the target's position,
 * and applies both to the Animator. Start takes the target from BallController.Instance unless it
 * is set later.
 */
using UnityEngine;

namespace Zalvevex
{
    public class LookAtIK : IKProviderComponent
    {
        [SerializeField]
        private float                   _weightsBlendSpeed;
        [SerializeField]
        private float                   _startLookSpeed;

        private Animator                _animator;
        private Vector3                 _lookAt;
        private float                   _lookSpeed;
        private Transform               _lookTarget;

        /// <summary>
        /// The index order matches Animator.SetLookAtWeight: global, body, head, eyes, clamp. Clamp
        /// starts at 0.5 and the rest at 0.
        /// </summary>
        private float[]                 _currentWeights = new float[5] { 0, 0, 0, 0, 0.5F };
        private float[]                 _dstWeights     = new float[5] { 0, 0, 0, 0, 0.5F };

        private void Awake()
        {
            _lookSpeed = _startLookSpeed;
            _animator = gameObject.GetComponent<Animator>();
        }

        private void Start()
        {
            _lookTarget = BallController.Instance.LookTarget;
        }

        public override void OnUpdate(int layerIdx)
        {
            // With no target nothing is blended or applied, so the weights resume from where they
            // were when a target returns.
            if (_lookTarget == null)
            {
                return;
            }

            for (int x = 0; x < 5; x++)
            {
                // This frame-rate-scaled Lerp closes a fraction of the gap each frame, and
                // Mathf.Lerp clamps t at 1. E.g. a blend speed of 5 at 0.02 s gives t 0.1, so a
                // weight moves from 0 to 0.1 toward 1.
                _currentWeights[x] = Mathf.Lerp(_currentWeights[x], _dstWeights[x], _weightsBlendSpeed * Time.deltaTime);
            }

            _animator.SetLookAtWeight(_currentWeights[0], _currentWeights[1], _currentWeights[2],
                _currentWeights[3], _currentWeights[4]);

            // _lookAt starts at the world origin, so the first frames glide from there toward the
            // target.
            _lookAt = Vector3.Lerp(_lookAt, _lookTarget.position, _lookSpeed * Time.deltaTime);
            _animator.SetLookAtPosition(_lookAt);
        }

        public override void SetLookTarget(Transform lookTarget)
        {
            _lookTarget = lookTarget;
        }

        public override void SetLookSpeed(float lookSpeed)
        {
            _lookSpeed = lookSpeed;
        }

        public override void SetLookWeights(float globalWeight, float bodyWeight = 0.0F, float headWeight = 1.0F,
            float eyesWeight = 0.0F, float clampWeight = 0.5F)
        {
            _dstWeights[0] = globalWeight;
            _dstWeights[1] = bodyWeight;
            _dstWeights[2] = headWeight;
            _dstWeights[3] = eyesWeight;
            _dstWeights[4] = clampWeight;
        }

        public override float GetLookSpeed()
        {
            return _lookSpeed;
        }

        public override Transform GetLookTarget()
        {
            return _lookTarget;
        }

        /// <summary>
        /// Reports the current blended weights, not the destinations set by SetLookWeights.
        /// </summary>
        public override void GetLookWeights(out float globalWeight, out float bodyWeight,
            out float headWeight, out float eyesWeight, out float clapmWeight)
        {
            globalWeight = _currentWeights[0];
            bodyWeight = _currentWeights[1];
            headWeight = _currentWeights[2];
            eyesWeight = _currentWeights[3];
            clapmWeight = _currentWeights[4];
        }
    }
}
