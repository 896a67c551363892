/*
 * Shows one country entry in a scrolled list. SetData and UpdateData each run the base step, then
 * put the country name in the text and the flag sprite in the image. Click does nothing here.
 */
using Zalvevex.Common.GUI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.GUI
{
    public class DropDownElement : ScrolledListElement<CountryFlagDefinition>
    {
        public Action OnSelect;

        public Text text;

        public Image image;
        private Action OnUpdate;

        public override void SetData(CountryFlagDefinition data, Transform parentTransform)
        {
            base.SetData(data, parentTransform);
            text.text = data.countryName;
            image.sprite = data.GetFlagSprite();
        }

        public override void UpdateData(CountryFlagDefinition data)
        {
            base.UpdateData(data);
            text.text = data.countryName;
            image.sprite = data.GetFlagSprite();
        }

        public override void Click()
        {
        }
    }
}
