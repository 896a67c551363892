/*
 * Three small shop widgets: a stub that hides itself and shrinks its parent frame once the
 * ad-removal purchase exists, a button that opens the in-app panel, and a restore button that
 * hides itself at start.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using Zalvevex.Common;
using Zalvevex.Common.GUI;

namespace Zalvevex.GUI
{
		/// <summary>
		/// Disables a shop stub when user purchased
		/// </summary>
		public class DisableAdsShopStub : MonoBehaviour
		{
				#region Unity

				/// <summary>
				/// Init this instance.
				/// </summary>
				private void Start ()
				{
						if (RemoveAdsManager.Instance.MicropaymentPurchased)
						{
								RemoveStub ();
						}
						else
						{
								// Not bought yet, so the stub stays until the purchase event calls
								// RemoveStub.
								RemoveAdsManager.Instance.RemoveAdsMicropaymentPurchased += RemoveStub;
						}
				}

				#endregion

				#region Support functions

				protected void RemoveStub ()
				{
						var size = _parentFrame.GetComponent<RectTransform> ().sizeDelta;
						// Takes a fixed 340 units off the parent's height to close the stub's gap;
						// for example, 1000 becomes 660.
						Vector2 newSize = new Vector2(size.x, size.y - 340);
						_parentFrame.GetComponent<RectTransform> ().sizeDelta = newSize;

						gameObject.SetActive (false);
				}

				#endregion

				#region Inspector

				[SerializeField]
				protected GameObject _parentFrame;

				#endregion
		}

		[RequireComponent(typeof(Button))]
    public class InAppMenuButton: MonoBehaviour
    {

        #region Unity

        private void Awake()
        {
            GetComponent<Button>().onClick.AddListener(OnClick);
        }

        #endregion

        #region Support functions

        protected void OnClick()
        {
            // Does nothing when no panel manager exists or the in-app panel is already on top, so
            // repeated taps don't open it again.
            if (PanelManager.Current == null || PanelManager.Current.CurrentPanel is InAppPanel)
            {
                return;
            }

            InAppPanel.Show();
        }

        #endregion
    }

	public class RestoreButton : MonoBehaviour 
	{

		private Button	 _button;

		#region Unity
		private void Start () 
		{
			// The button is hidden as soon as it starts.
			gameObject.SetActive (false);
		}
		#endregion

	}
}
