using Zalvevex.Common;

namespace Zalvevex
{
    /// <summary>
    /// Free play: the tricks come from the default (random) strategy, a miss ends the round only
    /// when FocusManager says so, and the frenzy level multiplies the score.
    /// </summary>
    public class EndlessMode : GameMode<EndlessMode>
    {
        public EndlessMode()
        {
        }

        public override void OnEnter()
        {
            base.OnEnter();
            Manager<TrickManager>.Instance.Strategy = TrickManager.DefaultStateStrategy;
            // A round kicked off since the mode was set is already an endless round and plays on.
            if (!RoundManager.IsRunning)
                TrickManager.SetState(Manager<TrickManager>.Instance.startState.CreateState());
            Manager<RoundManager>.Instance.SetMissedTrickHandler(FocusManager.MissedTrickHandler);
            Manager<RoundManager>.Instance.AddScoreMultiplyCallback(FocusManager.ScoreHandler);
        }

        public override void OnExit()
        {
            Manager<RoundManager>.Instance.SetMissedTrickHandler(null);
            Manager<RoundManager>.Instance.RemoveScoreMultiplyCallback(FocusManager.ScoreHandler);
            base.OnExit();
        }
    }
}
