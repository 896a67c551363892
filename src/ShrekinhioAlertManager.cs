/*
 * Game-specific alert manager holding the animation prefabs used by alerts and awards. Instance
 * casts the registered AlertManager and is null if it is another type. ShowAll blocks ads for
 * adsAfterAlertDelay seconds when alerts are queued and keeps AlertsCamera on for the whole run,
 * pairing each enable with one disable in the completion wrapper.
 */
using System;
using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex
{
	class ShrekinhioAlertManager : AlertManager {
		
		public OneAwardAnimation oneAwardAnimationPrefab;
		public SplashAnimationString awardsPackAnimationPrefab;
		public SplashAnimationString questDoneAnimation;
		public NewTrickAnimation newTrickAnimation;
		public LevelUpAnimation levelUpAnimation;
		public MatchAlertAnimation matchAlertAnimation;

		public float adsAfterAlertDelay = 15f;

		public static ShrekinhioAlertManager Instance
		{
			get
			{
				return Manager<AlertManager>.Instance as ShrekinhioAlertManager;
			}
		}

		public override void ShowAll(System.Action completed = null)
		{
			if(!IsEmpty)
			{
				AdController.Instance.BlockAdsForSeconds(adsAfterAlertDelay);
			}
            AlertsCamera.SetEnabled(true);
			base.ShowAll(delegate() { 
                AlertsCamera.SetEnabled(false);
				if(completed != null)
				{
					completed();
				}
			});
		}
	}
}
