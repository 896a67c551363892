/*
 * Tracks the focus the player earns from perfect tricks in endless mode and turns a full focus bar
 * into frenzy levels that double the score multiplier for a limited time. Made tricks add focus,
 * which drains at a steady rate once a short delay after the last gain has passed. Reaching the
 * limit raises the frenzy level, empties the bar and restarts the frenzy timer. A missed trick or
 * an expired timer drops frenzy straight to zero. Static events report each change, and registered
 * callbacks add bonus focus per trick and bonus frenzy time.
 */
using System.Collections.Generic;

using Zalvevex.Common;
using UnityEngine;

namespace Zalvevex
{
public class FocusManager : Manager<FocusManager> 
{
	public static BetterEvent<float> FocusChanged = new BetterEvent<float> ();
	public static BetterEvent FrenzyLevelIncreased = new BetterEvent ();
	public static BetterEvent FrenzyLevelDropped = new BetterEvent ();

	/// <summary>
	/// A new play session starts without the listeners of the last one.
	/// </summary>
	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
	private static void ResetListeners()
	{
		FocusChanged = new BetterEvent<float> ();
		FrenzyLevelIncreased = new BetterEvent ();
		FrenzyLevelDropped = new BetterEvent ();
	}

	public static bool MissedTrickHandler(FailReason reason)
	{
		// Returns true only outside frenzy and while the bar is under a third full, e.g. 6 of 20
		// gives 0.3.
		return FrenzyLevel < 1 && FocusProgress < 0.33f;
   	}

	public static int ScoreHandler(TrickScore scoreType)
	{
		// Every trick score gets the same multiplier, whatever its type.
		return FrenzyMultiplier;
	}

	public delegate float FocusPointBonusCallback ();

	public delegate float FrenzyTimeBonusCallback ();

	[SerializeField]
	protected float _baseFocusLimit = 20.0f;

	[SerializeField]
	protected float _dropRate = 2.0f;

	[SerializeField]
	protected float _dropDelay = 0.1f;

	[SerializeField]
	protected float _frenzyDuration = 5.0f;

	[SerializeField]
	protected float _flyingBallFocusChance = 0.8f;

	[SerializeField]
	protected float _stallTrickFocusAmount = 10.0f;

	/// <summary>
	/// Reset to zero when frenzy rises, when frenzy drops and when a round finishes.
	/// </summary>
	private float _focusPoints;
	/// <summary>
	/// Game time before which the drain in Update is paused; AddFocus moves it forward.
	/// </summary>
	private float _dropStart;

	private int _frenzyLevel;
	private float _frenzyEndTime;

	private List<FocusPointBonusCallback> _focusCallbacks;
	private List<FrenzyTimeBonusCallback> _frenzyCallbacks;

	public static float FocusLimit
	{
		// Each frenzy level raises the limit by a fifth of the base: with a base of 20, level 1
		// gives 24 and level 2 gives 28.
		get { return Instance._baseFocusLimit * (Instance._frenzyLevel * 0.2f + 1.0f); }
	}

	public static float Focus
	{
		get { return Instance._focusPoints; }
	}

	public static float FocusProgress
	{
		get { return Instance._focusPoints / FocusLimit; }
	}

	public static int FrenzyLevel
	{
		get { return Instance._frenzyLevel; }
	}

	public static int FrenzyMultiplier
	{
		// Doubles per level: level 0 gives 1, level 1 gives 2 and level 2 gives 4.
		get { return 1 << Instance._frenzyLevel; }
	}

	public static float FrenzyEndTime
	{
		get { return Instance._frenzyEndTime; }
	}

	public static float FrenzyProgress
	{
		// Fraction of the frenzy left, e.g. ending at 15 s, now 12 s, duration 5 s gives 0.6; it
		// falls below zero once the end time has passed.
		get { return (FrenzyEndTime - Time.time) / FrenzyDuration; }
	}

	public static float BaseFrenzyDuration
	{
		get { return Instance._frenzyDuration; }
	}

	public static float FrenzyDuration
	{
		get 
		{
			// Every frenzy-time callback is called on each read, so the total can change between
			// reads.
			float extraTime = 0.0f;

			for (int i = 0; i < Instance._frenzyCallbacks.Count; i++)
			{
				extraTime += Instance._frenzyCallbacks[i] ();
			}

			return Instance._frenzyDuration + extraTime;
		}
	}

	public static void RegisterFrenzyTimeCallback(FrenzyTimeBonusCallback callback)
	{
		Instance._frenzyCallbacks.Add(callback);
	}

