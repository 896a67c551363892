using System;
using DG.Tweening;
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
    using Anim = DOTweenAnimation.AnimationType;

    /// <summary>
    /// The gameplay objects: the round and focus managers, the kicker, the ball, the tricks, the
    /// game modes and the gameplay screens with the kick buttons. The round's manager is on
    /// Managers and wakes before these, so its events exist when they add their listeners.
    /// </summary>
    public static partial class BootScene
    {
        public static GameObject Gameplay { get; private set; }

        static partial void BuildGameplay()
        {
            // A fixed seed, so the same input lines play the same tricks on every run.
            UnityEngine.Random.InitState(7);
            Gameplay = Child(Root, "Gameplay", typeof(FocusManager), typeof(TrickStatsManager), typeof(StageAwards),
                typeof(RandomStateStrategy), typeof(ScriptedStrategy));
            var sounds = Child(Gameplay, "Sounds", typeof(AudioSource), typeof(SoundPlayer), typeof(BallSounds), typeof(KickerSounds));
            var clip = Resources.Load<AudioClip>("Sounds/kick");
            sounds.GetComponent<BallSounds>().groundSounds.Add(clip);
            sounds.GetComponent<BallSounds>().bodySounds.Add(new BallSounds.Body2Sound { bodyPart = BodyPart.Foot, sounds = new System.Collections.Generic.List<AudioClip> { clip } });
            sounds.GetComponent<KickerSounds>().neckTrickFeet.Add(clip);

            var kicker = Child(Gameplay, "Kicker", typeof(Animator), typeof(NavMeshAgent), typeof(KickerController), typeof(KickerMotor));
            kicker.GetComponent<Animator>().SetFloat(Animator.StringToHash("timeScale"), 1f);
            var ball = Child(Gameplay, "Ball", typeof(BallController), typeof(BallFade));
            var graphics = ball.GetComponent<BallController>().GraphicsTransform.gameObject;
            graphics.AddComponent<MeshFilter>();
            graphics.AddComponent<MeshRenderer>();

            var tricks = Child(Gameplay, "Tricks", typeof(TrickManager));
            var manager = tricks.GetComponent<TrickManager>();
            var bounce = Trick<BounceTrick>(tricks, "Bounce");
            Trick<BounceTrick>(tricks, "Head");
            Trick<StallTrick>(tricks, "Stall");
            foreach (var idle in new[] { manager.startState, manager.failState, manager.successState })
            {
                idle.firstTrick = bounce;
                idle.ballPosition = new Vector3(0.1f, 0f, 0.3f);
            }

            // The statistics keep an entry per trick of the trick manager, awake by now.
            Child(Gameplay, "Stats", typeof(StatsManager));

            var modes = Child(Gameplay, "Modes", typeof(GameModeManager));
            foreach (var type in new[] { typeof(GameStartMode), typeof(MainMenuMode), typeof(CampaignMode), typeof(EndlessMode) })
            {
                string name = type.Name.Replace("Mode", "");
                Set(Child(modes, name, type).GetComponent(type), "_sceneName", name);
            }

            // The blurred result panels render from the main camera.
            var canvas = Child(Gameplay, "Canvas", typeof(Canvas), typeof(PanelManager));
            Child(canvas, "Left", typeof(Image), typeof(KickButton)).GetComponent<KickButton>().isLeft = true;
            Child(canvas, "Right", typeof(Image), typeof(KickButton));
            var hud = Child(canvas, "GamePlayPanel", typeof(GamePlayPanel));
            // Endless opens at a level, with a stage completed.
            Child(hud, "Endless", typeof(Image), typeof(Button), typeof(OpenEndlessModeButton)).GetComponent<OpenEndlessModeButton>().mode = Mode.Endless;
            Child(hud, "Campaign", typeof(Image), typeof(Button), typeof(GameModeButton)).GetComponent<GameModeButton>().mode = Mode.Campaign;
            Child(hud, "PlayLastStage", typeof(Image), typeof(Button), typeof(PlayLastStageButton));
            // The focus meter and frenzy level, with the frenzy tweens it finds by their ids.
            var focus = Child(hud, "Focus", typeof(FocusGUI)).GetComponent<FocusGUI>();
            focus.focusFill = new[] { Child(focus.gameObject, "Fill", typeof(RectTransform)).GetComponent<RectTransform>() };
            focus.frenzyTimers = new[] { Child(focus.gameObject, "Timer", typeof(Image)).GetComponent<Image>() };
            PausedTween(focus.frenzyGroup.gameObject, Anim.Fade, "frenzy.in").endValueFloat = 1f;
            PausedTween(focus.frenzyGroup.gameObject, Anim.Fade, "frenzy.out");
            var up = PausedTween(focus.frenzyLevelLabel.gameObject, Anim.Scale, "frenzy.up");
            up.endValueV3 = Vector3.one * 1.5f;
            up.isFrom = true;
            // In endless rounds: the points left to pass the next friend's high score.
            Child(hud, "FriendHighscore", typeof(CanvasGroup), typeof(FriendHighscore));
            var campaign = Child(canvas, "CampaignGameplayScreen", typeof(CampaignGameplayScreen));
            // The way out of a stage: back to the main menu, its Escape too.
            Opener(campaign, hud.GetComponent<GamePlayPanel>(), Mode.MainMenu);
            Link(campaign.GetComponent<CampaignGameplayScreen>(), "_backButton", campaign.transform.Find("Back").gameObject.AddComponent<CanvasGroup>());
            // The backdrop that comes back when a stage fails: restart, or skip for a video or the price.
            var fail = Child(campaign, "Fail", typeof(CanvasGroup), typeof(GamePlayBackFade));
            Child(fail, "Restart", typeof(Image), typeof(Button), typeof(RestartStageButton));
            var skip = Child(fail, "Skip", typeof(CanvasGroup), typeof(Image), typeof(Button), typeof(StageSkipper), typeof(SkipButton));
            var skipButton = skip.GetComponent<SkipButton>();
            skipButton.skipper = skip.GetComponent<StageSkipper>();
            skipButton.canvasGroup = skip.GetComponent<CanvasGroup>();
            skipButton.button = skip.GetComponent<Button>();
            PausedTween(skip, Anim.Fade, "skipButton.fadeIn").endValueFloat = 1f;
            var summary = Child(canvas, "StageSummaryScreen", typeof(CanvasGroup), typeof(RawImage), typeof(AudioSource), typeof(SoundPlayer), typeof(StageSummaryScreen));
            // The badge's move tweens, found by their ids.
            foreach (var id in new[] { "StageSucces.badge.moveIn", "StageSucces.badge.moveOut" })
                PausedTween(Child(summary, "Badge"), Anim.LocalMove, id);
            // The campaign's stage list, one tile per stage made from the list's element.
            var stages = Child(canvas, "StageList", typeof(ScrollRect), typeof(StageList));
            Set(stages.GetComponent<StageList>(), "_elementPrefab", Child(stages, "Stage", typeof(Image), typeof(StageListButton)).GetComponent<StageListButton>());
            var result = Child(canvas, "FreeModeResultPanel", typeof(CanvasGroup), typeof(RawImage), typeof(FreeModeResultPanel));
            ContinueTo(result.GetComponent<FreeModeResultPanel>(), hud.GetComponent<GamePlayPanel>());
            Add(Get<GameObject>(result.GetComponent<FreeModeResultPanel>(), "_continueButton"), new[] { typeof(GameModeButton) }).GetComponent<GameModeButton>().mode = Mode.MainMenu;
            // Opens over a failed stage when an interstitial is ready; continue goes back to the stage.
            var adOnFail = Child(canvas, "AdOnFailScreen", typeof(CanvasGroup), typeof(RawImage), typeof(AdOnFailScreen));
            ContinueTo(adOnFail.GetComponent<AdOnFailScreen>(), campaign.GetComponent<CampaignGameplayScreen>());
            Set(canvas.GetComponent<PanelManager>(), "_firstOpen", hud.GetComponent<GamePlayPanel>());
            BuildGameplayParts(kicker, ball, canvas, campaign, summary, result);
        }

        /// <summary>
        /// The kicker's bones and look-at, the ball's effects, the HUD's timing, fail and stall
        /// indicators, the campaign screen's labels, tap hints and talking head, the stage summary's
        /// labels and the endless results' tabs.
        /// </summary>
        static void BuildGameplayParts(GameObject kicker, GameObject ball, GameObject canvas, GameObject campaign, GameObject summary, GameObject result)
        {
            // The look-at and the bones the stall tricks hold the ball on; the feet's step sounds wait for physics triggers.
            Add(kicker, new[] { typeof(LookAtIK) });
            foreach (var side in new[] { SubBodyPart.LEFT, SubBodyPart.RIGHT })
            {
                var foot = Child(kicker, (side == SubBodyPart.LEFT ? "Left" : "Right") + "Foot", typeof(KickerTrigger), typeof(AudioSource), typeof(SoundPlayer), typeof(FootStepCollider)).GetComponent<KickerTrigger>();
                foot.bodyPart = BodyPart.Foot;
                foot.subBodyPart = side;
            }
            Child(kicker, "Head", typeof(KickerTrigger)).GetComponent<KickerTrigger>().bodyPart = BodyPart.Head;
            Child(Gameplay, "LookTargets", typeof(LookTargets));
            // The ball's shadow faces the ground whatever the ball's turn; a perfect kick bursts around the ball.
            Add(ball.transform.Find("blobShadow").gameObject, new[] { typeof(AlignToWorld) });
            Child(Child(ball, "PerfectParticle", typeof(PerfectParticle)), "Particles", typeof(ParticleSystem));

            // The HUD of every round: the timing dots, the reason of a miss and the stall's ring on the ball.
            Child(canvas, "TimingIndicator", typeof(TimingIndicator));
            Child(canvas, "TimingLabel", typeof(Text), typeof(TimingLabel));
            var stall = Child(canvas, "StallTimer", typeof(RectTransform), typeof(Image), typeof(StallTimer));
            Link(stall.GetComponent<StallTimer>(), "_image", stall.GetComponent<Image>());
            Sounds(Add(Gameplay.transform.Find("Canvas/GamePlayPanel/Focus").gameObject, new[] { typeof(AudioSource), typeof(SoundPlayer), typeof(FrenzySound) }));
            // The campaign's stage to play from the start screen.
            var stage = Child(Gameplay.transform.Find("Canvas/GamePlayPanel").gameObject, "CampaignSummary", typeof(CampaignSummary));
            var play = Child(stage, "Play", typeof(Image), typeof(Button));
            play.GetComponent<Button>().onClick.AddListener(stage.GetComponent<CampaignSummary>().PlayButtonClick);

            // The campaign screen: the tricks left, the first stages' tap hints, the stage's intro and the talking head.
            Child(campaign, "TricksLeft", typeof(TextMeshProUGUI), typeof(CampaignTricksLabel));
            Child(campaign, "TapIndicator", typeof(TapIndicator));
            var intro = Child(campaign, "StageIntro", typeof(AudioSource), typeof(SoundPlayer), typeof(CampaignLabelsAnimation)).GetComponent<CampaignLabelsAnimation>();
            Sounds(intro.gameObject);
            foreach (var field in new[] { "_stageLabel", "_tricksLabel" })
                Label(Add(Get<Transform>(intro, field).gameObject, new[] { typeof(CanvasGroup) }), field == "_stageLabel" ? "campaign_stage" : "campaign_tricks");
            Add(Get<Transform>(intro, "_stageNumber").gameObject, new[] { typeof(CanvasGroup), typeof(TextMeshProUGUI), typeof(StageLabel) });
            Add(Get<Transform>(intro, "_tricksNumber").gameObject, new[] { typeof(CanvasGroup), typeof(TextMeshProUGUI), typeof(TotalTricksLabel) });
            Child(campaign, "TalkingHead", typeof(TalkingHeadCampaign), typeof(FailFeedback));

            // The stage summary: its stage's tile, the tricks unlocked so far and the Continue that shows the stage's alerts.
            var screen = summary.GetComponent<StageSummaryScreen>();
            Add(Get<Image>(screen, "_stageTile").gameObject, new[] { typeof(StageCompletedTile) });
            Add(Get<GameObject>(screen, "_continue"), new[] { typeof(CanvasGroup), typeof(Image), typeof(Button) }).GetComponent<Button>().onClick.AddListener(screen.ContinueClick);
            Child(summary, "TricksUnlocked", typeof(TextMeshProUGUI), typeof(TrickCoutLabel));
            // The awards pack's splash, whose button waits a moment before it takes a tap.
            var alerts = (ShrekinhioAlertManager)Managers.GetComponent<AlertManager>();
            var pack = alerts.awardsPackAnimationPrefab.gameObject;
            UnityEngine.Object.DestroyImmediate(alerts.awardsPackAnimationPrefab);
            Add(pack, new[] { typeof(AwardsPackAnimation) });
            alerts.awardsPackAnimationPrefab = pack.GetComponent<AwardsPackAnimation>();
            Add(alerts.newTrickAnimation.gameObject, new[] { typeof(NewTrickSounds) });

            // The endless results: the team's match in the first tab, the friends' high scores (see BuildOnline) in the best-scores tab.
            var tabs = Child(result, "Tabs", typeof(FreeModeResultsTabbedPanel)).GetComponent<FreeModeResultsTabbedPanel>();
            Link(tabs, "TabButtonsParent", null);
            foreach (var name in new[] { "Team", "BestScores" })
            {
                var button = Child(tabs.gameObject, name + "TabButton", typeof(Image), typeof(Button), typeof(TabButton));
                Tab(button, Child(tabs.gameObject, name + "Tab"));
                Link(tabs, name == "Team" ? "firstTabOpen" : "_bestScoresTab", button.GetComponent<TabButton>());
            }
            Get<MatchTeamScores>(result.GetComponent<FreeModeResultPanel>(), "_matchView").transform.SetParent(tabs.transform.Find("TeamTab"), false);
        }

        /// <summary>The coins' or gems' counter: a burst of particles flies to it as they are added.</summary>
        static void CurrencyParticles(GameObject label)
        {
            var animation = Add(label, new[] { typeof(AddCurrencyAnimation) }).GetComponent<AddCurrencyAnimation>();
            Link(Get<MoveParticles>(animation, "_moveParticles"), "_particleSystem", Get<ParticleSystem>(animation, "_particleSystem"));
            Link(animation, "_target", label.transform);
        }

        /// <summary>The sound player's clips: the kick's sound for each.</summary>
        static void Sounds(GameObject go)
        {
            var player = go.GetComponent<SoundPlayer>();
            player.sounds = player.alternativeSounds = new[] { Resources.Load<AudioClip>("Sounds/kick") };
        }

        /// <summary>The panel's continue button opens the given panel.</summary>
        static void ContinueTo(Panel panel, Panel next)
        {
            var button = Get<GameObject>(panel, "_continueButton");
            Add(button, new[] { typeof(Image), typeof(Button), typeof(OpenPanelButton) });
            Set(button.GetComponent<OpenPanelButton>(), "_panel", next);
        }

        /// <summary>A paused tween of the scene, kept for restarts, found by its id.</summary>
        static DOTweenAnimation PausedTween(GameObject go, Anim type, string id)
        {
            var tween = go.AddComponent<DOTweenAnimation>();
            tween.animationType = type;
            tween.id = id;
            tween.duration = 0.3f;
            tween.autoPlay = false;
            tween.autoKill = false;
            return tween;
        }

        /// <summary>A trick and its variant, with the inspector values of the trick's name.</summary>
        static T Trick<T>(GameObject tricks, string name) where T : TrickDefinition
        {
            var go = Child(tricks, name, typeof(T));
            JsonUtility.FromJsonOverwrite(ValuesOf(typeof(T), name), go.GetComponent<T>());
            var variant = Child(go, "v0", typeof(TrickVariant)).GetComponent<TrickVariant>();
            JsonUtility.FromJsonOverwrite(ValuesOf(typeof(TrickVariant), name), variant);
            return go.GetComponent<T>();
        }

        /// <summary>The inspector values of one of the objects with the component, by the object's name.</summary>
        static string ValuesOf(Type component, string name)
        {
            var path = System.IO.Path.Combine(Resources.Root, "Scene", component.Name + ".json");
            return Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(path))[name].ToString();
        }
    }
}
