/*
 * Fills a pooled scroll list with friends' high scores. The list is rebuilt on enable and whenever
 * the connection status, the user's linked account data, the friends cache or the username
 * changes. Refresh updates the connection indicator and decides whether to show the connect
 * prompt. It falls back to a single row with the local user's score when offline, when the server
 * is not running, or when the cache is empty. SetScrollRectPositionOnPlayer computes a vertical
 * scroll position that places the logged-in user's row at a chosen fraction of the visible window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using Zalvevex.Http;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.GUI {
    public class FriendHighscoreList : ScrollListPooled<UserResult> {
        public float visibleElements;
        public float selectedPosition;

        [SerializeField]
        protected ConnectionErrorIndicator _noInternet;

        [SerializeField]
        protected GameObject _connectFb;

        protected ScrollRect _scrollRect;

        protected override void Awake() {
            base.Awake();

            NetworkManager.OnConnectionStatusChanged.Add(NetworkManager_OnConnectionStatusChanged);
            Manager<UserManager>.Instance.FacebookDataChanged += Refresh;
            Manager<FriendsManager>.Instance.FriendsUpdated += Refresh;
            Manager<UserManager>.Instance.UsernameChanged += Refresh;
        }

        private void NetworkManager_OnConnectionStatusChanged(bool obj) {
            // Connection changes are ignored during gameplay, so the list is not rebuilt mid-game.
            if (GameModeManager.IsInGameplayMode) return;
            Refresh();
        }

        private void OnEnable() {
            _scrollRect = GetComponent<ScrollRect>();
            Refresh();
        }

        void Refresh() {
            _connectFb.SetActive(false);
            _noInternet.SetConnectionMessage();
            var results = Manager<FriendsManager>.Instance.FriendsCache;

            // Offline or with the server down, cached friends are discarded; the connect prompt
            // appears only when online but not logged in.
            if (!Manager<NetworkManager>.Instance.HasNetworkConnection || !Manager<RequestRunner>.Instance.ServerRunning)
                results = null;
            else if (!Manager<UserManager>.Instance.IsLoggedInToFb) _connectFb.SetActive(true);
            

            if (results == null || results.Count == 0) {
                // The stored high score is cast to int to fit the result row.
                var localUser = new UserResult(Manager<UserManager>.Instance.LoggedUser) { HighScore = (int)Manager<UserManager>.Instance.HighScore };
                results = new List<UserResult>() { localUser };
            }

            LoadView(results);
        }

        void SetScrollRectPositionOnPlayer(List<UserResult> elements) {
            if (elements == null) return;
            var userIndex = elements.IndexOf(elements.First(x => x.UserId == Manager<UserManager>.Instance.LoggedUser.UserId));
            var maxIndex = 1 + userIndex;

            // Example: 20 rows, 5 visible, selectedPosition 0.5, user at index 9 gives (10 - 2.5)
            // / 15 = 0.5, so verticalNormalizedPosition is 0.5.
            var relativePlayerElementPosition = (maxIndex - visibleElements * selectedPosition) / (elements.Count() - visibleElements);
            _scrollRect.verticalNormalizedPosition = 1f - Mathf.Clamp01(relativePlayerElementPosition);
        }
    }
}
