/*
 * Shows a leader or elder icon for a rank, and hides the whole object for Member and None.
 */
using UnityEngine;
using UnityEngine.Events;
using Zalvevex.Common;
using Zalvevex.Http;

namespace Zalvevex.GUI
{
	/// <summary>
	/// A class for identifying member type (leader or elder) by icon
	/// </summary>
	public class MemberTitleIcon : MonoBehaviour
	{
	    [SerializeField] protected Transform _leaderIcon;
	    [SerializeField] protected Transform _elderIcon;

	    private Transform _transform;

	    public void SetIcon(UserRank rank)
	    {
	        HideAll();

			if (rank == UserRank.Member || rank == UserRank.None)
			{
				_transform.Hide();
			}
			else
			{
				_transform.Show();
			}

			switch (rank)
			{
				case UserRank.Leader:
					_leaderIcon.Show();
					break;
				case UserRank.Elder:
					_elderIcon.Show();
					break;
			}
	    }

	    /// <summary>
	    /// Also caches the transform on the first call; SetIcon calls this first, so _transform is
	    /// set before SetIcon uses it.
	    /// </summary>
	    public void HideAll()
	    {
	        if (_transform == null)
	        {
	            _transform = transform;
	        }

		    _leaderIcon.Hide();
	        _elderIcon.Hide();
	    }

	}
}
