/*
 * Lists users as avatars, most recently updated first, under a fixed title.
 */
using System.Collections.Generic;
using Zalvevex.Common.GUI;
using Zalvevex.Http;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;


namespace Zalvevex.GUI
{

	public class ActiveUsersWidget : ScrolledList<UserPersonalScore, UserAvatar>
	{
		private string TITLE = "Recently Active";
		[SerializeField] protected Text _title;

		public override void LoadView(IEnumerable<UserPersonalScore> elements)
		{
			// UpdateTime strings are parsed to dates, so the order is by time with the latest
			// first.
			base.LoadView(elements.OrderByDescending(u => u.UpdateTime.IsoStrToDateTime()));
			_title.text = TITLE;
		}
	}
}
