/*
 * Displays one buff as a sprite and a label that shows the buff's param as a percentage.
 */
using TMPro;
using Zalvevex.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.GUI
{
    public class BuffIcon : MonoBehaviour
    {
        [SerializeField]
        protected Image _image;
        [SerializeField]
        protected TextMeshProUGUI _label;

        public void Show(BuffEntry buff, bool isDetailed = false)
        {
            // Detailed mode uses a localized description as the format string. In both modes, {0}
            // receives param * 100, so a param of 0.25 shows as 25%.
            var fmt = isDetailed ? LocalizationManager.GetLocalizedText(buff.buff + ".descr") : "{0}%";
            gameObject.SetActive(true);
            _label.text = string.Format(fmt, buff.param * 100f);
            _image.sprite = SpriteDictionary.GetById(buff.buff + "Buff");
        }
    }
}
