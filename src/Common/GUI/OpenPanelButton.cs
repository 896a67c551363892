using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.Common.GUI
{
    /// <summary>
    /// A button that opens its panel, or pushes it over the current one.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class OpenPanelButton : MonoBehaviour
    {
        [SerializeField]
        protected Panel _panel;

        [SerializeField]
        protected bool _push;

        private void Awake()
        {
            GetComponent<Button>().onClick.AddListener(OnClick);
        }

        private void OnClick()
        {
            if (!enabled)
                return;
            if (_push)
                _panel.Push();
            else
                _panel.Open();
        }
    }
}
