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
            var bounce = Trick<BounceTrick>(tricks, "Bounce", "{'_startsUnlocked':true,'_isLeftOrRight':true,'_transitionChance':0.5,'_sideSwitchChance':0.5,'_target':0,'_bounceTimings':[0.3,0.8],'_mirroredBounces':[],'_transition':{'slowTime':1.0,'medTime':0.8,'fastTime':0.6}}",
                "[{'x':0.15,'y':0.4,'z':0.2},{'x':0.15,'y':0.6,'z':0.2}]");
            Trick<BounceTrick>(tricks, "Head", "{'_startsUnlocked':true,'_isLeftOrRight':false,'_transitionChance':0.5,'_target':4,'_bounceTimings':[0.4],'_mirroredBounces':[],'_transition':{'slowTime':1.2,'medTime':1.0,'fastTime':0.8},'_animatorParams':{'trickId':2,'poseId':0}}",
                "[{'x':0,'y':1.7,'z':0.1}]");
            Trick<StallTrick>(tricks, "Stall", "{'_isLeftOrRight':true,'_transitionChance':0.5,'_target':0,'_animationDelay':0.4,'_stallTime':1.0,'_transition':{'slowTime':1.0,'medTime':0.8,'fastTime':0.6},'_animatorParams':{'trickId':3,'poseId':1}}",
                "[{'x':0.15,'y':0.5,'z':0.2}]");
            foreach (var idle in new[] { manager.startState, manager.failState, manager.successState })
            {
                idle.firstTrick = bounce;
                idle.ballPosition = new Vector3(0.1f, 0f, 0.3f);
            }

            // The statistics keep an entry per trick of the trick manager, awake by now.
            Child(Gameplay, "Stats", typeof(StatsManager));

            var modes = Child(Gameplay, "Modes", typeof(GameModeManager));
            foreach (var (name, type) in new[] { ("GameStart", typeof(GameStartMode)), ("MainMenu", typeof(MainMenuMode)),
                ("Campaign", typeof(CampaignMode)), ("Endless", typeof(EndlessMode)) })
                Set(Child(modes, name, type).GetComponent(type), "_sceneName", name);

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
            (up.endValueV3, up.isFrom) = (Vector3.one * 1.5f, true);
            // In endless rounds: the points left to pass the next friend's high score.
            Child(hud, "FriendHighscore", typeof(CanvasGroup), typeof(FriendHighscore));
            var campaign = Child(canvas, "CampaignGameplayScreen", typeof(CampaignGameplayScreen));
            // The backdrop that comes back when a stage fails: restart, or skip for a video or the price.
            var fail = Child(campaign, "Fail", typeof(CanvasGroup), typeof(GamePlayBackFade));
            Child(fail, "Restart", typeof(Image), typeof(Button), typeof(RestartStageButton));
            var skip = Child(fail, "Skip", typeof(CanvasGroup), typeof(Image), typeof(Button), typeof(StageSkipper), typeof(SkipButton));
            var skipButton = skip.GetComponent<SkipButton>();
            (skipButton.skipper, skipButton.canvasGroup, skipButton.button) = (skip.GetComponent<StageSkipper>(), skip.GetComponent<CanvasGroup>(), skip.GetComponent<Button>());
            PausedTween(skip, Anim.Fade, "skipButton.fadeIn").endValueFloat = 1f;
            var summary = Child(canvas, "StageSummaryScreen", typeof(CanvasGroup), typeof(RawImage), typeof(AudioSource), typeof(SoundPlayer), typeof(StageSummaryScreen));
            // The badge's move tweens, found by their ids.
            foreach (var id in new[] { "StageSucces.badge.moveIn", "StageSucces.badge.moveOut" })
                PausedTween(Child(summary, "Badge"), Anim.LocalMove, id);
            // The campaign's stage list, one tile per stage made from the list's element.
            var stages = Child(canvas, "StageList", typeof(ScrollRect), typeof(StageList));
            Set(stages.GetComponent<StageList>(), "_elementPrefab", Child(stages, "Stage", typeof(Image), typeof(StageListButton)).GetComponent<StageListButton>());
            var result = Child(canvas, "FreeModeResultPanel", typeof(CanvasGroup), typeof(RawImage), typeof(FreeModeResultPanel));
            Set(result.GetComponent<FreeModeResultPanel>(), "_startDelay", 1f);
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
            (tween.animationType, tween.id, tween.duration, tween.autoPlay, tween.autoKill) = (type, id, 0.3f, false, false);
            return tween;
        }

        static T Trick<T>(GameObject tricks, string name, string settings, string positions) where T : TrickDefinition
        {
            var go = Child(tricks, name, typeof(T));
            JsonUtility.FromJsonOverwrite(settings.Replace('\'', '"'), go.GetComponent<T>());
            var variant = Child(go, "v0", typeof(TrickVariant)).GetComponent<TrickVariant>();
            JsonUtility.FromJsonOverwrite(("{'_id':0,'_overrides':{'exitTime':true,'position':true,'movement':true},'_bouncePositions':" + positions + ",'_exitTime':0.3}").Replace('\'', '"'), variant);
            return go.GetComponent<T>();
        }
    }
}
