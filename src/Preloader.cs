/*
 * Shows its object once for GPU preloading, then destroys it.
 */
using System.Collections;
using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex{
    public class Preloader : BaseInitializable {
        public override void Init()
        {
            gameObject.SetActive(true);
            Manager<AssetGPULoader>.Instance.PreLoadObject(gameObject);
            StartCoroutine(DestroyRutine());
        }
        private IEnumerator DestroyRutine()
        {
            // Waiting one frame and then for that frame's end keeps the object alive through at
            // least one rendered frame.
            yield return null;
            yield return new WaitForEndOfFrame();
            Object.Destroy(gameObject);
        }
    }
}
