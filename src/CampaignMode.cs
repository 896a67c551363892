using System;
using System.Collections.Generic;
using Zalvevex.Common;
using UnityEngine;

namespace Zalvevex
{
    /// <summary>
    /// The campaign: numbered stages from the StageConfig, each a fixed script of tricks that
    /// ScriptedStrategy plays. A round that ends in the success state completes the stage; one
    /// that ends in the fail state fails it. Progress (StageData) is kept in the save.
    /// </summary>
    public class CampaignMode : GameMode<CampaignMode>
    {
        private const string saveKey = "elmevex.campaign.stages";

        [SerializeField]
        protected StageConfig _stageConfig;

        private StageData _stages;

        public static event Action<StageCompletedParams> StageCompleted = delegate { };
        public static event Action StageFailed = delegate { };
        public static event Action<StageScript> StageStarted = delegate { };

        public CampaignMode()
        {
        }

        private void Awake()
        {
            _stages = new StageData();
            PersistentStorage.RegisterObject(saveKey, ref _stages, (StageData loaded) => { _stages = loaded; });
        }

        public static StageData Stages
        {
            get { return Instance._stages; }
        }

        public static List<StageScript> StageScripts
        {
            get { return Instance._stageConfig.scripts; }
        }

        /// <summary>
        /// The stage last started; null before the first one.
        /// </summary>
        public static StageScript CurrentScript { get; private set; }

        public static int CurrentStage
        {
            get { return CurrentScript.stageNumber; }
        }

        /// <summary>
        /// Null when no stage has that number.
        /// </summary>
        public static StageScript GetScript(int stageNumber)
        {
            return StageScripts.Find(s => s.stageNumber == stageNumber);
        }

        public static bool HasNextStage()
        {
            return GetScript(CurrentStage + 1) != null;
        }

        public static void StartNextStage()
        {
            StartStage(GetScript(CurrentStage + 1));
        }

        /// <summary>
        /// Puts the kicker back in the start state with the stage's script as the trick strategy;
        /// the round begins with the player's first kick.
        /// </summary>
        public static void StartStage(StageScript script)
        {
            CurrentScript = script;
            Manager<TrickManager>.Instance.Strategy = Manager<ScriptedStrategy>.Instance;
            Manager<ScriptedStrategy>.Instance.SetScript(script);
            StageStarted(script);
        }

        public override void OnEnter()
        {
            base.OnEnter();
            RoundManager.Finished.Add(HandleRoundFinished);
        }

        public override void OnExit()
        {
            RoundManager.Finished.Remove(HandleRoundFinished);
            base.OnExit();
        }

        /// <summary>
        /// A round that is left for the start state (a stage started again mid-round) neither
        /// completes nor fails the stage.
        /// </summary>
        private void HandleRoundFinished()
        {
            var definition = TrickManager.CurrentState.Definition;
            if (definition == Manager<TrickManager>.Instance.successState)
            {
                CompleteStage();
            }
            else if (definition == Manager<TrickManager>.Instance.failState)
            {
                StageFailed();
            }
        }

        /// <summary>
        /// Every bounce of a completed stage was scored, so the stage is perfect when all its
        /// bounces (a stall counts as one) were perfect.
        /// </summary>
        private void CompleteStage()
        {
            int stageNumber = CurrentStage;
            int perfectCount = RoundManager.PerfectCount.Value;
            int bounceCount = 0;
            foreach (var trick in CurrentScript.tricks)
            {
                bounceCount += trick.Definition.BounceCount;
            }
            bool isPerfect = perfectCount == bounceCount;

            var parms = new StageCompletedParams();
            parms.stage = CurrentScript;
            parms.isPerfect = isPerfect;
            parms.isFirstCompletition = !_stages.IsCompleted(stageNumber);
            parms.isFirstPerfect = isPerfect && !_stages.IsPerfect(stageNumber);
            parms.perfectRatio = (float)perfectCount / bounceCount;

            _stages.SetCompleted(stageNumber);
            if (parms.isFirstPerfect)
            {
                _stages.SetPerfect(stageNumber);
            }

            StageCompleted(parms);
        }

        /// <summary>
        /// A new play session starts with no stage and without the listeners of the last one.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void ResetState()
        {
            CurrentScript = null;
            StageCompleted = delegate { };
            StageFailed = delegate { };
            StageStarted = delegate { };
        }
    }
}
