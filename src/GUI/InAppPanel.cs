/*
 * Store panel kept as one static instance so other screens can open it, show a floating no-funds
 * alert, or try a purchase that falls back to opening the store. Initialize must run before any
 * static call because it sets the instance. After that, the panel moves to each new current panel
 * manager.
 */
using UnityEngine;
using Zalvevex.GUI;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using TMPro;
using DG.Tweening;

namespace Zalvevex.GUI
{
	public class InAppPanel:BlurredPanel
	{
		[SerializeField]
		protected FloatingAlert _alertPrefab;

		RectTransform _alertTransform;

		public override void Initialize (PanelManager manager)
		{
			base.Initialize (manager);
			_instance = this;
			PanelManager.CurrentManagerChanged+= HandlePnaleManagerChange;
		}			

		void HandlePnaleManagerChange ()
		{
			// In the game-start mode the panel keeps its current parent.
			if(GameModeManager.CurrentMode==GameMode<GameStartMode>.Instance)return;
			SwitchParent(PanelManager.Current);
		}

		private  static InAppPanel _instance;

		public static void Show ()
		{
			_instance.Push();
		}

		public void Hide ()
		{
			// Pops only when this panel is on top of the current manager, so hiding never pops
			// another panel.
			if(PanelManager.Current!=null&&PanelManager.Current.CurrentPanel==this)
				_instance.Pop();
		}

		public static void ShowAlert(bool coins,RectTransform clickedButton)
		{
			// Alerts come from the object pool, built from the serialized prefab; true picks the
			// no-coins text, false the no-gems text.
			var alert=	ObjectPoolManager.CreatePooled(_instance._alertPrefab.gameObject); 							
			var component= alert.GetComponent<FloatingAlert>();
			component.Show(LocalizationManager.GetLocalizedText(coins?"store_no_coins":"store_no_gems"),clickedButton); 
		}

		public static void PurchaseOrShow(Price price,System.Action purchaseMade)
		{
			if(CurrencyManager.MakePurchase(price))
				purchaseMade();
			else
				Show();

		}
	}
}
