using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zalvevex;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using Zalvevex.GUI;

namespace Host
{
    /// <summary>
    /// The outfit and location managers of the boot scene, with their settings from
    /// src/Resources/Scene; then the avatar on the kicker, the camera states of the main camera, the
    /// customisation mode, and the screens of the menu canvas: starting sets, customisation (outfit
    /// pieces, balls, camera drag), locations with their loading screen, and the country drop-down,
    /// opened from the home tab.
    /// </summary>
    public static partial class BootScene
    {
        static partial void BuildAvatar()
        {
            Child(Managers, "Appearance", typeof(AppearanceManager));
            Child(Managers, "Locations", typeof(LocationManager));
        }

        static partial void BuildAvatarScreens()
        {
            var kicker = Gameplay.transform.Find("Kicker");
            var ball = Gameplay.transform.Find("Ball").gameObject;
            // The ball is initialized (its equipped ball and buffs) as the Initializer does its children.
            Add(ball, new[] { typeof(Initializer) });
            var avatar = Child(kicker.gameObject, "Avatar", typeof(SkinnedMeshRenderer), typeof(AvatarRenderer));
            avatar.GetComponent<SkinnedMeshRenderer>().sharedMesh = new Mesh();
            Set(Child(Gameplay.transform.Find("Modes").gameObject, "Customization", typeof(CustomizationMode)).GetComponent<CustomizationMode>(), "_sceneName", "Customization");

            var camera = Root.transform.Find("Main Camera").gameObject;
            Add(camera, new[] { typeof(CameraStateMachine), typeof(InGameCamera), typeof(MenuCamera), typeof(CustomizationCamera) });
            var states = camera.GetComponent<CameraStateMachine>();
            Link(states, "_inGameState", camera.GetComponent<InGameCamera>());
            Link(states, "_menuState", camera.GetComponent<MenuCamera>());
            Link(states, "_customizationState", camera.GetComponent<CustomizationCamera>());
            var inGame = camera.GetComponent<InGameCamera>();
            Link(inGame, "boyTransform", kicker);
            Link(inGame, "ballTransform", ball.transform);
            Link(camera.GetComponent<CustomizationCamera>(), "_lookTarget", kicker);
            // Where the menu and customisation states take the camera; it starts at the menu's.
            foreach (var mode in new[] { Mode.MainMenu, Mode.Customization })
            {
                var anchor = Child(Gameplay, mode + "CameraAnchor", typeof(MenuCameraAnchor)).transform;
                anchor.GetComponent<MenuCameraAnchor>().gameMode = mode;
                var place = Newtonsoft.Json.Linq.JObject.Parse(ValuesOf(typeof(Transform), anchor.name));
                anchor.SetPositionAndRotation(place["position"].ToObject<Vector3>(), Quaternion.Euler(place["rotation"].ToObject<Vector3>()));
                if (mode == Mode.MainMenu) camera.transform.SetPositionAndRotation(anchor.position, anchor.rotation);
            }

            var menu = Root.transform.Find("Menu").gameObject;
            var home = menu.transform.Find("MainMenu/MainPanel/Tabs/HomeTab").gameObject;
            var main = menu.GetComponent<PanelManager>().FirstOpen;

            // The starting sets: choosing one puts on the whole set.
            var character = Child(menu, "Character", typeof(Panel));
            var characters = Child(character, "Characters", typeof(CharacterList));
            Link(Child(character, "Gender", typeof(GenderPanel)).GetComponent<GenderPanel>(), "list", characters.GetComponent<CharacterList>());
            Opener(character, main, Mode.MainMenu);

            var customization = Child(menu, "Customization", typeof(Panel));
            var tabs = Child(customization, "Tabs", typeof(RadioGroup));
            Child(tabs, "OutfitsTab", typeof(Button), typeof(RadioButton));
            var ballsTab = Child(tabs, "BallsTab", typeof(Button), typeof(BallRadioButton)).GetComponent<BallRadioButton>();
            var outfits = Child(customization, "Outfits", typeof(AppearanceCylceList)).GetComponent<AppearanceCylceList>();
            var balls = Child(customization, "Balls", typeof(BallCycleList)).GetComponent<BallCycleList>();
            Link(ballsTab, "appearanceList", outfits);
            Link(ballsTab, "ballList", balls);
            foreach (var buy in new[] { Get<BuyButton>(outfits, "_buyButton"), Get<BuyButton>(balls, "_gemButton"), Get<BuyButton>(balls, "_coinButton") })
                Buy(buy.gameObject);
            Child(customization, "Rotate", typeof(Image), typeof(CameraRotateButton), typeof(SetActiveOnMode));
            Opener(customization, main, Mode.MainMenu);

            var locations = Child(menu, "Locations", typeof(Panel));
            var list = Child(locations, "List", typeof(LocationList));
            Buy(Get<BuyButton>(Get<LocationUIElement>(list.GetComponent<LocationList>(), "_elementPrefab"), "_buyButton").gameObject);
            Opener(locations, main);
            var loading = Child(menu, "Loading", typeof(CanvasGroup), typeof(LoadingPanel));
            Child(loading, "LoadingIndicator", typeof(Image), typeof(LoadingIndicator));

            var countries = Child(menu, "Countries", typeof(Panel));
            var drop = Child(countries, "Drop", typeof(CountryDropDownPanel), typeof(CountriesDropList));
            var row = Get<Button>(drop.GetComponent<CountriesDropList>(), "_elementPrefab").gameObject;
            Add(row, new[] { typeof(DropDownElement) });
            Child(drop, "Preview", typeof(Button), typeof(DropDownElement));
            var rows = Child(drop, "DropList", typeof(RectTransform), typeof(ScrollRect));
            Link(drop.GetComponent<CountriesDropList>(), "_container", rows.transform);
            Opener(countries, main);

            Opener(home, character.GetComponent<Panel>(), Mode.Customization, "OpenCharacter");
            Opener(home, customization.GetComponent<Panel>(), Mode.Customization, "OpenCustomization");
            Opener(home, locations.GetComponent<Panel>(), null, "OpenLocations");
            Opener(home, countries.GetComponent<Panel>(), null, "OpenCountries");
        }

        /// <summary>A buy button: hidden by its canvas group until shown, the price on its label.</summary>
        static void Buy(GameObject button)
        {
            Add(button, new[] { typeof(CanvasGroup), typeof(Button) });
            Child(button, "Label", typeof(TextMeshProUGUI));
        }

        /// <summary>A button that opens the panel, switching to the mode first if one is given; a panel's Back also answers Escape.</summary>
        static void Opener(GameObject parent, Panel panel, Mode? mode = null, string name = "Back")
        {
            var button = Child(parent, name, typeof(Image), typeof(Button), typeof(OpenPanelButton));
            if (mode.HasValue) button.AddComponent<GameModeButton>().mode = mode.Value;
            if (name == "Back") button.AddComponent<BackButton>();
            Link(button.GetComponent<OpenPanelButton>(), "_panel", panel);
        }
    }
}
