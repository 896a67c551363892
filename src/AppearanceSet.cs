/*
 * A ScriptableObject that groups one body asset with torso, legs and feet clothing and a hair
 * asset. Gender and display name are both read from the body. Equip hands each of the five pieces
 * to the AppearanceManager, after logging the gender to analytics.
 */
using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex
{
	public class AppearanceSet : ScriptableObject
	{
		public BodyAsset   body;
		public ClothAsset  torso;
		public ClothAsset  legs;
		public ClothAsset  feet;
		public HairAsset   hair;
		
		public bool IsMale
		{
			get
			{
				return body.IsMale;
			}
		}

		public string LocalizedName
		{
			get
			{
				return body.LocalizedName;
			}
		}

		public void Equip()
		{
			// Analytics
			if (GameModeManager.CurrentMode != GameMode<GameStartMode>.Instance)
			{
				Manager<AnalyticsManager>.Instance.LogEvent(SpecificEvents.CHARACTER_GENDER,"Gender", IsMale ? "Boy" : "Girl");
			}

			// Let the AppearanceManager know about the values
			Manager<AppearanceManager>.Instance.Equip(body);
			Manager<AppearanceManager>.Instance.Equip(torso);
			Manager<AppearanceManager>.Instance.Equip(legs);
			Manager<AppearanceManager>.Instance.Equip(feet);
			Manager<AppearanceManager>.Instance.Equip(hair);
		}
	}
}
