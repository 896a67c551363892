/*
 * Fills a scrolled list of TopTeamsElement rows from TeamManager's top teams, sorted by ascending
 * Position.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zalvevex.Http;
using Zalvevex.Common;

namespace Zalvevex.GUI{
 public class TopTeamsList : Common.GUI.ScrolledList<Team, TopTeamsElement>
 {
  protected override void Start()
  {
   base.Start();
   // Shows the team manager's cached top teams and follows its updates.
   var teamManager = Manager<TeamManager>.Instance;
   if (teamManager.TopTeamsCache != null)
    LoadView(teamManager.TopTeamsCache.TopTeams);
   teamManager.TopTeamsCacheUpdated += LoadView;
  }

  public override void LoadView(IEnumerable<Team> elements)
  {
   // Every load is sorted, including cache updates. Materializing with ToList sorts once rather
   // than on each enumeration by the base.
   elements = elements.OrderBy(x => x.Position).ToList();
   base.LoadView(elements);
  }
 }
}
