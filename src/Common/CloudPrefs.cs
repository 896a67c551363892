/*
 * Mirrors a set of registered PlayerPrefs keys into a cloud store reached through an
 * IStorageProvider, and decides which side wins when another device wrote last. Synchronize runs
 * ResolveConflicts at once, or waits for the provider's OnDataLoaded event if its data has not
 * arrived yet. ResolveConflicts compares the device id stored in the cloud with this device's id.
 * A match or a missing id uploads the local values; any other id opens modal windows where the
 * player picks local or cloud data. Both directions copy every registered key, then Save stamps
 * this device into the cloud and flushes both stores.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
using Zalvevex.Common.GUI;

namespace Zalvevex.Common
{
	public class CloudPrefs
	{
		public const string LAST_SYNC = "__cloudSyncDate";
		public const string SYNC_DEVICE = "__cloudSyncDevice";
		public const string SYNC_DEVICE_ID = "__cloudSyncDeviceId";

		private static IStorageProvider storageProvider = new GoogleCloudProvider();
		private static DefaultMerger defaultMerger = new DefaultMerger();

		/// <summary>
		/// Stops OnCloudDataLoaded from being subscribed more than once when Synchronize is called
		/// repeatedly before the cloud data arrives.
		/// </summary>
		private static bool _onDataRegistered = false;

		/// <summary>
		/// Registered keys per value type, each mapped to its merger. UploadLocalState and
		/// DownloadRemoteState walk these key sets, so an unregistered key is never copied in
		/// either direction.
		/// </summary>
		private static Dictionary <string, IMerger> _stringKeys = new Dictionary<string, IMerger>();
		private static Dictionary <string, IMerger> _intKeys = new Dictionary<string, IMerger>();
		private static Dictionary <string, IMerger> _floatKeys = new Dictionary<string, IMerger>();

		public static bool IsCloudEmpty {
			get {
				// True when the sync-date key is missing, that is before any sync.
				return !storageProvider.HasKey(LAST_SYNC);
			}
		}

		public static string LastSyncDevice {
			get {
				return storageProvider.GetString(SYNC_DEVICE);
			}
		}

		/// <summary>
		/// Creates a random GUID on the first read and stores it in PlayerPrefs, so later reads on
		/// this device return that same id.
		/// </summary>
		public static string DeviceId {
			get {
				if (!PlayerPrefs.HasKey(SYNC_DEVICE_ID)) {
					PlayerPrefs.SetString(SYNC_DEVICE_ID, Guid.NewGuid().ToString());
				}
				return PlayerPrefs.GetString(SYNC_DEVICE_ID);
			}
		}

		/// <summary>
		/// Read from GoogleCloudProvider's static SyncDate as an OLE Automation date value, not
		/// through storageProvider.
		/// </summary>
		public static DateTime LastSyncDate
		{
			get
			{
				return DateTime.FromOADate(GoogleCloudProvider.SyncDate);
			}
		}
		protected static IStorageProvider CloudStorageProvider
		{
			get
			{
				return storageProvider;
			}
		}

		/// <summary>
		/// Starts with an empty handler, so it can be raised without a null check.
		/// </summary>
		public static event Action OnCloudSync = () => {};

		/// <summary>
		/// Registering a key again replaces its merger. A null merger falls back to the shared
		/// DefaultMerger. RegisterInt and RegisterFloat follow the same rules.
		/// </summary>
		public static void RegisterString(string key, IMerger merger = null)
		{
			if (merger == null) { merger = defaultMerger; }
			_stringKeys[key] = merger;
		}

		public static void RegisterInt(string key, IMerger merger = null)
		{
			if (merger == null) { merger = defaultMerger; }
			_intKeys[key] = merger;
		}

		public static void RegisterFloat(string key, IMerger merger = null)
		{
			if (merger == null) { merger = defaultMerger; }
			_floatKeys[key] = merger;
		}

		/// <summary>
		/// When data is not loaded yet, this only hooks the load event and the sync runs later in
		/// OnCloudDataLoaded. Otherwise it resolves immediately and does not raise OnCloudSync.
		/// </summary>
		public static void Synchronize()
		{
			if (!CloudStorageProvider.IsDataLoaded) {
				if (!_onDataRegistered) {
					CloudStorageProvider.OnDataLoaded += OnCloudDataLoaded;
					_onDataRegistered = true;
				}
			} else {
				ProcessSynchronize();
			}
		}

		/// <summary>
		/// Unsubscribes itself after syncing and raising OnCloudSync, so a later load does not run
		/// it again.
		/// </summary>
		protected static void OnCloudDataLoaded()
		{
			ProcessSynchronize();
			OnCloudSync();
			CloudStorageProvider.OnDataLoaded -= OnCloudDataLoaded;
		}

		protected static void ProcessSynchronize()
		{
			ResolveConflicts();
		}

		public static void DeleteAll()
		{
			CloudStorageProvider.DeleteAll();
		}

		public static void DeleteKey(string key)
		{
			CloudStorageProvider.DeleteKey(key);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			return CloudStorageProvider.GetFloat(key, defaultValue);
		}

		public static float GetFloat (string key)
		{
			return CloudStorageProvider.GetFloat(key);
		}

		public static int GetInt(string key, int defaultValue)
		{
			return CloudStorageProvider.GetInt(key, defaultValue);
		}

		public static int GetInt (string key)
		{
			return CloudStorageProvider.GetInt(key);
		}

		public static string GetString (string key, string defaultValue)
		{
			return CloudStorageProvider.GetString(key, defaultValue);
		}

		public static string GetString (string key)
		{
			return CloudStorageProvider.GetString(key);
		}

		public static bool HasKey(string key)
		{
			return CloudStorageProvider.HasKey(key);
		}

		public static void SetFloat (string key, float value)
		{
			CloudStorageProvider.SetFloat(key, value);
		}

		public static void SetInt (string key, int value)

		{
			CloudStorageProvider.SetInt(key, value);
		}

		public static void SetString (string key, string value)
		{
			CloudStorageProvider.SetString(key, value);
		}

		/// <summary>
		/// If the cloud id equals DeviceId (this device wrote last) or there is no id (first sync),
		/// local values overwrite the cloud without asking. Any other id means another device wrote
		/// last, and nothing is copied until the player chooses.
		/// </summary>
		public static void ResolveConflicts()
		{
			if (CloudStorageProvider.GetString(SYNC_DEVICE_ID) == DeviceId || !CloudStorageProvider.HasKey(SYNC_DEVICE_ID)) {
				UploadLocalState();
			} else {
				ShowConflictPopup();
			}
		}

		/// <summary>
		/// Passes the last writing device's name and the sync date as format arguments 0 and 1.
		/// Each button opens a confirmation window for its side.
		/// </summary>
		protected static void ShowConflictPopup()
		{
			ModalWindowParams mwp = new ModalWindowParams();
            mwp.Content = string.Format(LocalizationManager.GetLocalizedText("CloudSyncConflict_msg"), LastSyncDevice, LastSyncDate);
            mwp.Header = LocalizationManager.GetLocalizedText("CloudSyncConflict_header");

            ButtonSetUp[] buttons = new ButtonSetUp[]
            {
                new ButtonSetUp(LocalizationManager.GetLocalizedText("CloudSyncConflict_btn_local"), ShowLocalWarning, null, true, true),
                new ButtonSetUp(LocalizationManager.GetLocalizedText("CloudSyncConflict_btn_cloud"), ShowCloudWarning, null, true, true)
            };

            ModalManager.PushWindow().Show(mwp, buttons);
		}

		/// <summary>
		/// Ok uploads the local values. Cancel reopens the conflict window, so the player can go
		/// back and forth before choosing.
		/// </summary>
		protected static void ShowLocalWarning()
		{
			ModalWindowParams mwp = new ModalWindowParams();
            mwp.Content = string.Format(LocalizationManager.GetLocalizedText("CloudSyncConflict_local_warning"), LastSyncDevice, LastSyncDate);
            mwp.Header = LocalizationManager.GetLocalizedText("CloudSyncConflict_warning_hdr");

            ButtonSetUp[] buttons = new ButtonSetUp[]
            {
                new ButtonSetUp(LocalizationManager.GetLocalizedText("Ok"), UploadLocalState, null, true, true),
                new ButtonSetUp(LocalizationManager.GetLocalizedText("Cancel"), ShowConflictPopup, null, true, true)
            };

            ModalManager.PushWindow().Show(mwp, buttons);
		}

		protected static void ShowCloudWarning()
		{
			ModalWindowParams mwp = new ModalWindowParams();
            mwp.Content = string.Format(LocalizationManager.GetLocalizedText("CloudSyncConflict_cloud_warning"), LastSyncDevice, LastSyncDate);
            mwp.Header = LocalizationManager.GetLocalizedText("CloudSyncConflict_warning_hdr");

            ButtonSetUp[] buttons = new ButtonSetUp[]
            {
                new ButtonSetUp(LocalizationManager.GetLocalizedText("Ok"), DownloadRemoteState, null, true, true),
                new ButtonSetUp(LocalizationManager.GetLocalizedText("Cancel"), ShowConflictPopup, null, true, true)
            };

            ModalManager.PushWindow().Show(mwp, buttons);
		}

		/// <summary>
		/// A registered key that is missing locally uploads the PlayerPrefs default for its type.
		/// </summary>
		protected static void UploadLocalState()
		{
			foreach (string key in _intKeys.Keys) {
				int value = PlayerPrefs.GetInt(key);
				CloudStorageProvider.SetInt(key, value);
			}

			foreach (string key in _floatKeys.Keys) {
				float value = PlayerPrefs.GetFloat(key);
				CloudStorageProvider.SetFloat(key, value);
			}

			foreach (string key in _stringKeys.Keys) {
				string value = PlayerPrefs.GetString(key);
				CloudStorageProvider.SetString(key, value);
			}

			Save();
		}

		/// <summary>
		/// After copying, Save stamps this device as the last writer, so the next ResolveConflicts
		/// here uploads without a prompt. OnCloudSync then lets listeners react to the replaced
		/// values.
		/// </summary>
		protected static void DownloadRemoteState()
		{
			foreach (string key in _intKeys.Keys) {
				int value = CloudStorageProvider.GetInt(key);
				PlayerPrefs.SetInt(key, value);
			}

			foreach (string key in _floatKeys.Keys) {
				float value = CloudStorageProvider.GetFloat(key);
				PlayerPrefs.SetFloat(key, value);
			}

			foreach (string key in _stringKeys.Keys) {
				string value = CloudStorageProvider.GetString(key);
				PlayerPrefs.SetString(key, value);
			}

			Save();
			OnCloudSync();
		}

		/// <summary>
		/// The SYNC_DEVICE_ID stamp lets this device skip the prompt next time and makes other
		/// devices show it. SYNC_DEVICE supplies the name shown in those prompts.
		/// </summary>
		protected static void Save()
		{
			CloudStorageProvider.SetString(CloudPrefs.SYNC_DEVICE, SystemInfo.deviceName);
            CloudStorageProvider.SetString(CloudPrefs.SYNC_DEVICE_ID, DeviceId);
            CloudStorageProvider.Save();
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Returns the hardware model, which is a different value from the deviceName that Save
		/// stores.
		/// </summary>
		public string GetDeviceString()
		{
			return SystemInfo.deviceModel;
		}

		/// <summary>
		/// Builds the text only in debug builds. merger must be non-null because its type name is
		/// read.
		/// </summary>
		protected static void LogForDebug(string key, object local, object remote, object returnValue, IMerger merger)
		{
			if (Debug.isDebugBuild) {
				StringBuilder sb = new StringBuilder();
				sb.Append("Syncing key: " + key + "\r\n");
				sb.Append("Local value: " + local + "\r\n");
				sb.Append("Remote value: " + remote + "\r\n");
				sb.Append("Merger used: " + merger.GetType().ToString() + "\r\n");
				sb.Append("Return value: " + returnValue);
			}
		}
	}
}
