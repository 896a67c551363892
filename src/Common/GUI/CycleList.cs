using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.Common.GUI
{
    /// <summary>
    /// Shows one element of a list at a time, with next and previous buttons that wrap around at
    /// the ends. The label shows GetLabel of the selected element.
    /// </summary>
    public class CycleList<T> : MonoBehaviour
    {
        [SerializeField] protected TextMeshProUGUI _elementLabel;
        [SerializeField] protected Button _nextButton;
        [SerializeField] protected Button _prevButton;

        /// <summary>
        /// Whether the last move was Next (true) or Prev (false).
        /// </summary>
        protected bool _isScrollingRight;

        private int _selectedIndex;

        public bool IsInitialized { get; private set; }

        public List<T> Elements { get; private set; } = new List<T>();

        public T Selected { get; private set; }

        /// <summary>
        /// Runs once, on the first LoadView. Lists may share their buttons, so a click moves only an
        /// enabled list.
        /// </summary>
        public virtual void Init()
        {
            if (IsInitialized)
                return;
            _nextButton.onClick.AddListener(() => { if (enabled) Next(); });
            _prevButton.onClick.AddListener(() => { if (enabled) Prev(); });
            IsInitialized = true;
        }

        /// <summary>
        /// Replaces the elements; the selection changes only with SetSelected, Next or Prev.
        /// </summary>
        public void LoadView(IEnumerable<T> elements)
        {
            Init();
            Elements = new List<T>(elements);
        }

        /// <summary>
        /// Selects the element at index, wrapped into the list (so -1 is the last one). The change
        /// is announced when the index changes, or always with forceUpdate.
        /// </summary>
        public void SetSelected(int index, bool forceUpdate)
        {
            if (Elements.Count == 0)
                return;
            index = (index % Elements.Count + Elements.Count) % Elements.Count;
            if (index == _selectedIndex && !forceUpdate)
                return;
            var prev = Selected;
            _selectedIndex = index;
            Selected = Elements[index];
            OnSelectionChanged(prev, Selected);
        }

        public void Next()
        {
            _isScrollingRight = true;
            SetSelected(_selectedIndex + 1, false);
        }

        public void Prev()
        {
            _isScrollingRight = false;
            SetSelected(_selectedIndex - 1, false);
        }

        protected virtual void OnSelectionChanged(T prev, T current)
        {
            _elementLabel.text = GetLabel(current);
        }

        protected virtual string GetLabel(T element)
        {
            return element.ToString();
        }
    }
}
