/*
 * Base class for cycle lists of customization items. It adds a click sound to the next and
 * previous buttons and marks whether the selected item is owned. Owned items keep the label at its
 * resting position and use the active color. Other items lift the label 25 units and use the
 * inactive color. Subclasses decide ownership through IsOwned.
 */
using Zalvevex.Common.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.GUI
{
    public abstract class CustomizationListBase<T> : CycleList<T>
    {
        [SerializeField]
        protected Image background;
        [SerializeField]
        protected Color activeColor;
        [SerializeField]
        protected Color inactiveColor;
        [SerializeField]
        protected AudioClip clip;

        private Transform _labelTransform;

        public abstract bool IsOwned(T element);

        public override void Init()
        {
            // Listeners are added only before the first Init, so repeated Init calls do not stack
            // duplicate sounds.
            if (!IsInitialized)
            {
                _labelTransform = _elementLabel.GetComponent<Transform>();
                _nextButton.onClick.AddListener(Sound);
                _prevButton.onClick.AddListener(Sound);
            }
            base.Init();
        }

        protected void Sound()
        {
            if (!enabled)
            {
                return;
            }

            if (clip != null)
            {
                UISound.Player.PlayClip(clip, 0.3f, true);
            }
        }

        protected override void OnSelectionChanged(T prev, T current)
        {
            base.OnSelectionChanged(prev, current);

            _labelTransform.localPosition = IsOwned(Selected) ? Vector3.zero : (Vector3.up * 25f);
            background.color = IsOwned(Selected) ? activeColor : inactiveColor;
        }
    }
}
