/*
 * Requests an as-soon-as-possible ad from the injected ad flow controller when this object starts.
 */
using Zalvevex;
using UnityEngine;
using Zenject;

namespace Zalvevex {
    public class ShowAdOnMainMenu : MonoBehaviour {
        [Inject]
        private readonly AdFlowController _adFlowController;

        void Start() {
            _adFlowController.TryToShowAsapAd();
        }
    }
}
