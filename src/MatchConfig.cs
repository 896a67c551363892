/*
 * Serializable list of match award entries plus an int, createTeamSCPrice.
 */
using System;
using System.Collections.Generic;

namespace Zalvevex
{
	[Serializable]
	public class MatchConfig
	{
		public List<MatchAwardManager.MatchAwardEntry> matchAwards;
        public int createTeamSCPrice;
	}
}
