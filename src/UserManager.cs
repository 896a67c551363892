using System;
using System.Collections.Generic;
using Facebook.Unity;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using Zalvevex.Http;
using UnityEngine;

namespace Zalvevex
{
	/// <summary>
	/// The player's account on the game server. The device keeps a token of its own, saved on the first
	/// run, and logs in with it at start (again when the connection comes back). Holds the logged user,
	/// the local high score, the Facebook name, id and photo, and raises the events of their changes.
	/// </summary>
	public class UserManager : Manager<UserManager>
	{
		public const string TOKEN_KEY = "elmevex.user.token";
		public const string HIGHSCORE_KEY = "elmevex.user.highscore";

		/// <summary>After a login, a team join or a Facebook link: the logged user was replaced.</summary>
		public event Action UserUpdated = delegate { };
		public event Action UsernameChanged = delegate { };
		public event Action UserJoinedTeam = delegate { };
		public event Action FacebookDataChanged = delegate { };
		public event Action FacebookPhotoChanged = delegate { };

		private readonly List<Action<bool>> _loginCallbacks = new List<Action<bool>>();
		private bool _loggingIn;

		public string Token { get; private set; }

		/// <summary>Null until the first login succeeds.</summary>
		public User LoggedUser { get; private set; }

		public bool IsLoggedIn
		{
			get { return LoggedUser != null; }
		}

		/// <summary>-1 while not logged in.</summary>
		public long UserId
		{
			get { return IsLoggedIn ? LoggedUser.UserId : -1; }
		}

		/// <summary>The name the player chose in the game; null until one is set.</summary>
		public string UserName
		{
			get { return IsLoggedIn ? LoggedUser.Name : null; }
		}

		/// <summary>The first name on the Facebook profile.</summary>
		public string UserRealName { get; private set; }

		/// <summary>The Facebook id linked to the account, or the one of the current Facebook session.</summary>
		public string UserFbID { get; private set; }

		public Sprite ProfilePhoto { get; private set; }

		public SecureInt HighScore { get; private set; }

		public bool IsLoggedInToFb
		{
			get { return FB.IsLoggedIn; }
		}

		protected override void Initialize()
		{
			base.Initialize();
			Token = PersistentStorage.GetString(TOKEN_KEY);
			if (string.IsNullOrEmpty(Token))
			{
				Token = Guid.NewGuid().ToString("N");
				PersistentStorage.SetString(TOKEN_KEY, Token);
			}
			HighScore = new SecureInt(PersistentStorage.GetInt(HIGHSCORE_KEY));
			NetworkManager.OnConnectionStatusChanged.Add(NetworkManager_OnConnectionStatusChanged);
			Login();
		}

		private void NetworkManager_OnConnectionStatusChanged(bool isConnection)
		{
			if (isConnection && !IsLoggedIn)
			{
				Login();
			}
		}

		public bool IsMe(long userId)
		{
			return IsLoggedIn && LoggedUser.UserId == userId;
		}

		/// <summary>
		/// Logs in with the device's token; callback gets whether it succeeded. Calls made while a login
		/// runs wait for its answer.
		/// </summary>
		public void Login(Action<bool> callback = null)
		{
			if (callback != null)
			{
				_loginCallbacks.Add(callback);
			}
			if (_loggingIn)
			{
				return;
			}
			_loggingIn = true;
			Manager<UserService>.Instance.LogIn(Token, (error, user) =>
			{
				_loggingIn = false;
				bool success = string.IsNullOrEmpty(error) && user != null;
				if (success)
				{
					SetLoggedUser(user);
					UserUpdated();
				}
				var callbacks = _loginCallbacks.ToArray();
				_loginCallbacks.Clear();
				foreach (var loginCallback in callbacks)
				{
					loginCallback(success);
				}
			});
		}

