/*
 * Wraps static FacebookUtil calls in a singleton manager, so callers can request login, graph
 * queries and profile pictures. Picture downloads run as coroutines on this object. Initialize
 * sets up FacebookUtil when the manager starts, while Init separately calls its FbInit. The user's
 * own photo goes through ProfilePhotoCallback, which parses the graph result and passes the
 * downloaded picture to UserManager.SetProfilePicture.
 */
using UnityEngine;
using System.Collections;
using Zalvevex.Common;
using Facebook.Unity;
using System.Collections.Generic;
using System;
using Zalvevex;

namespace Zalvevex
{
	public class FacebookManager : Manager<FacebookManager>
	{
		public FacebookManager(){}

		protected override void Initialize()
		{
			base.Initialize();
			FacebookUtil.Initialize();
		}

		public void Init()
		{
			FacebookUtil.FbInit();		
		}

		public void Login(FacebookDelegate<ILoginResult> callback = null)
		{
			FacebookUtil.Login(callback, true);
		}

		public void BasicInfo(FacebookDelegate<IGraphResult> callback = null)
		{
			FacebookUtil.BasicInfo(callback);
		}

		public void AnalyticsInfo(FacebookDelegate<IGraphResult> callback = null)
		{
			FacebookUtil.AnalyticsInfo(callback);
		}

		public void Friends(bool mutualFriends = true, FacebookDelegate<IGraphResult> callback = null)
		{
			FacebookUtil.FriendList(mutualFriends, callback);
		}

		public void ProfilePhoto(string id, Action<Sprite> callback)
		{
			// Resolves the photo URL first, then starts the download here as a coroutine on this
			// manager and hands the result to the caller's callback.
			FacebookUtil.FriendProfilePhoto(id, photoUrl => 
				{
					StartCoroutine(FacebookUtil.DownloadProfilePic(photoUrl, callback));
				});
		}

		public void GetProfilePhotoUrl(string id, Action<string> callback)
		{
			FacebookUtil.FriendProfilePhoto(id, callback);
		}


		public void UserProfilePhoto()
		{
			FacebookUtil.UserProfilePhoto(ProfilePhotoCallback);
		}

		public void BithdayInfo(FacebookDelegate<IGraphResult> callback = null)
		{
			FacebookUtil.BirthdayInfo(callback);
		}

		public void ProfilePhotoCallback(IGraphResult result)
		{
			// A result with an error or one that was cancelled is dropped, and UserManager is not
			// updated.
			if (string.IsNullOrEmpty(result.Error) && !result.Cancelled)
			{
				var dict = MiniJSON.Json.Deserialize(result.RawResult) as Dictionary<string, object>;

				if (dict == null)
				{
					return;
				}

				if (dict.ContainsKey("data"))
				{
					var data = result.ResultDictionary["data"] as IDictionary;
					var url = data["url"] as string;

					StartCoroutine(FacebookUtil.DownloadProfilePic(url, Manager<UserManager>.Instance.SetProfilePicture));
				}
			}
		}
	}
}