	public static void RemoveFrenzyTimeCallback(FrenzyTimeBonusCallback callback)
	{
		if (!HasInstance)
		{
			return;
		}

		Instance._frenzyCallbacks.Remove(callback);
	}
	
	public static void RegisterFocusPointsCallback(FocusPointBonusCallback callback)
	{
		Instance._focusCallbacks.Add(callback);
	}
	
	public static void RemoveFocusPointsCallback(FocusPointBonusCallback callback)
	{
		Instance._focusCallbacks.Remove(callback);
	}

	public static bool IsFrenzy
	{
		get { return Instance._frenzyLevel > 0; }
	}

	protected override void Awake ()
	{
		base.Awake();

		// The callback lists exist only once Awake has run.
		_focusCallbacks = new List<FocusPointBonusCallback> ();
		_frenzyCallbacks = new List<FrenzyTimeBonusCallback> ();
	}

	void Start()
	{
		_dropStart = 0;
		_frenzyLevel = 0;
	}

	void OnEnable()
	{
		RoundManager.Finished.Add (HandleRoundFinished);
		RoundManager.TrickMade.Add (HandleTrickMade);
		RoundManager.TrickMissed.Add (HandleTrickMissed);
	}

	void OnDisable()
	{
		RoundManager.Finished.Remove (HandleRoundFinished);
		RoundManager.TrickMade.Remove (HandleTrickMade);
		RoundManager.TrickMissed.Remove (HandleTrickMissed);
	}

	void HandleTrickMissed (FailReason reason)
	{
		DecreaseFrenzyLevel ();
	}

	void HandleTrickMade (RoundManager.TrickMadeData data)
	{
		// Only endless mode earns focus.
		if (GameModeManager.CurrentMode != (GameMode<EndlessMode>)EndlessMode.Instance)
		{
			return;
		}
	 
		// Stall tricks give the serialized amount and any other trick gives 1.
		float focusAmount = TrickManager.CurrentState is StallTrickState ? _stallTrickFocusAmount : 1.0f;

		// Only perfect scores add focus; e.g. a perfect stall trick with one callback returning 2
		// adds 10 + 2 = 12.
		if (data.score == TrickScore.Perfect)
		{
			float bonus = 0;

			for (int i = 0; i < _focusCallbacks.Count; i++)
			{
				bonus += _focusCallbacks [i] ();
			}

			AddFocus(focusAmount + bonus);
		}


	}

	void Update()
	{
		if (Time.time > _dropStart)
		{
			// Drains at the drop rate per second, e.g. 2 per second is about 0.033 per frame at 60
			// fps, and never goes below zero.
			_focusPoints = Mathf.Max(_focusPoints - _dropRate * Time.deltaTime, 0);
		}

		if (IsFrenzy && Time.time >= _frenzyEndTime)
		{
			// An expired frenzy clears every level and the current focus at once.
			DecreaseFrenzyLevel();
		}
	}

	void HandleRoundFinished ()
	{
		_focusPoints = 0;
		FocusChanged.Invoke(0);
	}

	/// <summary>
	/// Method to increase focus level
	/// </summary>
	/// <param name="amount">Amount to add</param>
	public static void AddFocus(float amount)
	{
		float added = amount;
		Instance._focusPoints += added;
		// Listeners get the amount just added, not the new total.
		FocusChanged.Invoke(added);

		Instance._dropStart = Time.time + Instance._dropDelay;

		// Only one level is gained per call; e.g. 18 + 10 = 28 against a limit of 20 raises one
		// level, and the extra 8 is lost when focus resets.
		if (Instance._focusPoints >= FocusLimit)
		{
			Instance.IncreaseFrenzyLevel();
		}
	}

	protected void IncreaseFrenzyLevel()
	{
		_frenzyLevel++;
		// Focus is emptied before the new end time is set, and the next limit is measured with the
		// new level.
		Instance._focusPoints = 0;
		// Every raise restarts the timer from now with the full duration, including bonus time.
		_frenzyEndTime = Time.time + FrenzyDuration;
		FrenzyLevelIncreased.Invoke();
	}

	protected void DecreaseFrenzyLevel()
	{
		// Focus is cleared even when there is no frenzy, so a miss always empties the bar.
		_focusPoints = 0;

		if (_frenzyLevel > 0)
		{
			// Frenzy falls all the way to zero, not one level at a time.
			_frenzyLevel = 0;
			FrenzyLevelDropped.Invoke();
		}
	}


}
}
