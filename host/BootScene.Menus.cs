using ExtraeLib;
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
    /// The screens: the main camera with the blur renderer, the prefabs of the modal window and the
    /// talking head, the modal and talking head managers, music and sound, and the menu canvas with
    /// its panels (main panel with tabs and settings, help, alerts, wait).
    /// </summary>
    public static partial class BootScene
    {
        static partial void BuildMenus()
        {
            var camera = Child(Root, "Main Camera", typeof(Camera), typeof(RenderBlurTexture));
            camera.tag = "MainCamera";
            Child(Root, "Alerts Camera", typeof(Camera), typeof(AlertsCamera));

            var sounds = Initializer.transform.Find("Sounds").gameObject;
            var music = Child(sounds, "Music", typeof(AudioSource), typeof(Music)).GetComponent<AudioSource>();
            music.clip = Resources.Load<AudioClip>("Music/Theme");
            music.loop = true;
            // The stall sounds are played through the SFX source.
            var sfx = Child(sounds, "SFX", typeof(AudioSource), typeof(SFX), typeof(SoundPlayer), typeof(SFXSound));
            Set(sfx.GetComponent<SFXSound>(), "_stallSounds", new[] { Resources.Load<AudioClip>("Sounds/kick") });

            // Prefabs: kept inactive, copied by their managers.
            var prefabs = Child(Root, "Prefabs");
            prefabs.SetActive(false);
            var window = Child(prefabs, "ModalWindow", typeof(CanvasGroup), typeof(RawImage), typeof(BlurredPanel), typeof(BlurredModal));
            var buttonPrefab = window.transform.Find("buttonPrefab").gameObject;
            Add(buttonPrefab, new[] { typeof(Image) });
            Child(buttonPrefab, "Label", typeof(TextMeshProUGUI));
            var display = Child(prefabs, "TalkingHeadDisplay", typeof(TalkingHeadDisplay));
            // The alert animations that the alert manager copies are prefabs too, not scene objects.
            foreach (var field in new[] { "oneAwardAnimationPrefab", "awardsPackAnimationPrefab", "questDoneAnimation",
                "newTrickAnimation", "levelUpAnimation", "matchAlertAnimation" })
                Managers.transform.Find(field)?.SetParent(prefabs.transform, false);

            Add(Managers, new[] { typeof(ModalManager), typeof(TalkingHeadManager) });
            Link(Managers.GetComponent<ModalManager>(), "_windowPrefab", window.GetComponent<BlurredModal>());
            Link(Managers.GetComponent<TalkingHeadManager>(), "_displayPrefab", display.GetComponent<TalkingHeadDisplay>());

            var menu = Child(Root, "Menu", typeof(Canvas), typeof(PanelManager), typeof(CanvasFindUICamera));

            // The main menu's screen: its panel sits in an object that is there once per entry of the mode.
            var mainMenu = Child(menu, "MainMenu");
            var main = Child(mainMenu, "MainPanel", typeof(MainPanel));
            var tabs = Child(main, "Tabs", typeof(TabbedPanel));
            var homeButton = Child(tabs, "HomeTabButton", typeof(Image), typeof(Button), typeof(TabButton), typeof(UISoundButton));
            var settingsButton = Child(tabs, "SettingsTabButton", typeof(Image), typeof(Button), typeof(TabButton), typeof(UISoundButton));
            Label(homeButton, "menu_home");
            Label(settingsButton, "menu_settings");
            var home = Child(tabs, "HomeTab");
            var settings = Child(tabs, "SettingsTab");
            Tab(homeButton, home);
            Tab(settingsButton, settings);
            Link(tabs.GetComponent<TabbedPanel>(), "firstTabOpen", homeButton.GetComponent<TabButton>());
            Link(tabs.GetComponent<TabbedPanel>(), "TabButtonsParent", null);

            Child(settings, "MusicToggle", typeof(Toggle), typeof(MusicToggle));
            Child(settings, "SFXToggle", typeof(Toggle), typeof(SFXToggle));
            Child(settings, "Languages", typeof(LanguagesCycleList));
            var reset = Child(settings, "ResetGameButton", typeof(Image), typeof(Button), typeof(ResetGameButton), typeof(UISoundButton));
            reset.GetComponent<Button>().onClick.AddListener(reset.GetComponent<ResetGameButton>().OnClick);
            Label(reset, "menu_reset");
            Child(settings, "NotificationsToggle", typeof(Toggle), typeof(NotificationToogle));
            Child(Child(settings, "UserInfo", typeof(UserInfo)), "UserName", typeof(Text));
            // Game Center (Google Play on Android): the achievements and leaderboards windows.
            var gameCenter = Child(settings, "GameCenter", typeof(Image), typeof(PlatformDependentSprite), typeof(Zalvevex.UI.GameCenterButton));
            Child(gameCenter, "Label", typeof(TextMeshProUGUI), typeof(LocalizeLabel), typeof(PlatformDependentLabel)).GetComponent<LocalizeLabel>().textMeshPro = true;
            var achievements = Child(gameCenter, "Achievements", typeof(Image), typeof(Button), typeof(UISoundButton));
            achievements.GetComponent<Button>().onClick.AddListener(gameCenter.GetComponent<Zalvevex.UI.GameCenterButton>().OpenAchivements);
            Label(achievements, "menu_achievements");
            var leaderboards = Child(gameCenter, "Leaderboards", typeof(Image), typeof(Button), typeof(UISoundButton));
            leaderboards.GetComponent<Button>().onClick.AddListener(gameCenter.GetComponent<Zalvevex.UI.GameCenterButton>().OpenLeaderboards);
            Label(leaderboards, "menu_leaderboards");

            var helpButton = Child(home, "HelpButton", typeof(Image), typeof(Button), typeof(OpenPanelButton), typeof(UISoundButton));
            Label(helpButton, "menu_help");
            var quit = Child(main, "QuitButton", typeof(Image), typeof(Button), typeof(BackButton), typeof(UISoundButton));
            Set(quit.GetComponent<BackButton>(), "_exitFromApp", true);

            var help = Child(menu, "HelpPanel", typeof(Panel));
            Label(Child(help, "Title"), "menu_help");
            Label(Child(help, "Content"), "menu_help_content");
            var back = Child(help, "BackButton", typeof(Image), typeof(Button), typeof(OpenPanelButton), typeof(BackButton), typeof(UISoundButton));
            Link(helpButton.GetComponent<OpenPanelButton>(), "_panel", help.GetComponent<Panel>());
            Link(back.GetComponent<OpenPanelButton>(), "_panel", main.GetComponent<MainPanel>());

            // The main panel shows the alerts itself over a plain backdrop panel (an AlertsPanel would show them a second time).
            var alerts = Child(menu, "AlertsPanel", typeof(Panel));
            Link(main.GetComponent<MainPanel>(), "_alertPanel", alerts.GetComponent<Panel>());

            var wait = Child(menu, "WaitPanel", typeof(CanvasGroup), typeof(RawImage), typeof(WaitPanel));
            Child(wait, "LoadingIndicator", typeof(Image), typeof(LoadingIndicator));
            Child(wait, "TipButton", typeof(TextMeshProUGUI), typeof(TipButton));

            Link(menu.GetComponent<PanelManager>(), "_firstOpen", main.GetComponent<MainPanel>());

            // The event panel, opened from the home tab once the player is in a team.
            var openEvent = Child(menu, "OpenEventPanel", typeof(OpenEventPanel));
            Opener(openEvent, main.GetComponent<MainPanel>());
            var eventButton = Child(home, "OpenEvent", typeof(Image), typeof(Button), typeof(OpenPanelButton), typeof(Zalvevex.UI.OpenEventPanelButton), typeof(UISoundButton));
            Child(eventButton, "Label", typeof(TextMeshProUGUI));
            Link(eventButton.GetComponent<OpenPanelButton>(), "_panel", openEvent.GetComponent<OpenEventPanel>());

            // The main menu's screen fades out as the main menu is left, turning the main camera back on; it is there
            // only in the main menu and in the first session's start, so each entry of the mode queues one fade.
            Add(mainMenu, new[] { typeof(CanvasGroup), typeof(FadeOnModeExit) });
            foreach (var mode in new[] { Mode.MainMenu, Mode.GameStart })
                mainMenu.AddComponent<SetActiveOnMode>().mode = mode;
            // The top menu starts with the initializables and follows the current panel manager; it shows over the main panel.
            Child(Initializer, "TopMenu", typeof(RectTransform), typeof(CanvasGroup), typeof(TopMenu));
            // Shown once so the GPU loads it, then gone.
            var preloader = Child(Initializer, "Preloader", typeof(Preloader));
            Child(preloader, "Model", typeof(MeshFilter), typeof(MeshRenderer));
            preloader.SetActive(false);
            Link(Child(Managers, "GPULoader", typeof(AssetGPULoader)).GetComponent<AssetGPULoader>(), "_camera", camera.GetComponent<Camera>());
            Child(Managers, "Quality", typeof(QualityManager));
            Child(menu, "FPSLabel", typeof(Text), typeof(FPSLabel), typeof(Zalvevex.GUI.Core.BringToFront));

            // Gameplay parts: the tap prompt (initialized as the Initializer does its children), the frenzy burst on
            // better devices, no kicks while paused.
            var hud = Gameplay.transform.Find("Canvas/GamePlayPanel").gameObject;
            var tapToStart = Child(hud, "TapAnywhereToStart", typeof(TextMeshProUGUI), typeof(LocalizeLabel), typeof(TapAnywhereToStart), typeof(Initializer));
            tapToStart.GetComponent<TextMeshProUGUI>().text = "tap_to_start";
            tapToStart.GetComponent<LocalizeLabel>().textMeshPro = true;
            Add(hud.transform.Find("Focus/burstParticles").gameObject, new[] { typeof(DisableBelowQuality) });
            foreach (var kick in Gameplay.GetComponentsInChildren<KickButton>(true))
                Set(kick.gameObject.AddComponent<EnableComponentOnPause>(), "component", kick);
        }

        /// <summary>
        /// Sets a reference as the inspector does, dropping the blank object the scene filler made
        /// for it.
        /// </summary>
        static void Link(Component target, string field, Object value)
        {
            var old = Get<Object>(target, field);
            var blank = old is Component c ? c.gameObject : old as GameObject;
            if (blank != null && blank.transform.parent == target.transform && blank.name == field.TrimStart('_'))
                Object.DestroyImmediate(blank);
            Set(target, field, value);
        }

        static void Tab(GameObject button, GameObject tab)
        {
            var tabButton = button.GetComponent<TabButton>();
            Link(tabButton, "tab", tab);
            Link(tabButton, "overridingFocused", null);
            Link(tabButton, "overridingUnfocused", null);
        }

        static void Label(GameObject parent, string code)
        {
            var label = Child(parent, "Label", typeof(TextMeshProUGUI), typeof(LocalizeLabel));
            label.GetComponent<TextMeshProUGUI>().text = code;
            label.GetComponent<LocalizeLabel>().textMeshPro = true;
        }
    }
}
