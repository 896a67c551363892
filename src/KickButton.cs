/*
 * Forwards pointer press and release on this UI element to KickerinhoInput, passing isLeft to mark
 * which side was touched.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Zalvevex
{
    public class KickButton : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
    {
        public bool isLeft;

        public void OnPointerDown(PointerEventData eventData)
        {
            KickerinhoInput.SignalButtonDown(isLeft);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            KickerinhoInput.SignalButtonUp(isLeft);
        }
    }
}
