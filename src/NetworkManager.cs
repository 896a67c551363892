/*
 * Checks internet access by pinging an address and keeps a connected flag that raises
 * OnConnectionStatusChanged only when the flag changes. Initialize starts a check 0.1 s after
 * setup and repeats it every 5 s, and OnEnable starts one more at once. Each check waits frame by
 * frame for the ping to answer or for 5 s to pass.
 */
using System.Collections;
using Zalvevex.Common;
using UnityEngine;

namespace Zalvevex
{
public class NetworkManager : Manager<NetworkManager>
{
	[SerializeField]
	protected bool _useManual = false;

	[SerializeField]
	protected bool _manualState = false;

	protected bool _hasNetworkConnection = false;

	public static BetterEvent<bool> OnConnectionStatusChanged = new BetterEvent<bool> ();

	/// <summary>The address pinged when none is given.</summary>
	public static string PingAddress = "8.8.8.8";

	public bool HasNetworkConnection
	{
		get
		{
			return _hasNetworkConnection;
		}
		set
		{
			// Listeners are only told when the value actually changes.
			if (value != _hasNetworkConnection)
			{
				_hasNetworkConnection = value;
				OnConnectionStatusChanged.Invoke (value);
			}
		}
	}

	public bool IsCheckCompletion { get; protected set; }

	public IEnumerator CheckConnectionRoutine(string ip = null)
	{
		float startTime = Time.realtimeSinceStartup;
		// Falls back to PingAddress when no address or an empty one is given.
		Ping ping = new Ping(string.IsNullOrEmpty(ip) ? PingAddress : ip);

		if (_useManual)
		{
			// Manual mode writes the field directly, so no change event is raised.
			_hasNetworkConnection = _manualState;
			yield return new WaitForEndOfFrame();
		}
		else
		{
			
		
		while (true)
		{
			// A finished ping with a positive round-trip time counts as connected.
			if (ping.isDone && ping.time > 0)
			{
				if (_hasNetworkConnection == false)
				{
					_hasNetworkConnection = true;
					OnConnectionStatusChanged.Invoke (true);
				}

				yield break;
					
			}
			// Five real-time seconds without an answer counts as offline; real time is used so a
			// paused timescale does not stretch the wait.
			if (Time.realtimeSinceStartup - startTime > 5.0f)
			{
				if (_hasNetworkConnection)
				{
					_hasNetworkConnection = false;
					OnConnectionStatusChanged.Invoke (false);
				}
					
				yield break;
			}
				
		 
		yield return new WaitForEndOfFrame();
		}

		}
	}

	public void CheckConnection()
	{
		StartCoroutine(CheckConnectionRoutine());
	}

	protected override void Initialize ()
	{
		_hasNetworkConnection = false;
		
		InvokeRepeating("CheckConnection", 0.1f, 5.0f);
	}

	void OnEnable()
	{
		StartCoroutine(CheckConnectionRoutine());
	}

}
}
