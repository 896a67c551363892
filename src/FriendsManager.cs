/*
 * Keeps a list of the logged-in user and their Facebook friends, sorted by high score, plus a map
 * of friend avatars keyed by Facebook ID, and answers leaderboard and avatar lookups from both.
 * GetFriends reads friend IDs saved in persistent storage. If there are any, it asks the user
 * service for their records and starts avatar downloads at the same time; otherwise it goes to
 * FacebookManager.Friends(true). GetFriendsCallback rebuilds the list through FriendsCacheInit and
 * raises FriendsUpdated, while AvatarsDownloaded replaces the avatar map. Avatar lookups fall back
 * to AvatarPlaceholder until avatars arrive.
 */
using Opencoding.CommandHandlerSystem;
using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Zalvevex.Common;
using Zalvevex.GUI;
using Zalvevex.Http;
using UnityEngine;


namespace Zalvevex
{
    public class FriendsManager : Manager<FriendsManager>
    {
        /// <summary>
        /// The empty delegate lets GetFriendsCallback invoke the event without a null check when
        /// nobody has subscribed.
        /// </summary>
        public event Action FriendsUpdated = delegate { };

        /// <summary>
        /// PersistentStorage key for the saved friend Facebook IDs that GetFriends reads.
        /// </summary>
        static string saveKey = "elmevex.facebook.friendsIds";

        [SerializeField]
        public Sprite AvatarPlaceholder;
        /// <summary>
        /// Stays null until AvatarsDownloaded receives results while the network and server are up;
        /// each such call replaces the whole map.
        /// </summary>
        private Dictionary<string, Sprite> FriendsAvatars;

        /// <summary>
        /// Kept sorted by HighScore, highest first, so list index is leaderboard rank;
        /// FriendsCacheInit always puts the logged user in it.
        /// </summary>
        public List<UserResult> FriendsCache { get; private set; }

        protected override void Initialize()
        {
            CommandHandlers.RegisterCommandHandlers(this);
            UserManager.Instance.UsernameChanged += Instance_UsernameChanged;
            // Must exist before AddFakeFriendId appends to it.
            _fakeFriendsIds = new List<string>();
            // Empty until friends load: TeamManager.RefreshFriendsTeams (on leaving a team) reads it without a null check.
            FriendsCache = new List<UserResult>();
        }

        /// <summary>
        /// Checks run in this order: an empty ID gives the placeholder, the logged user's own ID
        /// gives their profile photo once loaded, and any other ID is looked up in the avatar map,
        /// with the placeholder as fallback.
        /// </summary>
        public Sprite GetAvatarByFbId(string facebookId)
        {
            if (string.IsNullOrEmpty(facebookId))
            {
                return AvatarPlaceholder;
            }

            if (UserManager.Instance.IsLoggedIn && facebookId == UserManager.Instance.LoggedUser.FacebookId && UserManager.Instance.ProfilePhoto != null)
            {
                return UserManager.Instance.ProfilePhoto;
            }

            return FriendsAvatars != null && FriendsAvatars.ContainsKey(facebookId) ? FriendsAvatars[facebookId] : AvatarPlaceholder;
        }

        public int GetPlaceInHighscores(UserResult user)
        {
            // A user missing from the list and the top-ranked user both get 1; the third entry
            // gets 3.
            if (FriendsCache == null || FriendsCache.IndexOf(user) == -1) return 1;
            return FriendsCache.IndexOf(user) + 1;
        }

        public void GetFriends()
        {
            // A stored but empty list also falls through to the Facebook request.
            if (PersistentStorage.HasKey(saveKey))
            {
                List<string> friendIds = PersistentStorage.GetStringList(saveKey);
                if (friendIds != null && friendIds.Count > 0)
                {
                    foreach (string s in friendIds)
                    {
                        GameLogger.Log("GETTING FRIENDS CACHED: " + s, FriendsManager.Instance);
                    }

                    GetFriends(friendIds);
                }
                else
                {
                    FacebookManager.Instance.Friends(true);
                }
            }
            else
            {
                FacebookManager.Instance.Friends(true);
            }
        }

        public void GetFriends(List<string> fbIds)
        {
            // The record request and the avatar downloads are independent, so records and avatars
            // can arrive in either order.
            Manager<UserService>.Instance.GetFacebookFriends(fbIds.ToArray(), GetFriendsCallback);
            AsyncHelper.ForEach<string, AvatarData>(fbIds, GetFacebookAvatar, AvatarsDownloaded);
        }

        public UserResult GetFriendFbData(long userId)
        {
            if (FriendsCache == null || FriendsCache.Count <= 0) return null;
            return FriendsCache.FirstOrDefault(u => u.UserId == userId);
        }

