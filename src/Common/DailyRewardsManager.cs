/*
 * Schedules and grants daily rewards. The last claim time and the streak day number live in
 * persistent storage. A reward is ready once more than one delay period, 24 hours by default, has
 * passed since that time. A repeating timer runs checkForRewards at each period boundary and
 * raises onDailyRewardReady when a reward is ready. claimReward grants the configured elements for
 * the current day through addReward, advances the day number and the last time, schedules a
 * notification and raises onDailyRewardTaken. All times come from UnbiasedTime.
 */
using System;
using System.Collections.Generic;

namespace Zalvevex.Common {

    class DailyRewardsManager : Manager<DailyRewardsManager> {
    
        private const string LAST_TIME = "elmevex.dailyrewards.lastTime";
        private const string LAST_NUM = "elmevex.dailyrewards.lastNum";

        public event Action onDailyRewardReady = () => { };
        public event Action onDailyRewardTaken = () => { };

        /// <summary>
        /// The period length in seconds is not const, so SetDelay can change it at run time. Every
        /// derived time then shifts with it.
        /// </summary>
        private int REWARD_DELAY_SECONDS = 24 * 60 * 60;
        private Timer.Task _timer;

        protected DailyRewardsStorage _dailyRewards;

        public DailyRewardsManager() { }

        #region public_properites

        public bool isRewardReady {
            get {
                // Strictly after NextRewardTime, so exactly one period after the last time is not
                // yet ready.
                return UnbiasedTime.Instance.Now() > NextRewardTime;
            }
        }

        public int RewardNum {
            get {
                // The day number starts at 1 when nothing is stored.
                return PersistentStorage.GetInt( LAST_NUM, 1 );
            }
            set {
                PersistentStorage.SetInt( LAST_NUM, value );
            }
        }

        public DateTime LastRewardTime {
            get {
                DateTime result = PersistentStorage.GetDate( LAST_TIME );   

                if (result.Equals( DateTime.MinValue )) {
                    // If we don't have last time stored, we should pretend that it's ready
                    result = UnbiasedTime.Instance.Now().AddSeconds( -REWARD_DELAY_SECONDS - 1 );
                    // Persisting the back-dated value keeps later reads fixed instead of moving
                    // with the clock.
                    PersistentStorage.SetDate( LAST_TIME, result );
                }

                return result;
            }
            set {
                PersistentStorage.SetDate( LAST_TIME, value );
            }
        }

        public DateTime NextRewardTime {
            get {
                return LastRewardTime.AddSeconds( REWARD_DELAY_SECONDS );
            }
        }
    
        public DailyRewardsStorage DailyRewards {
            get {
                // Loaded from Resources on first access and cached afterwards.
                if (_dailyRewards == null)
                    _dailyRewards = UnityEngine.Resources.Load<DailyRewardsStorage>("DailyRewardsStorage");
                return _dailyRewards;
            }
        }
        #endregion

        #region override

        protected override void Initialize() {
            base.Initialize();
            // The first check runs three seconds after initialization.
            Timer.InvokeDelayed( 3, checkForRewards, false );
        }

        #endregion

        public bool isRewardMissed()
        {
            // Nothing is missed on the first day of each seven-day block (RewardNum 1, 8, 15,
            // ...), or while now is within two periods of the last time. With 24 h periods, a
            // reward counts as missed only after 48 h.
            if (RewardNum % 7 == 1 || UnbiasedTime.Instance.Now() <= LastRewardTime.AddSeconds( 2 * REWARD_DELAY_SECONDS ))
                return false;
            return true;
        }

        public void missReward()
        {
            // Rounds the day number back to the start of its seven-day block, so 10 gives (9 / 7)
            // * 7 + 1 = 8 and 7 gives 1.
            this.RewardNum = (this.RewardNum - 1) / 7 * 7 + 1;
            // Moves the last time forward by whole elapsed periods minus one, leaving one period
            // open so the reward is ready. With 24 h periods and 75 h elapsed, (int)(75 / 24 - 1)
            // = (int)2.125 = 2, which moves it 48 h forward to 27 h ago.
            this.LastRewardTime = this.LastRewardTime.AddSeconds( (int)((UnbiasedTime.Instance.Now() - LastRewardTime).TotalSeconds / REWARD_DELAY_SECONDS - 1) * REWARD_DELAY_SECONDS );
            onDailyRewardReady();
        }

        public void saveReward()
        {
            // Same catch-up as missReward, but keeps the day number and raises no event.
            this.LastRewardTime = this.LastRewardTime.AddSeconds( (int)((UnbiasedTime.Instance.Now() - LastRewardTime).TotalSeconds / REWARD_DELAY_SECONDS - 1) * REWARD_DELAY_SECONDS );
        }

