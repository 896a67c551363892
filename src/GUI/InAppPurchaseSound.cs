/*
 * Plays the configured clip at the set volume through the shared UI sound player whenever
 * InAppManager reports a purchase; nothing plays if that player is absent.
 */
using UnityEngine;
using Zalvevex.Common;
using UnityEngine.UI;

namespace Zalvevex.GUI
{
	public class InAppPurchaseSound : MonoBehaviour
	{
		public AudioClip clip;
		public float volume = 1f;

		private void Awake()
		{
			Common.Manager<InAppManager>.Instance.OnPurchase += HandlePurchase;
		}

		private void HandlePurchase(string inAppId)
		{
			if (UISound.Player != null)
			{
				UISound.Player.PlayClip(clip, volume);
			}
		}


	}
}
