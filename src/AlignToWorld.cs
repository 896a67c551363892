/*
 * Every frame, sets the object's forward axis to the fixed worldForward direction, overriding any
 * rotation inherited from parents.
 */
using UnityEngine;

namespace Zalvevex
{
    public class AlignToWorld : MonoBehaviour
    {
        public Vector3 worldForward;

        private Transform _transform;

        private void Start()
        {
            _transform = transform;
        }

        private void Update()
        {
            _transform.forward = worldForward;
        }
    }
}
