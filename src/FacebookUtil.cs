/*
 * Wraps the Facebook Unity SDK for the game. It starts the SDK once a game user is logged in, logs
 * in with read permissions, and sends Graph API requests whose default handlers pass the results
 * to UserManager, AnalyticsManager, FriendsManager and PersistentStorage. A successful login
 * through DefaultLoginCallback, or an SDK init that finds an existing session for a user with a
 * stored Facebook ID, calls RetriveFacebookInfos, which starts the analytics, basic-info and
 * friend-list requests. Several failures are reported through the four public string actions
 * rather than by exceptions. The static Initialized flag keeps FbInit from running twice.
 */
using System.Collections.Generic;
using Zalvevex.Common;
using UnityEngine;
using System.Collections;
using Facebook.Unity;
using MiniJSON;
using System;
using System.IO;
using System.Linq;

namespace Zalvevex
{
    public static class FacebookUtil
    {
        /// <summary>
        /// Each error hook starts as a no-op lambda, so it can be invoked without a null check; a
        /// caller assigns its own action to receive the message.
        /// </summary>
        public static System.Action<string> UserCancelledLogin = error => { };
        public static System.Action<string> FacebookLoginError = error => { };
        public static System.Action<string> FacebookConnectionError = error => { };
        public static System.Action<string> FacebookPermissionError = error => { };

        /// <summary>
        /// Sent as the type parameter of the picture requests using the enum name as written, so
        /// square gives type=square.
        /// </summary>
        public static string AvatarSize = FbAvatarSize.square.ToString();

        /// <summary>
        /// PersistentStorage key under which the last fetched list of mutual-friend IDs is saved.
        /// </summary>
        static string saveKey = "elmevex.facebook.friendsIds";

        /// <summary>
        /// Set by FbInit after its first run, so later UserUpdated events or repeated calls return
        /// at once.
        /// </summary>
        static bool Initialized = false;
        /// <summary>
        /// If the game user is already logged in, the SDK is set up now; otherwise FbInit waits for
        /// the next UserUpdated event and unsubscribes itself when it runs.
        /// </summary>
        public static void Initialize()
        {
            if (Manager<UserManager>.Instance.IsLoggedIn)
            {
                FbInit();
            }
            else
            {
                Manager<UserManager>.Instance.UserUpdated += FbInit;
            }
        }

        /// <summary>
        /// Either starts SDK init, whose callback activates the app later, or, when the SDK is
        /// already initialized, activates the app directly.
        /// </summary>
        public static void FbInit()
        {
            if (Initialized)
            {
                return;
            }
            if (!FB.IsInitialized)
            {
                FB.Init(DefaultInitializeCallback, null);
            }
            else
            {
                FB.ActivateApp();
            }

            Initialized = true;
            // Unsubscribes so that later user updates don't call back into this method.
            Manager<UserManager>.Instance.UserUpdated -= FbInit;
        }

        #region api
        /// <summary>
        /// Returns the permissions of the current token, or a new empty list when there is no
        /// session or the token has none; the as cast yields null if the SDK's collection is not a
        /// List&lt;string&gt;.
        /// </summary>
        public static List<string> Permissions
        {
            get
            {
                return FB.IsLoggedIn && AccessToken.CurrentAccessToken.Permissions != null ? AccessToken.CurrentAccessToken.Permissions as List<string> : new List<string>();
            }
        }
        /// <summary>
        /// With useDefaultPermissions true, the request asks for public_profile, email and
        /// user_friends and customPerms is ignored; with false, customPerms is passed as given. The
        /// result always goes through DefaultLoginCallback, which updates game state before it
        /// forwards the result to callback.
        /// </summary>
        public static void Login(FacebookDelegate<ILoginResult> callback = null, bool useDefaultPermissions = true, List<string> customPerms = null)
        {
            var perms = useDefaultPermissions ? new List<string>()
            {
                "public_profile",
                "email",
                "user_friends"
            } : customPerms;
            FB.LogInWithReadPermissions(perms, res => DefaultLoginCallback(res, callback));
        }

        /// <summary>
        /// Clears the SDK session and then tells UserManager the user has left Facebook.
        /// </summary>
        public static void Logout(FacebookDelegate<ILoginResult> callback = null)
        {
            FB.LogOut();
            Manager<UserManager>.Instance.LoggedOutFromFacebook();
        }

