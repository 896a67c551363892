// Stand-in for the Unity engine: Camera. Nothing is rendered; the camera keeps its settings and
// projects points with a plain perspective projection on the Screen's aspect.
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        [field: SerializeField] public float fieldOfView { get; set; } = 60f;
        [field: SerializeField] public int cullingMask { get; set; } = -1;

        /// <summary>
        /// The first enabled camera tagged "MainCamera" on an active object; when no enabled camera
        /// has that tag (no scene tags them here), the first enabled camera.
        /// </summary>
        public static Camera main
        {
            get
            {
                var cameras = FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
                return cameras.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cameras.FirstOrDefault();
            }
        }

        /// <summary>x and y from 0 to 1 across the view, z the distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * p.z;
            float w = h * Screen.width / Screen.height;
            if (h == 0f) return new Vector3(0.5f, 0.5f, p.z);
            return new Vector3(0.5f + 0.5f * p.x / w, 0.5f + 0.5f * p.y / h, p.z);
        }
    }
}
