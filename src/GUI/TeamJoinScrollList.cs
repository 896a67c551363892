using System.Collections.Generic;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using Zalvevex.Http;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.GUI
{
	/// <summary>
	/// Teams the player may join, from the source set in the inspector: suggested teams, the teams of
	/// the player's Facebook friends, or the teams found by the name typed in the search field.
	/// </summary>
	public class TeamJoinScrollList : ScrolledList<Team, TeamElement>
	{
		public enum Source
		{
			Proposals,
			FriendsTeams,
			SearchResults
		}

		[SerializeField] protected Source _source;
		[SerializeField] protected int _count = 10;
		/// <summary>For search results: the field the team name is typed in.</summary>
		[SerializeField] protected InputField _searchName;

		protected override void Awake()
		{
			base.Awake();
			if (_source == Source.FriendsTeams)
			{
				Manager<TeamManager>.Instance.TeamsCacheUpdated += Instance_TeamsCacheUpdated;
			}
		}

		private void OnDestroy()
		{
			if (_source == Source.FriendsTeams && Manager<TeamManager>.HasInstance)
			{
				Manager<TeamManager>.Instance.TeamsCacheUpdated -= Instance_TeamsCacheUpdated;
			}
		}

		private void Instance_TeamsCacheUpdated()
		{
			if (isActiveAndEnabled)
			{
				LoadView();
			}
		}

		/// <summary>
		/// Shows the teams of the source; server answers replace the list when they arrive.
		/// </summary>
		public void LoadView()
		{
			switch (_source)
			{
				case Source.FriendsTeams:
					LoadView(Manager<TeamManager>.Instance.TeamsDataCache ?? new List<Team>());
					break;
				case Source.SearchResults:
					LoadView(new Team[0]);
					Manager<TeamService>.Instance.FindTeams(_searchName.text, _count, (error, result) =>
					{
						if (string.IsNullOrEmpty(error) && result != null && result.Teams != null && this != null)
						{
							LoadView(result.Teams);
						}
					});
					break;
				default:
					Manager<TeamManager>.Instance.GetTeamProposals(_count, (error, result) =>
					{
						if (string.IsNullOrEmpty(error) && result != null && this != null)
						{
							LoadView(result);
						}
					});
					break;
			}
		}
	}
}
