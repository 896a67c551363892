using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.Common.GUI
{
    /// <summary>
    /// Scrolled list of reused elements on a ScrollRect, which keeps the data it shows in _elements
    /// so that LoadView without data redraws it.
    /// </summary>
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollListPooled<T> : ScrolledList<T, ScrolledListElement<T>>
    {
        protected List<T> _elements = new List<T>();

        public override void LoadView(IEnumerable<T> elements = null)
        {
            // A new list, not a refill of _elements: the argument may be a query over _elements.
            if (elements != null)
                _elements = new List<T>(elements);
            base.LoadView(_elements);
        }

        /// <summary>
        /// Scrolls so that the element at index sits at position in the view: 0 puts it at the top,
        /// 1 at the bottom, 0.5 in the middle.
        /// </summary>
        public void ScrollTo(int index, float position)
        {
            var scrollRect = GetComponent<ScrollRect>();
            Canvas.ForceUpdateCanvases();
            var contentHeight = scrollRect.content.rect.height;
            var viewHeight = scrollRect.viewport.rect.height;
            var scrollable = contentHeight - viewHeight;
            if (scrollable <= 0f || _elements.Count == 0)
            {
                scrollRect.verticalNormalizedPosition = 1f;
                return;
            }
            var rowHeight = contentHeight / _elements.Count;
            var offset = rowHeight * index - (viewHeight - rowHeight) * position;
            scrollRect.verticalNormalizedPosition = 1f - Mathf.Clamp01(offset / scrollable);
        }
    }
}
