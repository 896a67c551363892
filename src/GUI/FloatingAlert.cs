/*
 * A pooled text alert: Show sets its message, reparents it under the given rect at its anchor
 * origin and activates it, and Complete passes the object to ObjectPoolManager.DestroyPooled.
 */
using UnityEngine;
using Zalvevex.Common;
using TMPro;

namespace Zalvevex.GUI
{
    public class FloatingAlert : MonoBehaviour
    {
        private TextMeshProUGUI _text;
        private RectTransform _transform;

        private void Awake()
        {
            _text = GetComponent<TextMeshProUGUI>();
            _transform = GetComponent<RectTransform>();
        }

        public void Show(string text, RectTransform parent)
        {
            _text.text = text;
            // With worldPositionStays set to false, local layout values are kept instead of the
            // world position.
            _transform.SetParent(parent, false);
            _transform.anchoredPosition = Vector2.zero;
            gameObject.SetActive(true);
        }

        public void Complete()
        {
            ObjectPoolManager.DestroyPooled(gameObject);
        }
    }
}
