using System.Collections.Generic;
using Zalvevex.Common;
using UnityEngine;

namespace Zalvevex
{
	/// <summary>
	/// Class wrapping the logging of statistics on tricks drawn and the success rate
	/// of said tricks.
	/// </summary>
	public class TrickStatsManager : Manager<TrickStatsManager>
	{
		/// <summary>
		/// Number of counted draws per trick before its success rate is sent and its counters
		/// reset.
		/// </summary>
		[SerializeField] protected int _bufferSize;

		private Dictionary<string, TrickInfo> _tricksDrawn;

		protected override void Awake()
		{
			base.Awake();

			_tricksDrawn = new Dictionary<string, TrickInfo>();
			
			// Keep track of tricks drawn and successful
			TrickManager.StateChanged.Add(HandleTrickStateChange);
		}

		private void HandleTrickStateChange(TrickManager.StateChangeData data)
		{
			var prevTrick = data.prev;
			var nextTrick = data.next;

			if (prevTrick != null)
			{
				TrickInfo trickInfo;
				// Entries are created for idle states too, though their transitions are never
				// counted.
				if (!_tricksDrawn.TryGetValue(prevTrick.Definition.Id, out trickInfo))
				{
					trickInfo = new TrickInfo();
					_tricksDrawn[prevTrick.Definition.Id] = trickInfo;
				}

				// We only count transitions out of a trick: trick -> trick or trick -> idle
				if ((prevTrick is IdleTrickState == false && nextTrick is IdleTrickState == false) ||
				    (nextTrick is IdleTrickState && prevTrick is IdleTrickState == false && prevTrick != null))
				{
					// Now track the cases....
					trickInfo = _tricksDrawn[prevTrick.Definition.Id];
					// A draw counts when it leaves a non-idle trick; only moving straight on to
					// another trick counts as a success.
					trickInfo.count++;

					// Tracking when prevTrick is success and next isn't idle
					if (prevTrick is IdleTrickState == false && nextTrick is IdleTrickState == false)
					{
						++trickInfo.successes;
					}

					// With _bufferSize 20, the 20th counted draw with 15 successes logs 0.75, then
					// both counters restart from zero.
					_tricksDrawn[prevTrick.Definition.Id] = trickInfo;
				}

				// In case we're at the limit send stats and reset
				if (trickInfo.count == _bufferSize)
				{
					// Trick ID goes in the name
					Manager<AnalyticsManager>.Instance.LogEvent(SpecificEvents.TRICK_EFFECTIVENESS,
					                                            prevTrick.Definition.Id, trickInfo.successes/(float)_bufferSize);

					// Reset
					trickInfo.count = 0;
					trickInfo.successes = 0;
					_tricksDrawn[prevTrick.Definition.Id] = trickInfo;
				}
			}
		}
	}
}