        /// <summary>
        /// Requests the user's name and ID; without a callback, HandleBasicInfo stores them in
        /// UserManager.
        /// </summary>
        public static void BasicInfo(FacebookDelegate<IGraphResult> callback = null)
        {
            if (!FB.IsLoggedIn && !Permissions.Contains("public_profile"))
            {
                // Reports through FacebookPermissionError and returns without sending a request.
                FacebookPermissionError("We have no permissions for public profile info");
                return;
            }
            FB.API("/me?fields=name,id", HttpMethod.GET, callback ?? HandleBasicInfo);
        }

        /// <summary>
        /// Requests gender, age range and email; by default HandleAnalyticsResult passes gender and
        /// an estimated birth year to AnalyticsManager. Unlike BasicInfo, this returns silently
        /// when the check stops it.
        /// </summary>
        public static void AnalyticsInfo(FacebookDelegate<IGraphResult> callback = null)
        {
            if (!FB.IsLoggedIn && !Permissions.Contains("public_profile"))
            {
                return;
            }
            FB.API("/me?fields=gender,age_range,email", HttpMethod.GET, callback ?? HandleAnalyticsResult);
        }

        /// <summary>
        /// Requests the birthday field; the default handler turns it into a birth year for
        /// analytics.
        /// </summary>
        public static void BirthdayInfo(FacebookDelegate<IGraphResult> callback = null)
        {
            if (!FB.IsLoggedIn && !Permissions.Contains("user_birthday") && !Permissions.Contains("public_profile"))
            {
                return;
            }
            FB.API("/me?fields=birthday", HttpMethod.GET, callback ?? HandleBirthdayResult);
        }

        /// <summary>
        /// Opens the SDK share dialog for url with an empty title and description; new Uri throws
        /// on a null, relative or malformed url before the SDK is reached. Without shareCallback, a
        /// cancel or an error raises FacebookConnectionError.
        /// </summary>
        public static void ShareLink(string url, FacebookDelegate<IShareResult> shareCallback = null)
        {
            FacebookDelegate<IShareResult> callback = shareCallback ?? DefaultShareLinkCallback;
            FB.ShareLink(new Uri(url), string.Empty, string.Empty, null, (callback));
        }

        public static void FriendList(bool mutualFriends = true, FacebookDelegate<IGraphResult> callback = null)
        {
            // Both queries need an active session and the user_friends permission; otherwise the
            // method returns silently.
            if (!FB.IsLoggedIn || !Permissions.Contains("user_friends"))
            {
                return;
            }
            // Mutual friends come through the context edge, and the default handler saves them and
            // sends them to FriendsManager. The plain friends query goes to
            // HandleDefaultSuccessResult unless a callback is given.
            if (mutualFriends)
            {
                FB.API("/me?fields=context.fields(mutual_friends)", HttpMethod.GET, callback ?? HandleDefaultMutualFriendsCallback);
            }
            else
            {
                FB.API("/me/friends.fields(id)", HttpMethod.GET, callback ?? HandleDefaultSuccessResult);
            }
        }

        public static void FriendProfilePhoto(string id, System.Action<string> callback)
        {
            if (!FB.IsLoggedIn && !Permissions.Contains("public_profile"))
            {
                return;
            }
            // redirect=false makes the Graph API answer with JSON holding the picture URL instead
            // of the image itself; callback gets that URL, or an empty string on error.
            FB.API("/" + id + "/picture?type=" + AvatarSize + "&redirect=false", HttpMethod.GET, result =>
            {
                string picUrl = ExtractPhotoUrl(result);
                if (callback != null)
                {
                    callback(picUrl);
                }
            });
        }

