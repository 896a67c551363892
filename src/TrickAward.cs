/*
 * Award that marks a trick as owned when shown and plays the new-trick animation; doubling and
 * tripling leave it unchanged. ToString fills the base text with the trick's localized name.
 */
using System;
using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex
{
	/// <summary>
	/// Trick award.
	/// </summary>
	[Serializable]
	public class TrickAward : Award
	{
		[SerializeField]
		protected TrickItem _trick;

		public TrickAward(TrickItem trick, string reason) : base(reason)
		{
			_trick = trick;
		}

		public TrickItem Trick
		{
			get
			{
				return _trick;
			}
		}

		public override void Show(Action callback = null)
		{
			// Ownership is set before the animation starts, even with a null callback.
			if(_trick != null)
			{
				_trick.SetOwned(true);
			}
			SplashAnimation<TrickAward>.CreateAndStart(ShrekinhioAlertManager.Instance.newTrickAnimation, this, callback);
		}

		public override void Double()
		{
		}
		
		public override void Tripple()
		{
		}

		public override string ToString()
		{
			return String.Format(base.ToString(), _trick.LocalizedName);
		}
	}
}
