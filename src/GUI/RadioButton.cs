/*
 * A Button tied to the nearest parent RadioGroup: a click asks the group to select it. On each
 * SelectionChanged event it fades its selection image in if it was chosen, or out if the image is
 * visible. Awake needs both a RadioGroup above it and an assigned image.
 */
using UnityEngine;
using DG.Tweening;
using Zalvevex.Common;

namespace Zalvevex.GUI
{
    [RequireComponent(typeof(UnityEngine.UI.Button))]
    public class RadioButton : MonoBehaviour
    {
        [SerializeField]
        protected UnityEngine.UI.Image _selectionImage;

        private RadioGroup _parent;
        
        
        private UnityEngine.UI.Button _button;

        private void Awake()
        {
            _parent = GetComponentInParent<RadioGroup>();
            // Starts fully transparent so nothing shows before the first selection.
            _selectionImage.color = new Color(1,1,1,0);
            _parent.SelectionChanged += HandleSelectionChange;
            _button = GetComponent<UnityEngine.UI.Button>();
            _button.onClick.AddListener(OnClick);
        }

        protected virtual void HandleSelectionChange(RadioButton obj)
        {
            if(obj == this)
                _selectionImage.DOFade(1, 0.15f);
            else if(_selectionImage.color.a > 0)
                _selectionImage.DOFade(0, 0.15f);
        }

        public void Interactable(bool isActive)
        {
            // Guards against calls made before Awake has cached the button.
            if(_button != null)
                _button.interactable = isActive;
        }

        protected void OnClick()
        {
            _parent.Select(this);
        }
    }
}
