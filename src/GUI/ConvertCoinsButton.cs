/*
 * Turns a fixed amount of gems into coins through a confirmation window. Start wires the click and
 * currency-change handlers, and Refresh keeps both labels and the gem label's dimming in step with
 * the balance. A click checks affordability, asks for confirmation, charges the gems and only then
 * credits the coins.
 */
using UnityEngine;
using TMPro;
using Zalvevex.GUI;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using UnityEngine.UI;

namespace Zalvevex.GUI
{
	public class ConvertCoinsButton:MonoBehaviour
	{
		public TextMeshProUGUI gemLabel;
		public TextMeshProUGUI coinLabel;
		public Image image;
		public int gemValue;
		/// <summary>
		/// Fractional extra on the exchange rate; 0.2 gives 20 percent more coins.
		/// </summary>
		public float bonus;

		Button _button;
		RectTransform _transform;

		void Start ()
		{
			_transform=GetComponent<RectTransform>();
			_button=GetComponent<Button>();
			_button.onClick.AddListener(OnClick);
			CurrencyManager.ValueCanged+=CurrencyManager_ValueCanged;
			Refresh();
		}

		void CurrencyManager_ValueCanged (CurrencyChangedData obj)
		{
			Refresh();
		}

		void OnClick ()
		{
			// The price is built once here, and this same object is charged when the confirm
			// button runs.
			var price=GetPrice();
			if(price.IsAffordable)
				ModalManager.PushWindow().Show(new ModalWindowParams()
					{
						Header= LocalizationManager.GetLocalizedText("coin_exchange_header"),
						Content = GetContent(),
						IconImage=image.sprite,
						ImageScale=1,
						Position=TextAnchor.MiddleCenter,
						CloseEnable=true},
					new ButtonSetUp(gemLabel.text,()=>	
						{
							// Coins are credited only when the gem purchase reports success.
							if(CurrencyManager.MakePurchase(price))
							{
								CurrencyLabel.SetClickSource(coinLabel.transform);
								CurrencyManager.AddCoins(CoinValue);
							}
						},null,true,true)
				);
			else InAppPanel.ShowAlert(false,_transform);
		}

		void Refresh ()
		{
			gemLabel.text=gemValue+"<sprite name=Diamond>";
			coinLabel.text=CoinValue+"<sprite name=Coin>";
			// An unaffordable offer stays clickable but is drawn at 70 percent alpha; clicking it
			// then shows the no-gems alert.
			gemLabel.color= GetPrice().IsAffordable?Color.white:new Color(1,1,1,0.7f);
		}

		string GetContent()
		{
			return string.Format( LocalizationManager.GetLocalizedText("coin_exchange_content"),CoinValue);
		}

		Price GetPrice()
		{
			Price price=new Price();
			price.gems=gemValue;
			// Coins are zero, so only gems are charged.
			price.coins =0;
			return price;
		}

		int CoinValue
		{
			// For example, gemValue 10, a rate of 100 and bonus 0.2 give RoundToInt(1200) = 1200
			// coins.
			get{return Mathf.RoundToInt(gemValue* PriceConfig.gem2coinExchange*(1+bonus));}

		}
	}
}