        /// <summary>
        /// Expects a body like {"data":{"url":...}}. It returns an empty string for an error, a
        /// cancel, JSON that is not an object or a missing data key. RawResult is parsed only to
        /// test for the key; the URL is read from the SDK's ResultDictionary, and a url entry that
        /// is missing or not a string gives null rather than an empty string.
        /// </summary>
        public static string ExtractPhotoUrl(IGraphResult result)
        {
            if (string.IsNullOrEmpty(result.Error) && !result.Cancelled)
            {

                var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
                if (dict == null)
                {
                    return string.Empty;
                }

                if (dict.ContainsKey("data"))
                {
                    IDictionary data = result.ResultDictionary["data"] as IDictionary;
                    return data["url"] as string;

                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Same picture query as FriendProfilePhoto but for the logged-in user, passing the raw
        /// result to callback; ExtractPhotoUrl can pull the URL out of it.
        /// </summary>
        public static void UserProfilePhoto(FacebookDelegate<IGraphResult> callback = null)
        {
            if (!FB.IsLoggedIn && !Permissions.Contains("public_profile"))
            {
                return;
            }

            FB.API("/me/picture?type=" + AvatarSize + "&redirect=false", HttpMethod.GET, callback ?? HandleDefaultSuccessResult);

        }

        /// <summary>
        /// Coroutine to run with StartCoroutine. It waits for the download, then builds a sprite
        /// over the whole texture with its pivot at the bottom-left corner (Vector2.zero). On a
        /// download error, result gets null, so callers must handle a missing sprite.
        /// </summary>
        public static IEnumerator DownloadProfilePic(string url, System.Action<Sprite> result)
        {
            var www = new WWW(url);
            yield return www;
            Sprite profile = null;
            if (www.isDone && string.IsNullOrEmpty(www.error))
            {
                profile = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), Vector2.zero);
            }
            if (result != null)
            {
                result(profile);
            }
        }
        #endregion
        #region facebook info
        /// <summary>
        /// Starts three separate Graph requests with their default handlers; the answers may arrive
        /// in any order, and the handlers shown do not read each other's results.
        /// </summary>
        static void RetriveFacebookInfos()
        {
            AnalyticsInfo();
            BasicInfo();
            FriendList();
        }
        #endregion

        #region callbacks
        public static void HandleDefaultSuccessResult(IGraphResult result)
        {
            HandleDefaultFailedResult(result);
        }
        public static void HandleDefaultFailedResult(IGraphResult result)
        {
            if (result == null)
            {
                return;
            }
        }

        /// <summary>
        /// Walks context.mutual_friends.data and collects each entry's id, then saves the list
        /// under saveKey and hands it to FriendsManager. For example,
        /// {"context":{"mutual_friends":{"data":[{"id":"1"},{"id":"2"}]}}} saves and sends
        /// ["1","2"]. A response without context or without mutual_friends data changes nothing.
        /// </summary>
        static void HandleDefaultMutualFriendsCallback(IGraphResult result)
        {
            HandleDefaultSuccessResult(result);

            if (string.IsNullOrEmpty(result.Error) && !result.Cancelled)
            {
                var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
                if (dict == null)
                {
                    return;
                }
                List<string> fetchedIds = new List<string>();
                if (dict.ContainsKey("context"))
                {
                    IDictionary contextDict = result.ResultDictionary["context"] as IDictionary;
                    if (contextDict.Contains("mutual_friends"))
                    {
                        IDictionary mutualFriendsDict = contextDict["mutual_friends"] as IDictionary;
                        if (mutualFriendsDict.Contains("data"))
                        {
                            List<object> data = mutualFriendsDict["data"] as List<object>;

                            foreach (var friendObj in data)
                            {

                                IDictionary friendsDict = friendObj as IDictionary;

                                if (friendsDict.Contains("id"))
                                {

                                    fetchedIds.Add((string)friendsDict["id"]);
                                }
                            }
                            // Written on every fetch that reaches this point, including one that
                            // yields an empty list, so the saved list matches the latest response.
                            PersistentStorage.SetStringList(saveKey, fetchedIds);
                            Manager<FriendsManager>.Instance.GetFriends(fetchedIds);
                        }
                    }
                }

            }
            else
            {
                FacebookConnectionError("Error occurs when connecting facebook");
            }

        }

        /// <summary>
        /// A user cancel is reported through the same connection error as a real failure.
        /// </summary>
        static void DefaultShareLinkCallback(IShareResult result)
        {
            if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
            {
                FacebookConnectionError("Error occurs when connecting facebook");
            }
        }

        static void DefaultProfilePhotoCallback(IGraphResult result)
        {
            if (string.IsNullOrEmpty(result.Error) && !result.Cancelled)
            {
                var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
                if (dict == null)
                {
                    return;
                }

                if (dict.ContainsKey("data"))
                {
                    IDictionary data = result.ResultDictionary["data"] as IDictionary;
                    string url = data["url"] as string;
                }

            }
            else
            {
                FacebookConnectionError("Error occurs when connecting facebook");
            }
        }

        /// <summary>
        /// Success is judged by FB.IsLoggedIn rather than by the result's fields, so any outcome
        /// that leaves no session, an error included, is reported as a user cancel. The app
        /// callback runs last, after UserManager has been updated and the info requests have been
        /// sent.
        /// </summary>
        static void DefaultLoginCallback(ILoginResult result, FacebookDelegate<ILoginResult> appCallback = null)
        {
            if (FB.IsLoggedIn)
            {
                AccessToken token = AccessToken.CurrentAccessToken;
                Manager<UserManager>.Instance.LoggedInToFacebook();
                RetriveFacebookInfos();
            }
            else
            {
                UserCancelledLogin("User cancelled login");
            }
            if (appCallback != null)
            {
                appCallback(result);
            }

        }

        /// <summary>
        /// Age_range gives only bounds, so the birth year is estimated from the minimum age: with
        /// min 21 and a current year Y, SetBirthYear gets Y − 21. Gender is passed on only when it
        /// is not empty.
        /// </summary>
        static void HandleAnalyticsResult(IGraphResult result)
        {
            if (result == null)
            {
                return;
            }
            HandleDefaultFailedResult(result);
            if (!string.IsNullOrEmpty(result.RawResult))
            {
                var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
                if (dict == null)
                {
                    return;
                }
                int birthYear = 0;
                string gender = string.Empty;
                string email = string.Empty;
                if (dict.ContainsKey("gender"))
                {
                    gender = (string)dict["gender"];
                    if (!string.IsNullOrEmpty(gender))
                    {
                        Manager<AnalyticsManager>.Instance.SetGender(gender);
                    }
                }
                if (dict.ContainsKey("age_range"))
                {

                    var ageRange = dict["age_range"] as Dictionary<string, object>;
                    if (ageRange.ContainsKey("min"))
                    {
                        // Convert.ToInt32 accepts whatever numeric type the JSON parser boxed,
                        // where a direct (int) cast of a boxed long would throw.
                        int age = System.Convert.ToInt32(ageRange["min"]);
                        birthYear = DateTime.Today.Year - age;
                        Manager<AnalyticsManager>.Instance.SetBirthYear(birthYear);
                    }
                }
                if (dict.ContainsKey("email"))
                {
                    email = (string)dict["email"];
                }

            }
        }

        /// <summary>
        /// SetBirthYear is called only when the parse succeeds, so a birthday without a year leaves
        /// analytics unchanged.
        /// </summary>
        static void HandleBirthdayResult(IGraphResult result)
        {

            HandleDefaultFailedResult(result);
            if (!string.IsNullOrEmpty(result.RawResult))
            {
                var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
                if (dict == null)
                {
                    return;
                }
                int birthYear = 0;
                if (dict.ContainsKey("birthday"))
                {
                    string birthStr = (string)dict["birthday"];

                    // Facebook sends MM/DD/YYYY, YYYY or, without a year, MM/DD: only a year it
                    // sends is taken.
                    DateTime birthday;
                    // InvariantCulture keeps the / in the format a literal slash whatever the
                    // device locale, since / in a format string otherwise stands for the culture's
                    // date separator.
                    if (DateTime.TryParseExact(birthStr, new[] { "MM/dd/yyyy", "yyyy" }, System.Globalization.CultureInfo.InvariantCulture,
                        System.Globalization.DateTimeStyles.None, out birthday))
                    {
                        birthYear = birthday.Year;
                        Manager<AnalyticsManager>.Instance.SetBirthYear(birthYear);
                    }
                }

            }
        }
        /// <summary>
        /// Saves the ID and the first name, taken as the text before the first space of the full
        /// name ("A B" gives "A"), only when both name and id are present. An empty RawResult is
        /// reported as a login failure.
        /// </summary>
        static void HandleBasicInfo(IGraphResult result)
        {
            HandleDefaultFailedResult(result);
            if (!string.IsNullOrEmpty(result.RawResult))
            {
                var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
                if (dict == null)
                {
                    return;
                }
                string userName = string.Empty;
                string userId = string.Empty;
                if (dict.ContainsKey("name"))
                {
                    userName = (string)dict["name"];
                }
                if (dict.ContainsKey("id"))
                {
                    userId = (string)dict["id"];
                }
                string firstName = userName.Split(' ')[0];
                if (!string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(userId))
                {
                    Manager<UserManager>.Instance.SetFacebookData(userId, firstName);
                }
            }
            else
            {
                FacebookLoginError("Error occurs in login facebook process");
            }
        }

        /// <summary>
        /// Runs when FB.Init finishes. It activates the app and, if an SDK session still exists and
        /// UserManager already holds a Facebook ID, refreshes the profile data without a new login.
        /// </summary>
        static void DefaultInitializeCallback()
        {
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
                if (FB.IsLoggedIn && !string.IsNullOrEmpty(Manager<UserManager>.Instance.UserFbID))
                {
                    RetriveFacebookInfos();
                }
            }
        }
        #endregion
    }
}
