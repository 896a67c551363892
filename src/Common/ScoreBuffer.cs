/*
 * Keeps score that has not yet reached the server. The amount is saved under one storage key, so
 * it outlives a restart. Push adds to it, saves it and tries to send. ProcessRequest lets only one
 * request run at a time and sends the whole pending amount. On success it takes off just the
 * amount that was sent; after an error it tries again later, but only outside gameplay. Leaving
 * gameplay while logged in also starts a send.
 */
using System;
using Zalvevex.Common;
using Zalvevex.Http;
using UnityEngine;

namespace Zalvevex.Common
{
    public class ScoreCacheData
    {
        public SecureInt ScoreCache { get; private set; }
        public SecureInt HighscoreCache { get; private set; }

        public ScoreCacheData(SecureInt score)
        {
            ScoreCache = new SecureInt(score);
            HighscoreCache = new SecureInt(score);
        }

        /// <summary>
        /// ScoreCache is a running total, while HighscoreCache keeps the largest single score
        /// passed in. Starting from 0, Add(5) and then Add(3) leave the total at 8 and the
        /// highscore at 5.
        /// </summary>
        public void Add(SecureInt score)
        {
            ScoreCache.Value += score;
            if (score > HighscoreCache)
            {
                HighscoreCache = new SecureInt(score);
            }
        }
        public void Subtract(SecureInt score)
        {
            ScoreCache.Value -= score;
        }
        /// <summary>
        /// Clears only the pending total; the highscore keeps its value.
        /// </summary>
        public void Reset()
        {
            ScoreCache.Value = 0;
        }
    }

    public class ScoreBuffer : Manager<ScoreBuffer>
    {
        private ScoreCacheData _scoreCacheData;
        bool bProcessingRequest = false;

        private const string PersistentKey = "elmevex.scorebuffer";
        /// <summary>
        /// True while a request is running or while any score is still waiting to be sent.
        /// </summary>
        public bool IsBusy { get => bProcessingRequest || _scoreCacheData.ScoreCache.Value > 0; }

        public void Push(SecureInt score, Action additionalCallback = null)
        {
            _scoreCacheData.Add(score);
            SaveScoreCache();
            ProcessRequest(additionalCallback);
        }

        public void Pull(SecureInt score)
        {
            _scoreCacheData.Subtract(score);
            SaveScoreCache();
        }

        public void Clear()
        {
            _scoreCacheData.Reset();
            SaveScoreCache();
        }

        public void ProcessRequest(Action additionalCallback = null)
        {
            if (_scoreCacheData.ScoreCache.Value > 0 && !bProcessingRequest && Manager<UserManager>.Instance.IsLoggedIn)
            {
                bProcessingRequest = true;
                // A snapshot of what is being sent. If 10 goes out and 4 is pushed before the
                // reply, success takes off 10 and leaves 4, which is sent again after 0.5 seconds.
                SecureInt temp = new SecureInt(_scoreCacheData.ScoreCache.Value);
                Manager<TeamService>.Instance.AddScore(_scoreCacheData.ScoreCache.Value, _scoreCacheData.HighscoreCache.Value, (string error, CurrentMatchResult matchResult)=>
                {
                    bProcessingRequest = false;

                    // A non-empty Message in the result counts as a failure: nothing is removed,
                    // and another try comes after 30 seconds.
                    if(string.IsNullOrEmpty(error) && string.IsNullOrEmpty(matchResult.Message))
                    {
                        Pull(temp);
                        Manager<MatchManager>.Instance.AddScoreCallback(matchResult);

                        if (_scoreCacheData.ScoreCache.Value > 0)
                        {
                            ScheduleProcessing(delayInSeconds: 0.5f);
                        }
                    }
                    else
                    {
                        ScheduleProcessing(delayInSeconds: 30f);
                    }
                    
                    if (additionalCallback != null)
                    {
                        additionalCallback();
                    }
                });
            }
            else
            {
                // Runs at once when there is nothing to send, a request is already running, or the
                // user is not logged in. It does not wait for the running request.
                if (additionalCallback != null)
                    additionalCallback();
            }
        }

        void ScheduleProcessing(float delayInSeconds)
        {
            // During gameplay no retry is set up; the mode-change handler starts sending again
            // once gameplay ends.
            if (!GameModeManager.IsInGameplayMode)
            {
                Timer.InvokeDelayed(delayInSeconds, () =>
                {
                    ProcessRequest();
                }, true);
            }
        }

        protected override void Initialize()
        {
            base.Initialize();
            // Only the pending total is stored, so the highscore starts out equal to it.
            _scoreCacheData = new ScoreCacheData(new SecureInt(PersistentStorage.GetInt(PersistentKey)));

            GameModeManager.ModeChanged += GameModeManager_ModeChanged;
        }

        private void GameModeManager_ModeChanged(GameMode prevMode, GameMode nextMode)
        {
            if (!GameModeManager.IsInGameplayMode && Manager<UserManager>.Instance.IsLoggedIn)
            {
                ProcessRequest();
            }
        }
        private void SaveScoreCache()
        {
            PersistentStorage.SetInt(PersistentKey, _scoreCacheData.ScoreCache.Value);
        }
    }
}
