/*
 * Spins a ball mesh around its local Y axis. While idle and visible, its yaw follows its
 * horizontal world position. Setting IsSelected starts a coroutine spin that speeds up and then
 * slows down. The coroutine controls the rotation while _rotating is true. When the spin ends, it
 * rebases _dragReference so idle tracking picks up from the angle where the spin stopped, without
 * a jump.
 */
using System.Collections;
using UnityEngine;

namespace Zalvevex.GUI
{
    public class BallRotator : MonoBehaviour
    {
        public float startSpeed = 400f;
        public float acceleration = 2000f;
        public float maxSpeed = 850f;
        public float lowSpeed = 60f;
        public float dragRotationFactor = 100f;

        private Transform _transform;
        private MeshRenderer _meshRenderer;
        private float _dragReference;
        private bool _rotating;
        private bool _isSelected;

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value; 
                if (_isSelected && !_rotating)
                {
                    StartCoroutine(RotateOnClick());
                }
            }
        }

        private void Awake()
        {
            _transform = transform;
            _dragReference = _transform.position.x;
            _meshRenderer = GetComponent<MeshRenderer>();
        }

        private void OnEnable()
        {
            // Clears the flag on enable so idle tracking is not left blocked by a spin that never
            // reached its end.
            _rotating = false;
        }

        private void Update()
        {
            if (_meshRenderer.isVisible && !_rotating)
            {
                // Yaw is (x - _dragReference) * dragRotationFactor. For example, 0.5 units right
                // of the reference gives 50 degrees with the default factor of 100.
                _transform.localRotation = Quaternion.Euler(0, (_transform.position.x - _dragReference) * dragRotationFactor, 0);
            }
        }

        private IEnumerator RotateOnClick()
        {
            var acc = acceleration;
            var speed = startSpeed;
            _rotating = true;
            while (speed > 0)
            {
                var rot = Quaternion.AngleAxis(speed * Time.deltaTime, new Vector3(0, 1, 0));
                _transform.localRotation *= rot;
                // Once speed passes maxSpeed, the acceleration stays negative for the rest of the
                // spin. With the defaults, speed climbs from 400 at 2000 per second until it
                // passes 850, then falls.
                if (speed > maxSpeed)
                {
                    acc = -Mathf.Abs(acc);
                }

                // Below lowSpeed, a selected ball keeps turning steadily at lowSpeed. Once it is
                // deselected, speed changes at a tenth of the rate until it reaches zero and the
                // loop ends.
                if (speed > lowSpeed)
                {
                    speed += acc * Time.deltaTime;
                }
                else if (IsSelected)
                {
                    speed = lowSpeed;
                }
                else
                {
                    speed += acc * 0.1f * Time.deltaTime;
                }
                yield return null;
            }

            // Inverts the idle formula so that the next Update produces the yaw the ball already
            // has.
            _dragReference = _transform.position.x - (_transform.localRotation.eulerAngles.y) / dragRotationFactor;
            _rotating = false;
        }
    }
}
