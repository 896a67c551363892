/*
 * Gates the endless-mode button: the base click runs only when the player's level reaches
 * requiredLevel and campaign stage requiredStage is completed; otherwise a warning window explains
 * the requirement.
 */
using UnityEngine;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using Zalvevex.GUI;

namespace Zalvevex.GUI
{
	public class OpenEndlessModeButton : GameModeButton
	{
		protected const string MESSAGE_CODE="message_level_to_low";
		protected const string HEADER_CODE="attention_header";

		public int requiredLevel;
		public	int requiredStage;

		protected override void Click ()
		{
			// Both checks must pass; a level of 5 with requiredLevel 5 passes, but an uncompleted
			// stage still blocks.
			if((ExperienceManager.Level>=requiredLevel)&&CampaignMode.Stages.IsCompleted(requiredStage))base.Click();
			else
				ModalManager.PushWindow().Show(new ModalWindowParams()
					{
						Content =string.Format( LocalizationManager.GetLocalizedText(MESSAGE_CODE),"<sprite name=Level3>",requiredStage),
						Header = LocalizationManager.GetLocalizedText(HEADER_CODE),
						Position = TextAnchor.MiddleCenter,
						CloseEnable = true
					},
					"linespacing",ButtonSetUp.Default);
		}
	}

}
