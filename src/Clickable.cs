/*
 * Forwards a UI pointer click to the single handler held in clicked; with no handler assigned, the
 * click is ignored.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Zalvevex.Common;

namespace Zalvevex
{
	public class Clickable : MonoBehaviour, IPointerClickHandler
	{
		public Action<PointerEventData> clicked;
		
		public void OnPointerClick(PointerEventData eventData)
		{
			if (clicked != null)
			{
				clicked (eventData);
			}
		}
	}
}
