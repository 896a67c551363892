/*
 * Turns a scrolled list into a drop-down. Once the list reports its view loaded, the first child
 * element becomes the preview of the current choice and the other elements become the choices.
 * Each choice's Button gets a listener that copies its data into the preview and toggles the list.
 * Start must run before any toggle, because the element, list and scroll references are only
 * filled when the view loads.
 */
using Zalvevex.Common.GUI;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.GUI
{
    public class DropDownPanel<TDataType, TComponentType> : MonoBehaviour where TComponentType : Component
    {
        /// <summary>
        /// Upper bound on how many rows the open list is sized to show.
        /// </summary>
        [SerializeField] private int _itemsToDisplay;

        private ScrolledList<TDataType, TComponentType> _dropList;
        private Transform _transform;
        private ScrolledListElement<TDataType> _previewElement;
        private ScrolledListElement<TDataType>[] _elements;
        private GameObject _itemList;
        private bool _isActive;
        private RectTransform _slidingArea;
        private ScrollRect _scrollRect;

        public ScrolledListElement<TDataType> SelectedItem
        {
            get { return _previewElement; }
        }

        public void Start()
        {
            _transform = transform;
            _dropList = GetComponent<ScrolledList<TDataType, TComponentType>>();
            _dropList.OnViewLoaded += () => UpdateElementList();

            _dropList.Init();
        }

        private void SetPreviewData(int index)
        {
            // Element 0 is the preview itself, so clicking it changes nothing.
            if (index == 0)
                return;

            _previewElement.UpdateData(_elements[index].DataCache);
        }

        private void UpdateElementList()
        {
            _elements = _transform.GetComponentsInChildren<ScrolledListElement<TDataType>>();
            _itemList = _transform.FindChild("DropList").gameObject;
            _slidingArea = transform.FindChild("DropList").GetComponent<RectTransform>();
            _scrollRect = _transform.GetComponentInChildren<ScrollRect>();
            // Children come in hierarchy order, so the first element found is taken as the
            // preview.
            _previewElement = _elements[0];

            SetPreviewData(1);
            RebuildPanel();
            RedrawPanel();
            // This flips the list's active state, so a list that is shown at load time ends up
            // hidden.
            ToggleDropdownPanel();
        }

        private void RebuildPanel()
        {
            if (_elements.Length == 0)
                return;

            for (var i = 0; i < _elements.Length; i++)
            {
                var button = _elements[i].GetComponent<Button>();
                // Each iteration needs its own copy, because a lambda that captured i would see
                // its final value on every button.
                var ListenerIndex = i;
                // Clearing first keeps repeated rebuilds from stacking duplicate listeners.
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() => OnItemClicked(ListenerIndex));
            }
        }

        private void OnItemClicked(int indexElementSelected)
        {
            SetPreviewData(indexElementSelected);
            ToggleDropdownPanel();
            RebuildPanel();
        }

        private void RedrawPanel()
        {
            if(_elements.Length < 1)
                return;

            // The area's current height is multiplied by min(_itemsToDisplay, element count). With
            // height 30, 4 to display and 10 elements this gives 120, which is then set as 115.
            var height = _slidingArea.sizeDelta.y * Mathf.Min(_itemsToDisplay, _elements.Length);
            _slidingArea.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height - 5);

            _scrollRect.scrollSensitivity = _slidingArea.sizeDelta.y / _elements.Length;
        }

        public void ToggleDropdownPanel()
        {
            _isActive = _itemList.activeInHierarchy;
            _itemList.SetActive(!_isActive);
        }

        public void TurnOffDrop()
        {
            _itemList.SetActive(false);
        }
    }
}
