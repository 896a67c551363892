using System.Collections.Generic;
using System.Linq;
using Zalvevex.Common.GUI;
using Zalvevex.Common;
using Zalvevex.Http;

namespace Zalvevex.GUI
{
	public class TeamMembersList : ScrolledList<UserPersonalScore, TeamMembersElement>
	{
		/// <summary>
		/// Loads elements, sort and set place in awards according to current scores
		/// </summary>
		public override void LoadView(IEnumerable<UserPersonalScore> elements)
		{
			// Places go by descending score, starting at 1; for scores 50, 80, 20 the places are
			// 2, 1, 3.
			var sortedScores = elements.OrderByDescending(u => u.Score);
			// The sort is lazy and runs again on each Count and ElementAt call, and the place is
			// written onto the element object itself.
			for (var i = 0; i < sortedScores.Count(); i++)
			{
				sortedScores.ElementAt(i).Place = i + 1;
			}

			base.LoadView(sortedScores);
		}
	}
}