        public Sprite GetAvatarForStage(int stageNo)
        {
            if (FriendsCache == null || FriendsCache.Count == 0)
            {
                return null;
            }

            UserResult userResult = null;

            // The list is sorted by score, so this picks the highest-scoring friend whose
            // LastStage equals stageNo; the current user is skipped by UserId.
            for (int i = 0; i < FriendsCache.Count; i++)
            {
                var ur = FriendsCache[i];
                if (ur.LastStage == stageNo && ur.UserId != UserManager.Instance.UserId)
                {
                    userResult = ur;
                    break;
                }
            }

            if (userResult == null) return null;

            // The user's own entry is also excluded by Facebook ID, which catches a record whose
            // UserId differs.
            if (userResult.FacebookId == UserManager.Instance.UserFbID)
            {
                return null;
            }

            // If avatars are not loaded yet, a friend still gets the placeholder rather than null.
            if (FriendsAvatars == null || FriendsAvatars.Count == 0)
            {
                return AvatarPlaceholder;
            }

            return GetAvatarByFbId(userResult.FacebookId);
        }

        public Sprite GetAvatarForHighScore(int score, ref int nextFriendScore)
        {
            if (FriendsCache == null || FriendsCache.Count == 0)
            {
                return null;
            }

            UserResult userResult = null;

            // Walks up from the lowest score, so it finds the friend with the smallest HighScore
            // that is still strictly above score. Example: scores 900, 500, 300 and score 400 find
            // 500, so nextFriendScore becomes 500. A score of 900 finds nobody, so nextFriendScore
            // becomes -1.
            for (int i = FriendsCache.Count - 1; i >= 0; i--)
            {
                if (FriendsCache[i].HighScore > score)
                {
                    userResult = FriendsCache[i];
                    break;
                }
            }

            if (userResult == null)
            {
                nextFriendScore = -1;
                return null;
            }

            nextFriendScore = userResult.HighScore;

            if (FriendsAvatars == null || FriendsAvatars.Count == 0)
            {
                return AvatarPlaceholder;
            }

            return GetAvatarByFbId(userResult.FacebookId);
        }

        public void FriendsCacheInit(List<UserResult> friendsList = null)
        {
            // Builds a new list object, so callers holding the previous list keep stale data.
            FriendsCache = new List<UserResult>();

            FriendsCache.Add(new UserResult(UserManager.Instance.LoggedUser));

            if (friendsList != null)
            {
                FriendsCache.AddRange(friendsList);
            }

            // OrderByDescending is stable, so on a tied score the logged user, added first, ranks
            // above the friends.
            FriendsCache = FriendsCache.OrderByDescending(x => x.HighScore).ToList();
        }

        public void SetHighscoreInCache(int score)
        {
            if (!UserManager.Instance.IsLoggedIn || FriendsCache == null)
                return;
            // The score is updated in place and the list is re-sorted, so rank and next-friend
            // lookups reflect the new score at once.
            var loggedUserResult = FriendsCache.Find(u => u.UserId == UserManager.Instance.LoggedUser.UserId);
            if (loggedUserResult == null)
                return;
            loggedUserResult.HighScore = score;
            FriendsCache = FriendsCache.OrderByDescending(x => x.HighScore).ToList();
        }

        void AvatarsDownloaded(ICollection<AvatarData> obj)
        {
            // When offline or the server is not running, the previous map is kept. Dictionary.Add
            // throws if two results share a Facebook ID.
            if (obj != null && NetworkManager.Instance.HasNetworkConnection && RequestRunner.Instance.ServerRunning)
            {
                FriendsAvatars = new Dictionary<string, Sprite>();
                foreach (var avatarData in obj)
                {
                    FriendsAvatars.Add(avatarData.FacebookId, avatarData.Avatar);
                }
            }
        }

        IEnumerator GetFacebookAvatar(Action<AvatarData> callback, string fbId)
        {
            yield return null;

            Manager<FacebookManager>.Instance.GetProfilePhotoUrl(fbId, url =>
            {
                // With no URL, or a failed download, the callback is never called for this ID.
                if (String.IsNullOrEmpty(url))
                {
                    return;
                }

                StartCoroutine(FacebookUtil.DownloadProfilePic(url, obj =>
                {
                    if (obj != null)
                    {
                        callback(new AvatarData() {Avatar = obj, FacebookId = fbId});
                    }
                    else
                        GameLogger.Log("NO OBJ" + fbId + "AVATARS DOWNLOADED  BUT OBJ = NULL");
                }));
            });
        }

        private void Instance_UsernameChanged()
        {
            // Keeps the logged user's entry in the friends list showing the new name.
            var friendData = GetFriendFbData(UserManager.Instance.LoggedUser.UserId);
            if (friendData != null)
            {
                friendData.Name = UserManager.Instance.LoggedUser.Name;
            }
        }

        void GetFriendsCallback(string error, UserResult[] result)
        {
            if (String.IsNullOrEmpty(error))
            {
                // A null result leaves the list unchanged and raises no event; errors are only
                // logged.
                if(result == null) return;
                GameLogger.Log("GET FRIENDS FIRST CALLBACK CALLED");
                FriendsCacheInit(result.ToList());
                FriendsUpdated();
            }
            else
            {
                GameLogger.Log("YOU DONE FUCKED UP! ERROR STRING IS: " + error);
            }
        }

        List<String> _fakeFriendsIds;

        /// <summary>
        /// Console command: IDs build up across calls, and each call fetches the whole list again.
        /// </summary>
        [CommandHandler]
        void AddFakeFriendId(params string[] ids)
        {
            foreach (var id in ids)
            {
                _fakeFriendsIds.Add(id);
            }
            GetFriends(_fakeFriendsIds);
        }
    }
}