        public void checkForRewards() {
            if (isRewardReady)
                onDailyRewardReady();

            // Aborting the previous timer keeps a single pending check.
            if (_timer != null)
                _timer.Abort();

            // Waits until the next period boundary counted from the last time. At 30 h after it
            // with 24 h periods, 30 % 24 = 6, so the next check runs in 18 h.
            _timer = Timer.InvokeDelayed( REWARD_DELAY_SECONDS - (float)((UnbiasedTime.Instance.Now() - LastRewardTime).TotalSeconds % REWARD_DELAY_SECONDS), checkForRewards, true );
        }

        public void claimReward() {
            if (isRewardReady) {
                DateTime now = UnbiasedTime.Instance.Now();

                // Rewards are looked up for the current day before RewardNum is incremented.
                IEnumerable<DailyRewardsElement> rewardElements = DailyRewards.getReward(RewardNum);
                foreach ( DailyRewardsElement rewardElement in rewardElements)
                    addReward( rewardElement );

                RewardNum++;
                // Advances by whole elapsed periods rather than to now, keeping the daily
                // boundary. With 50 h elapsed that is 2 periods, so the new last time is 2 h
                // before now.
                LastRewardTime = LastRewardTime.AddSeconds( REWARD_DELAY_SECONDS * (int)((now - LastRewardTime).TotalSeconds / REWARD_DELAY_SECONDS) );

                // The notification fires at the next ready time.
                Manager<Common.NotificationManager>.Instance.RegisterNotification( LastRewardTime.AddSeconds( REWARD_DELAY_SECONDS ), "DailyReward" );

                if (_timer != null)
                    _timer.Abort();

                // After the step above, now minus the last time is less than one period, so this
                // waits until the next boundary.
                _timer = Timer.InvokeDelayed( REWARD_DELAY_SECONDS - (float)(now - LastRewardTime).TotalSeconds, checkForRewards, true );

                onDailyRewardTaken();
            }
        }


        public IEnumerable<DailyRewardsElement> getReward(int aDay)
        {
            return DailyRewards.getReward(aDay);
        }

        protected void addReward(DailyRewardsElement aReward) {
            switch (aReward.rewardType) {
            case RewardType.Gem:
                int gems;
                // An unparsable value ends addReward for this element only; claimReward continues
                // with the remaining elements.
                if (!int.TryParse( aReward.value, out gems ))
                    return;
                CurrencyManager.AddGems( gems );
                break;
            case RewardType.Coin: 
                int coins;
                if (!int.TryParse( aReward.value, out coins ))
                    return;
                CurrencyManager.AddCoins( coins );
                break;
            case RewardType.PowerUp:
                int amount;
                if (!int.TryParse( aReward.value, out amount ))
                    return;
				// Each unit becomes its own single-item ConsumableAward, and each constructor
				// picks a random item.
				for (; amount > 0; amount--)
					Manager<AlertManager>.Instance.EnqueueAlert( new ConsumableAward( 1, this.ToString() ) );
                break;
            case RewardType.PowerUps:
                int amt;
                if (!int.TryParse( aReward.value, out amt ))
                    return;
                // Grants amt of each of the three named item types as separate alerts.
                Manager<AlertManager>.Instance.EnqueueAlert( new ConsumableAward( amt, "life", this.ToString() ) );
                Manager<AlertManager>.Instance.EnqueueAlert( new ConsumableAward( amt, "multiplier", this.ToString() ) );
                Manager<AlertManager>.Instance.EnqueueAlert( new ConsumableAward( amt, "focus", this.ToString() ) );
                break;
            case RewardType.Item:
                // The name is looked up among appearance items first, then among balls.
                AppearanceAsset asset = Manager<AppearanceManager>.Instance.GetItemByName( aReward.value );
                if (asset != null)
                    asset.SetOwned();
                else
					BallController.Instance.GetBallByName( aReward.value ).SetOwned();
                break;
            case RewardType.XP:
                int exps;
                if (!int.TryParse( aReward.value, out exps ))
                    return;
                ExperienceManager.AddExperience( exps, false );
                // A level-up alert is queued only when none is already waiting.
                if (ExperienceManager.CanLevelUp && !Manager<AlertManager>.Instance.HasAlertOfType( typeof(LevelUpAlert) ))
                    Manager<AlertManager>.Instance.EnqueueAlert( new LevelUpAlert( 10 ) );
                break;
            }
        }

        internal void SetDelay(int seconds) {
            // Re-running the check reschedules the timer with the new period.
            REWARD_DELAY_SECONDS = seconds;
            checkForRewards();
        }

        internal void ForceReward() {
            // Back-dates beyond one period so a reward is ready immediately. The day number is
            // kept here, while ResetRewards also restarts at day 1.
            LastRewardTime = UnbiasedTime.Instance.Now().AddSeconds( -REWARD_DELAY_SECONDS - 1 );
            checkForRewards();
        }

        internal void ResetRewards() {
            LastRewardTime = UnbiasedTime.Instance.Now().AddSeconds( -REWARD_DELAY_SECONDS - 1 );
            RewardNum = 1;
            checkForRewards();
        }
    }
}
