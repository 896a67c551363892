/*
 * Lets the player switch between the default boy and girl appearances. A button equips the
 * matching default set, refreshes the character list if one is assigned, then updates the buttons.
 * The active gender's button becomes non-interactable and shows its selection mark.
 */
using Zalvevex.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex {
    /*
        Panel with buttons for switching between male and female character
        apparency
    */
    public class GenderPanel : MonoBehaviour
    {
        public Button boyBtn;
        public Button girlBtn;
        public Image boySelected;
        public Image girlSelected;
        public CharacterList list;

        void Start()
        {
            // Sets the buttons from the current appearance before any click.
            Refresh();

            boyBtn.onClick.AddListener(() => Switch(true));
            girlBtn.onClick.AddListener(() => Switch(false));
        }

        private void Switch(bool toMale) {
            if (toMale) {
                Manager<AppearanceManager>.Instance.Config.DefaultBoy.Equip();
            } else {
                Manager<AppearanceManager>.Instance.Config.DefaultGirl.Equip();
            }

            // The character list is optional; without it, only the buttons update.
            if (list != null) {
                list.Refresh();
            }

            Refresh();
        }

        private void Refresh() {
            boyBtn.interactable = !Manager<AppearanceManager>.Instance.IsMale;
            girlBtn.interactable = Manager<AppearanceManager>.Instance.IsMale;
            boySelected.enabled = !boyBtn.interactable;
            girlSelected.enabled = !girlBtn.interactable;
        }
    }
}
