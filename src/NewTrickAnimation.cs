/*
 * Trick award splash: it makes the group fully opaque and enables the basic card mesh for
 * base-level tricks and the silver one otherwise. It also loads the card face texture and fills
 * the name and point labels.
 */
using UnityEngine;
using TMPro;
using Zalvevex.Common;

namespace Zalvevex
{
	class NewTrickAnimation : SplashAnimation<TrickAward>
	{
		public GameObject card;
		public TextMeshProUGUI label;
		public TextMeshProUGUI points;
		public CanvasGroup canvasGroup;
        public MeshRenderer cardFace;
        public MeshRenderer basicCard;
        public MeshRenderer silverCard;

        public override void Init(TrickAward trickAward)
		{
			base.Init(trickAward);
			// Alpha is set back to fully visible on every Init.
			canvasGroup.alpha = 1f;

            basicCard.enabled = trickAward.Trick.Level == TrickLevel.Base;
            silverCard.enabled = !basicCard.enabled;

            // The face texture is applied in the load callback, so it may appear after Init has
            // returned.
            ResourcesManager.LoadAsync (trickAward.Trick.CardTextureResource, (Object tex) => cardFace.material.SetTexture (ShaderParams.mainTexture, (Texture2D)tex));
			label.text = trickAward.Trick.LocalizedName;
			points.text = trickAward.Trick.Points.ToString();
		}
	}
}
