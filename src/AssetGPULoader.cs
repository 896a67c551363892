using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex
{
    /// <summary>
    /// Shows objects to its camera so that they are drawn once, and their meshes and textures are
    /// uploaded to the GPU, before the game needs them.
    /// </summary>
    public class AssetGPULoader : Manager<AssetGPULoader>
    {
        [SerializeField]
        protected Camera _camera;
        [SerializeField]
        protected float _distance = 5f;

        /// <summary>
        /// Places the object _distance units in front of the camera with every renderer under it
        /// turned on; the object must be active for the next frame to draw it.
        /// </summary>
        public void PreLoadObject(GameObject obj)
        {
            Transform cameraTransform = _camera.transform;
            obj.transform.position = cameraTransform.position + cameraTransform.forward * _distance;

            foreach (Renderer objRenderer in obj.GetComponentsInChildren<Renderer>(true))
            {
                objRenderer.enabled = true;
            }
        }
    }
}
