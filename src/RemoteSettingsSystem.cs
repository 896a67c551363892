/*
 * Copies Unity Remote Settings values into the shared GameConfig at startup and again each time
 * Remote Settings reports an update. Initialize subscribes to RemoteSettings.Updated and then runs
 * one transfer at once, so later updates reach the same config objects. Each Set helper reads its
 * key with the field's current value as the default, so a missing key leaves the field as it was.
 * Each pass ends by recomputing version info on the meta context from the remote last supported
 * Android version.
 */
using Entitas;
using UnityEngine;

namespace Zalvevex
{
	public class RemoteSettingsSystem : IInitializeSystem
	{
		GameConfig _config;

		public RemoteSettingsSystem(Contexts contexts, GameConfig config)
		{
			_config = config;
		}

		public void Initialize()
		{
			// The immediate call applies the values available now, and the subscription reapplies
			// every value after each later update.
			RemoteSettings.Updated += HandleRemoteSettingsUpdated;
			TransportValues();
		}

		private void HandleRemoteSettingsUpdated()
		{
			TransportValues();
		}

		private void TransportValues()
        {
            SetInt(ref _config.adConfig.interstitialStage2InterstitialsCount, "interstitialStage2InterstitialsCount");
			SetInt(ref _config.adConfig.interstitialStage3InterstitialsCount, "interstitialStage3InterstitialsCount");
            SetInt(ref _config.adConfig.interstitialStage2GamesCount, "interstitialStage2GamesCount");
			SetInt(ref _config.adConfig.interstitialStage3GamesCount, "interstitialStage3GamesCount");
			SetInt(ref _config.adConfig.minGamesBetweenIntestitials, "minGamesBetweenIntestitials");
			SetFloat(ref _config.adConfig.minSecondsBetweenInterstitials, "minSecondsBetweenInterstitials");
			SetInt(ref _config.adConfig.trickTreshold, "adTrickTreshold");

			// Ad and revive configs both have a trickTreshold field, so their remote keys carry ad
			// and revive prefixes to keep them apart.
			SetInt(ref _config.reviveConfig.trickTreshold, "reviveTrickTreshold");
			SetFloat(ref _config.reviveConfig.modalDisplayDuration, "reviveModalDisplayDuration");

			SetBool(ref _config.analyticsConfig.roundEndEnabled, "analytics.roundEndEnabled");

			SetInt(ref _config.rateUsConfig.minPlayerLevelForRateUs , "rateUs.minPlayerLevelForRateUs");
			SetInt(ref _config.rateUsConfig.minSuccessesForRateUs, "rateUs.minSuccessesForRateUs");
			SetInt(ref _config.rateUsConfig.minTricksInRoundForRateUsSuccess, "rateUs.minTricksInRoundForRateUsSuccess");
			SetInt(ref _config.rateUsConfig.timeDelayInSecondsBetweenRateUsPopups, "rateUs.timeDelayInSecondsBetweenRateUsPopups");
			SetBool(ref _config.rateUsConfig.requireBeatingHighScoreForRateUs, "rateUs.requireBeatingHighScoreForRateUs");

			UpdateVersionInfo();
        }

		/// <summary>
		/// Passing the field by ref lets one helper both supply the default and store the result; a
		/// field holding 3 with no remote key stays 3.
		/// </summary>
		private void SetInt(ref int value, string key)
		{
			value = RemoteSettings.GetInt(key, value);
		}

		private void SetFloat(ref float value, string key)
		{
			value = RemoteSettings.GetFloat(key, value);
		}

		private void SetBool(ref bool value, string key)
		{
			value = RemoteSettings.GetBool(key, value);
		}

		private void SetString(ref string value, string key)
		{
			value = RemoteSettings.GetString(key, value);
		}

		private void UpdateVersionInfo()
		{
			string lastSupportedVersion = string.Empty;
			SetString(ref lastSupportedVersion, "checkVersion.lastSupportedVersion.android");
			// Uses Contexts.sharedInstance because the constructor does not keep its contexts;
			// with no remote key, lastSupportedVersion stays at its default and the check below
			// returns true.
			Contexts.sharedInstance.meta.ReplaceVersionInfo(Application.version, lastSupportedVersion, IsCurrentVersionSupported(Application.version, lastSupportedVersion));
		}

		/// <summary>
		/// Compares dot-separated numeric fragments from left to right and decides at the first
		/// pair that differs.
		/// </summary>
		private bool IsCurrentVersionSupported(string currentVersion, string lastSupportedVersion)
		{
			// Without a last supported version (the key is not set remotely) every version is supported.
			if (string.IsNullOrEmpty(lastSupportedVersion)) { return true; }
			var currentVersionFragments = currentVersion.Split('.');
			var lastSupportedVersionFragments = lastSupportedVersion.Split('.');
			for (int i = 0; i < currentVersionFragments.Length; i++)
			{
				int currentVersionNum = 0;
				int lastSupportedVersionNum = 0;

				// Fragment counts must match, so a current 1.2 against a last supported 1.2.0
				// returns false.
				if (currentVersionFragments.Length != lastSupportedVersionFragments.Length) { return false; }
				// A fragment that does not parse as an integer, such as 2a, makes the version
				// unsupported.
				if (!int.TryParse(currentVersionFragments[i], out currentVersionNum)) { return false; }
				if (!int.TryParse(lastSupportedVersionFragments[i], out lastSupportedVersionNum)) { return false; }

				// Trace: current 1.4.0 against 1.10.0 compares 1 with 1, then 4 with 10 and
				// returns false; parsing to numbers keeps 10 above 4.
				if (currentVersionNum < lastSupportedVersionNum) { return false; }
				if (currentVersionNum > lastSupportedVersionNum) { return true; }
			}
			// Reached only when every fragment is equal, such as 1.2.3 against 1.2.3, which counts
			// as supported.
			return true;
		}
	}
}
