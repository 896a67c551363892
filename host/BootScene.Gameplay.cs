using System;
using DG.Tweening;
using ExtraeLib;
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
            Child(hud, "Endless", typeof(Image), typeof(Button), typeof(GameModeButton)).GetComponent<GameModeButton>().mode = Mode.Endless;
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
            // Opens over a failed stage when an interstitial is ready; continue goes back to the stage.
            var adOnFail = Child(canvas, "AdOnFailScreen", typeof(CanvasGroup), typeof(RawImage), typeof(AdOnFailScreen));
            ContinueTo(adOnFail.GetComponent<AdOnFailScreen>(), campaign.GetComponent<CampaignGameplayScreen>());
            Set(canvas.GetComponent<PanelManager>(), "_firstOpen", hud.GetComponent<GamePlayPanel>());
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
