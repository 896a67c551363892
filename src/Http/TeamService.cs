/*
 * Wraps the team and match endpoints under BaseURL/team. Each method builds a small params object,
 * and RequestRunner serializes it to JSON and POSTs it to the endpoint plus a trailing slash.
 * Inside a coroutine on this manager, it later calls the callback with an error string or the
 * parsed result. Methods acting for the player read the session token from UserManager at call
 * time. Several methods check login and ids first; on failure they call the callback at once with
 * a message and a null result instead of sending anything.
 */
using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex.Http {
	public class TeamService : Manager<TeamService>
	{
		/// <summary>
		/// The property is read on each access, so a change to RequestRunner.BaseURL takes effect
		/// on later calls.
		/// </summary>
		private static string ServiceEndpoint => RequestRunner.BaseURL + "/team";

		public void GetTeam (long teamId, RequestRunner.RequestFinishedHandler<Team> callback)
		{
            var postParams = new GetTeamParams { teamId = teamId };
            StartCoroutine(RequestRunner.Instance.SendAndReceive(ServiceEndpoint + "/getTeam", postParams, callback));
        }


		public void GetTeamsById(long[] teamIds, RequestRunner.RequestFinishedHandler<Team[]> callback)
		{
            var postParams = new GetTeamsByIdParams { teamIds = teamIds };
            StartCoroutine(RequestRunner.Instance.SendAndReceive(ServiceEndpoint + "/getTeamsById", postParams, callback));
        }

		public void GetTeamProposals(int count, RequestRunner.RequestFinishedHandler<Team[]> callback)
		{
            var postParams = new GetTeamProposalsParams { count = count };
            StartCoroutine(RequestRunner.Instance.SendAndReceive(ServiceEndpoint + "/getTeamProposals", postParams, callback));
        }

		/// <summary>
		/// The server path is getTeamRanking; teamId and topCount go into the body as given.
		/// </summary>
		public void GetTopTeams(long teamId, int topCount, RequestRunner.RequestFinishedHandler<TopTeamsResult> callback)
		{
            var postParams = new GetTopTeamsParams { teamId = teamId, topCount = topCount};
            StartCoroutine(RequestRunner.Instance.SendAndReceive(ServiceEndpoint + "/getTeamRanking", postParams, callback));
        }

        public void CreateTeam(string teamName, string country, bool isPrivate, RequestRunner.RequestFinishedHandler<Team> callback)
        {
            // The guard runs before any request, so the callback is invoked synchronously inside
            // this call with a null Team, before CreateTeam returns.
            if (!UserManager.Instance.IsLoggedIn)
            {
                callback("User not logged in!", null);
                return;
            }
            var postParams = new CreateTeamParams { token = UserManager.Instance.Token, teamName = teamName, country = country, isPrivate = isPrivate };
            // Creation posts to the bare team endpoint, which RequestRunner turns into
            // BaseURL/team/ with no action segment.
            StartCoroutine(RequestRunner.Instance.SendAndReceive(ServiceEndpoint, postParams, callback));
        }

        public void JoinTeam(long teamId, RequestRunner.RequestFinishedHandler<User> callback)
        {
            // Only negative ids are rejected here, so teamId 0 passes and is sent. One message
            // covers both the login failure and the id failure.
            if (!UserManager.Instance.IsLoggedIn || teamId < 0)
            {
                callback("User not logged in or wrong team id!", null);
                return;
            }

            var postParams = new JoinTeamParams { token = UserManager.Instance.Token, teamId = teamId };
            StartCoroutine(RequestRunner.Instance.SendAndReceive(ServiceEndpoint + "/join", postParams, callback));
        }

        public void LeaveTeam(long teamId, RequestRunner.RequestFinishedHandler<User> callback)
        {
            // This is the same guard as in JoinTeam; the result type is the updated User rather
            // than a Team.
            if (!UserManager.Instance.IsLoggedIn || teamId < 0)
            {
                callback("User not logged in or wrong team id!", null);
                return;
            }

            var postParams = new LeaveTeamParams { token = UserManager.Instance.Token, teamId = teamId };
            StartCoroutine(RequestRunner.Instance.SendAndReceive(ServiceEndpoint + "/leave", postParams, callback));
        }

        public void KickPlayer(long teamId, long userToKickId, RequestRunner.RequestFinishedHandler<Team> callback)
        {
            // Both ids must be zero or more; userToKickId goes out under the body field userId.
            if (!UserManager.Instance.IsLoggedIn || teamId < 0 || userToKickId < 0)
            {
                callback("User not logged in or wrong parameters!", null);
                return;
            }

            var postParams = new KickPlayerParams { token = UserManager.Instance.Token, teamId = teamId, userId = userToKickId };
            StartCoroutine(RequestRunner.Instance.SendAndReceive(ServiceEndpoint + "/kick", postParams, callback));
        }
        public void AddScore(int score, int highscore, RequestRunner.RequestFinishedHandler<CurrentMatchResult> callback)
        {
            // Besides IsLoggedIn, this also requires a non-empty token, which the guards above do
            // not check.
            if(!UserManager.Instance.IsLoggedIn || string.IsNullOrEmpty(UserManager.Instance.Token))
            {
                callback("User not logged in or wrong parameters!", null);
                return;
            }

            var postParams = new AddScoreParams { token = UserManager.Instance.Token, score = score, highscore = highscore } ;
            StartCoroutine(RequestRunner.Instance.SendAndReceive(ServiceEndpoint + "/addScore", postParams, callback));
        }

        public void GetArchivedMatch(long matchId, RequestRunner.RequestFinishedHandler<Match> callback)
        {
            // A matchId of -1 ends here with the callback called at once, while 0 and above are
            // sent. No login is checked before reading archived matches.
            if (matchId < 0)
            {
                callback("wrong parameters!", null);
                return;
            }

            var postParams = new GetArchivedMatchParams { matchId = matchId };
            StartCoroutine(RequestRunner.Instance.SendAndReceive(ServiceEndpoint +"/getArchivedMatch", postParams, callback));
        }

        public void GetLastUserMatches(int count, long userId,RequestRunner.RequestFinishedHandler<Match[]> callback)
        {
            // count must be at least 1; for example, count 0 with userId 5 ends here with "wrong
            // parameters!" and a null array.
            if (userId < 0 || count < 1)
            {
                callback("wrong parameters!", null);
                return;
            }

            var postParams = new GetLastUserMatchesParams { userId = userId, count = count };
            StartCoroutine(RequestRunner.Instance.SendAndReceive(ServiceEndpoint + "/getUserMatches", postParams, callback));
        }

        /// <summary>
        /// There is no guard, so any matchId, including a negative one, is sent to getMatchResults.
        /// </summary>
        public void GetCurrentMatchResults(long matchId, RequestRunner.RequestFinishedHandler<CurrentMatchResult> callback)
        {
            var postParams = new GetCurrentMatchResultsParams { matchId = matchId };
            StartCoroutine(RequestRunner.Instance.SendAndReceive(ServiceEndpoint + "/getMatchResults", postParams, callback));
        }

        public void SetIsPrivate(long teamId, bool isPrivate, RequestRunner.RequestFinishedHandler<Team> callback)
        {
            // No login check precedes this, so the token is sent as UserManager holds it, even
            // when the player is logged out.
            var postParams = new SetIsPrivateParams { token = UserManager.Instance.Token, teamId = teamId, isPrivate = isPrivate };
            StartCoroutine(RequestRunner.Instance.SendAndReceive(ServiceEndpoint + "/setIsPrivate", postParams, callback));
        }

        public void PromoteUser(long userId, RequestRunner.RequestFinishedHandler<Team> callback)
        {
            // The target is named by userId alone, with no team id sent; promotion and demotion
            // differ only in the endpoint.
            var postParams = new PromoteUserParams { token = UserManager.Instance.Token, userId = userId };
            StartCoroutine(RequestRunner.Instance.SendAndReceive(ServiceEndpoint + "/promoteUser", postParams, callback));
        }

        public void DemoteUser(long userId, RequestRunner.RequestFinishedHandler<Team> callback)
        {
            var postParams = new DemoteUserParams { token = UserManager.Instance.Token, userId = userId };
            StartCoroutine(RequestRunner.Instance.SendAndReceive(ServiceEndpoint + "/demoteUser", postParams, callback));
        }

        public void FindTeams(string teamName, int count, RequestRunner.RequestFinishedHandler<FindTeamsResult> callback)
        {
            // teamName and count are sent without local checks.
            var postParams = new FindTeamsParams { teamName = teamName, count = count };
            StartCoroutine(RequestRunner.Instance.SendAndReceive(ServiceEndpoint + "/findTeams", postParams, callback));
        }
    }
}
