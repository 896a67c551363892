/*
 * Shows a ball's buffs as a row of icons cloned from a single prototype. In detailed mode it also
 * shows the ball's localized name as a header. The window opens through an attached Panel if there
 * is one, and otherwise by activating its GameObject; Show and Hide use the same choice.
 * Initialize runs only once, whether it is first called from Awake or from Show, so Show works
 * even before Awake has run.
 */
using System.Collections.Generic;
using TMPro;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using UnityEngine;

namespace Zalvevex.GUI
{
    public class BuffDetailWindow : MonoBehaviour
    {
        [SerializeField]
        protected BuffIcon _buffIconPrototype;
        [SerializeField]
        protected TextMeshProUGUI _header;
        [SerializeField]
        protected bool _detailed;

        /// <summary>
        /// Icon pool. Index 0 is the prototype itself, and the pool grows as needed but is never
        /// trimmed.
        /// </summary>
        private List<BuffIcon> _buffIcons;
        private GameObject _gameObject;
        private bool _initialized;

        private Panel _panel;

        private void Awake()
        {
            if (!_initialized)
            {
                Initialize();
                // After its first initialization the window starts hidden.
                Hide();
            }
        }

        private void Initialize()
        {
            if (_initialized)
            {
                return;
            }
            _initialized = true;
            _buffIcons = new List<BuffIcon> { _buffIconPrototype };
            _buffIconPrototype.Hide();
            _gameObject = gameObject;
            _panel = GetComponent<Panel>();
            if (_header != null)
                _header.enabled = _detailed;
        }

        public void Show(BallAsset ball)
        {
            Initialize();
            // A ball with no buffs hides the window instead of opening an empty one.
            if (ball.Buffs.Count > 0)
            {
                if (_panel != null)
                    _panel.Push();
                else
                    _gameObject.SetActive(true);
                DisplayBuffs(ball);
                if (_detailed)
                {
                    _header.text = ball.LocalizedName;
                }
            }
            else
            {
                Hide();
            }
        }

        public void Hide()
        {
            foreach (var bi in _buffIcons)
            {
                bi.Hide();
            }
            if (_panel != null)
                _panel.Pop();
            else
                _gameObject.SetActive(false);
        }

        protected void DisplayBuffs(BallAsset ball)
        {
            // Clones the prototype under the same parent until there is one icon per buff. For
            // example, 3 buffs with 1 pooled icon adds 2 clones.
            for (var i = _buffIcons.Count; i < ball.Buffs.Count; i++)
            {
                var icon = Instantiate(_buffIconPrototype.gameObject);
                icon.transform.SetParent(_buffIconPrototype.transform.parent, false);
                _buffIcons.Add(icon.GetComponent<BuffIcon>());
            }
            // Icons beyond the buff count are hidden rather than destroyed, so later calls reuse
            // them.
            for (var i = 0; i < _buffIcons.Count; i++)
            {
                if (i < ball.Buffs.Count)
                {
                    _buffIcons[i].Show(ball.Buffs[i], _detailed);
                }
                else
                {
                    _buffIcons[i].Hide();
                }
            }
        }
    }
}
