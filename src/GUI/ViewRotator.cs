/*
 * Tilts a transform around chosen axes according to how fast it moves along world X, so a scrolled
 * item leans with its motion. Update must run every frame, because it samples speed from the
 * position change since the previous call, even when the item is not visible. Reset clears that
 * history.
 */
using UnityEngine;

namespace Zalvevex.GUI
{
    public class ViewRotator
    {
        protected Transform _transform;

        protected float _prevPosition;
        protected float _prevSpeed;
        protected float _scrAngle;
        protected float _maxSpeed = 100f;
        protected float _deltaAngle = 40f;
        protected Vector3 _rotationAxes = new Vector3(0, 1, 0);

        public ViewRotator(Transform transform)
        {
            _transform = transform;
            // в зависимости от сцены, цилиндр стоит по разному, и поэтому его задний край может быть в эйлера{0,45} или в эйлера{0,315}
            _scrAngle = _transform.eulerAngles.y;
            Reset();
        }

        public void Reset()
        {
            _prevSpeed = 0;
            _prevPosition = _transform.position.x;
        }

        public float SrcAgle
        {
            get { return _scrAngle; }
            set { _scrAngle = value; }
        }

        public Vector3 RotationAxes
        {
            get { return _rotationAxes; }
            set { _rotationAxes = value; }
        }

        public float DeltaAngle
        {
            get { return _deltaAngle; }
            set { _deltaAngle = value; }
        }

        public void Update(bool isVisible)
        {
            var speed = (_transform.position.x - _prevPosition) / Time.deltaTime;
            // Smooths the speed by moving 30% of the way from the previous value each frame.
            speed = Mathf.Lerp(_prevSpeed, speed, 0.3f);
            _prevSpeed = speed;
            _prevPosition = _transform.position.x;
            if (!isVisible)
            {
                return;
            }

            // The angle goes from _scrAngle at rest toward _scrAngle - _deltaAngle at _maxSpeed,
            // and its sign follows the direction of motion. With the defaults, a speed of 50 gives
            // _scrAngle - 20. Above _maxSpeed the lerp clamps.
            var rot = _rotationAxes * Mathf.Lerp(_scrAngle, _scrAngle - _deltaAngle, Mathf.Abs(speed) / _maxSpeed) * Mathf.Sign(speed);
            var loc = _transform.localEulerAngles;
            // Axes with weight 1 take the computed angle, and the other axes keep their current
            // local angle.
            rot = new Vector3(rot.x + loc.x * (1f - _rotationAxes.x), rot.y + loc.y * (1f - _rotationAxes.y), rot.z + loc.z * (1f - _rotationAxes.z));
            _transform.localRotation = Quaternion.Euler(rot);
        }
    }
}
