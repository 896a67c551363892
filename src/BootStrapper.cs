using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Zalvevex
{
    /// <summary>
    /// The root of the boot scene: loads the core scene additively, reporting the progress from 0
    /// to 1 to the loading screen.
    /// </summary>
    public class BootStrapper : MonoBehaviour
    {
        [SerializeField]
        protected string _coreScene = "CoreLayer";

        public event Action<float> OnProgressChanged = delegate { };

        private IEnumerator Start()
        {
            OnProgressChanged(0.1f);

            var loading = SceneManager.LoadSceneAsync(_coreScene, LoadSceneMode.Additive);
            while (!loading.isDone)
            {
                OnProgressChanged(0.1f + 0.9f * loading.progress);
                yield return null;
            }
            OnProgressChanged(1f);
        }
    }
}