		/// <summary>
		/// The local high score and the server's are merged: the higher one counts for both.
		/// </summary>
		private void SetLoggedUser(User user)
		{
			LoggedUser = user;
			if (!string.IsNullOrEmpty(user.FacebookId))
			{
				UserFbID = user.FacebookId;
			}
			if (user.HighScore > HighScore.Value)
			{
				SaveHighScore(user.HighScore);
			}
			user.HighScore = HighScore.Value;
		}

		private void SaveHighScore(int score)
		{
			HighScore = new SecureInt(score);
			PersistentStorage.SetInt(HIGHSCORE_KEY, score);
		}

		/// <summary>
		/// Takes the score of the round that just ended as the high score when it beats it; true if it did.
		/// The server learns it with the next team score sent.
		/// </summary>
		public bool UpdateHighscore()
		{
			int score = RoundManager.Score.Value;
			if (score <= HighScore.Value)
			{
				return false;
			}
			SaveHighScore(score);
			if (IsLoggedIn)
			{
				LoggedUser.HighScore = score;
			}
			return true;
		}

		public void SetUsername(string username, RequestRunner.RequestFinishedHandler<User> callback)
		{
			if (!IsLoggedIn || string.IsNullOrEmpty(username))
			{
				callback("User not logged in or empty name!", null);
				return;
			}
			Manager<UserService>.Instance.SetUsername(username, Token, (error, user) =>
			{
				if (string.IsNullOrEmpty(error) && user != null)
				{
					SetLoggedUser(user);
					UsernameChanged();
				}
				callback(error, user);
			});
		}

		/// <summary>
		/// Joins the team; on success the logged user holds it and UserJoinedTeam then UserUpdated are
		/// raised (the team manager then loads the team), on failure the server's error is shown.
		/// </summary>
		public void JoinTeam(long teamId)
		{
			Manager<TeamService>.Instance.JoinTeam(teamId, (error, user) =>
			{
				if (string.IsNullOrEmpty(error) && user != null)
				{
					SetLoggedUser(user);
					UserJoinedTeam();
					UserUpdated();
				}
				else
				{
					var text = LocalizationManager.GetLocalizedText(TeamManager.SERVER_ERROR_PREFIX_CODE + error, error);
					ModalManager.PushWindow().Show(ModalWindowParams.Default.SetContent(text),
						new ButtonSetUp(LocalizationManager.GetLocalizedText(TeamManager.OK_CODE)));
				}
			});
		}

		/// <summary>
		/// The team the logged user now belongs to (null: none), as the team manager learned it.
		/// </summary>
		public void TeamUserUpdate(Team team)
		{
			if (!IsLoggedIn)
			{
				return;
			}
			LoggedUser.TeamId = team != null ? team.TeamId : 0;
			LoggedUser.TeamName = team != null ? team.Name : null;
		}

		public void LoggedInToFacebook()
		{
			FacebookDataChanged();
		}

		public void LoggedOutFromFacebook()
		{
			UserFbID = null;
			UserRealName = null;
			ProfilePhoto = null;
			FacebookDataChanged();
			FacebookPhotoChanged();
		}

		/// <summary>
		/// The Facebook profile of the session: links its id to the account (UserUpdated follows) and
		/// then asks for its photo.
		/// </summary>
		public void SetFacebookData(string fbId, string firstName)
		{
			UserFbID = fbId;
			UserRealName = firstName;
			FacebookDataChanged();
			if (!IsLoggedIn || LoggedUser.FacebookId == fbId)
			{
				Manager<FacebookManager>.Instance.UserProfilePhoto();
				return;
			}
			Manager<UserService>.Instance.SetFacebookId(fbId, Token, (error, user) =>
			{
				if (string.IsNullOrEmpty(error) && user != null)
				{
					SetLoggedUser(user);
					UserUpdated();
				}
				Manager<FacebookManager>.Instance.UserProfilePhoto();
			});
		}

		public void SetProfilePicture(Sprite photo)
		{
			ProfilePhoto = photo;
			FacebookPhotoChanged();
		}
	}
}
