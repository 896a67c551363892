/*
 * Scrolled list of top contributor rows with no behaviour of its own.
 */
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using Zalvevex.Http;
using UnityEngine;


namespace Zalvevex.GUI
{
	public class TopContributorsList : ScrolledList<TopContributorsData, TopContributorsElement>
	{
	}
}
