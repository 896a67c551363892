/*
 * Opens its own tab in _tabbedPanel on any pointer click, in place of the base click handling.
 */
using UnityEngine.EventSystems;

namespace Zalvevex.GUI
{
    public class AndroidTabButton : TabButton
    {
        public override void OnPointerClick(PointerEventData eventData)
        {
            _tabbedPanel.Open(this);
        }
    }
}
