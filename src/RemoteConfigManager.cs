/*
 * Keeps a list of remote configuration records stored under a preference key and replaces it from
 * the server whenever a connection comes up outside gameplay. ApplyRewardMultiplier reads one
 * boolean record and also checks whether today falls inside a window of weekdays. A debug command
 * handler can change that window.
 */
using System;
using Opencoding.CommandHandlerSystem;
using System.Linq;
using Zalvevex.Common;
using Zalvevex.Http;

namespace Zalvevex
{
public class RemoteConfigManager : Manager<RemoteConfigManager>
{
	public const string LAST_CONFIG_PREFKEY = "LastRemoteConfig";
	public const string APPLY_REWARD_MULTIPLIER_CONFIG_KEY = "ApplyRewardMultiplier";

	private PersistentList<ConfigRecord> _remoteConfig;
	/// <summary>
	/// Days run from 1 for Monday to 7 for Sunday, so the default window is Saturday and Sunday.
	/// </summary>
	private int _rewardMultiplierStartDay = (int)DayOfWeek.Saturday;
	private int _rewardMultiplierEndDay = 7;

	public event System.Action RemoteConfigUpdated = () => { }; 

	public bool ApplyRewardMultiplier
	{
		get
		{			
			if(_remoteConfig != null)
			{
				// The first record with the matching key decides, and a missing record counts as
				// off.
				ConfigRecord applyMultiplierConfig = _remoteConfig.List.FirstOrDefault(x => x.Key == APPLY_REWARD_MULTIPLIER_CONFIG_KEY);

				if(applyMultiplierConfig == null || !applyMultiplierConfig.Value)
				{
					return false;
				}
				
                int day = (int)UnbiasedTime.Instance.Now().DayOfWeek;
				// Sunday is numbered 0 by DayOfWeek, so it is moved to 7 to sit after Saturday.
				if (day == (int)DayOfWeek.Sunday)
                {
                    day = 7;
                }

                if (_rewardMultiplierEndDay >= _rewardMultiplierStartDay)
				{
					return (day >= _rewardMultiplierStartDay && day <= _rewardMultiplierEndDay);
				}
				else
				{
					// The window wraps past Sunday: with start 5 and end 1, Friday through Monday
					// return true and only days 2 to 4 return false.
					return !(day > _rewardMultiplierEndDay && day < _rewardMultiplierStartDay);
				}
			}

			return false;
		}
	}

	[CommandHandler]
	public static void RewardMultiplierSetTime(int from, int to)
	{
		Instance._rewardMultiplierStartDay = from;
		Instance._rewardMultiplierEndDay = to;
	}

	protected override void Initialize()
	{
		base.Initialize();
		
		_remoteConfig = new PersistentList<ConfigRecord>();
		_remoteConfig.Init(LAST_CONFIG_PREFKEY);

		NetworkManager.OnConnectionStatusChanged.Add(NetworkManager_OnConnectionStatusChanged);
		CommandHandlers.RegisterCommandHandlers(typeof(RemoteConfigManager));
    }

	void NetworkManager_OnConnectionStatusChanged(bool isInternetConnection)
	{
		// Refreshes only when the connection is gained, and not during gameplay.
		if(isInternetConnection && !GameModeManager.IsInGameplayMode)
		{
			PullFromServer();
		}
	}

	private void PullFromServer()
	{
		ConfigService.Instance.GetAll((error, result) =>
			{
				// After an error the previous records stay in place; after a success the list is
				// replaced and subscribers are notified.
				if(string.IsNullOrEmpty(error))
				{
					_remoteConfig.List.Clear();
					_remoteConfig.List.AddRange(result);

					this.RemoteConfigUpdated.Invoke();
				}
			});
	}

}
}
