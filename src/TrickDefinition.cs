/*
 * A Unity component base that holds one trick's tuning data (target body part, side rules, exit
 * and transition speeds, per-speed transition times, animator ids) and builds TrickState instances
 * for it. On Start it picks the highest-level TrickItem from TrickConfig that is owned or
 * base-level. Later, it raises that item when a completed campaign stage unlocks a higher level of
 * the same trick. The id defaults to the GameObject name, and the id hash, validators and bounce
 * variants are computed on first access and then cached. TrickManager and TrickState read these
 * values to decide whether a trick may run and how.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Zalvevex
{
	/// <summary>
	/// IMPORTANT: When you add a new trick, you should probably add a new
	/// entry to TrickItems in the TrickConfig asset
	/// </summary>
	public abstract class TrickDefinition : MonoBehaviour
	{
		public const float DefaultPerfectTiming = 0.15f;
		public const float DefaultGoodTiming = 0.20f;

		public const string FailEvent = "Fail";

		[SerializeField] protected bool _isEnabled = true;
		[SerializeField] protected bool _startsUnlocked = false;
		[SerializeField] protected float _transitionChance = 0.2f;

		[SerializeField] protected BodyPart _target;
		[SerializeField, Tooltip("True - trick accepts left o right taps; false - accepts double taps only (center)")]
		protected bool _isLeftOrRight = false;
		[SerializeField] protected float _sideSwitchChance;
		[SerializeField] protected float _minExitSpeed = 1f;
		[SerializeField] protected float _minTransitionSpeed = 1f;
		[SerializeField] protected bool _canSwitchSideOnEnter = true;

		[SerializeField]
		public AnimParams _animatorParams;

		[System.Serializable]
		public struct AnimParams
		{
			public int trickId; ///< trick id passed to KickerController animator
			public int poseId;
		}

		[SerializeField] protected TransitionConfig _transition;

		[System.Serializable]
		public struct TransitionConfig
		{
			public float slowTime;
			public float medTime;
			public float fastTime;
		}

		public abstract TrickState CreateState(TrickParameters parameters);

		public abstract int BounceCount { get; }

		List<TrickVariant> _trickVariants = null;
		List<TransitionValidator> _transitionValidators = null;
		string _id = null;
		/// <summary>
		/// Zero means not yet computed, so a hash that is itself zero is recomputed on every IdHash
		/// access.
		/// </summary>
		int _idHash = 0;

		protected TrickDefinition()
		{
		}

		protected virtual void Start()
		{
			// Reading these properties fills their caches now, before any state queries them.
			var transitionValidators = TransitionValidators;
			var idHash = IdHash;
			// Only owned items and base-level items are candidates, so an unowned higher level
			// never replaces the base item.
			var items = TrickConfig
				.GetItemsForTrick(Id)
				.Where(t => t.IsOwned || t.Level == TrickLevel.Base);
			foreach (var item in items)
			{
				// Keeps the highest level seen; because the comparison is strict, the first item
				// wins when two items share a level.
				TrickItem = TrickItem == null
					? item
					: (int)item.Level > (int)TrickItem.Level
					? item
					: TrickItem;
			}
			// With no matching item there is nothing to mark owned, and CanBeRun then ignores
			// ownership.
			if (_startsUnlocked && TrickItem != null)
				TrickItem.SetOwned(true);
			// From here on, stage completions can upgrade TrickItem through HandleStageCompleted.
			CampaignMode.StageCompleted += HandleStageCompleted;
		}

		private void HandleStageCompleted(StageCompletedParams parms)
		{
			var item = parms.stage.UnlocksTrick;
			// Only ever upgrades TrickItem to a higher level for this trick (a trick with none takes
			// the unlocked one); lower or equal unlocks are ignored.
			if (item != null && item.TrickId == Id && (TrickItem == null || (int)item.Level > (int)TrickItem.Level))
				TrickItem = item;
		}

		public static BallController Ball { get; set; }

		public static KickerController Kicker { get; set; }

		public TransitionConfig Transition { get { return _transition; } }

		public bool CanSwitchSideOnEnter { get { return _canSwitchSideOnEnter; } }

		public List<TransitionValidator> TransitionValidators {
			get {
				if (_transitionValidators == null) {
					// Collects validators on this object and its children once; components added
					// later are not seen.
					_transitionValidators = new List<TransitionValidator>(GetComponentsInChildren<TransitionValidator>());
				}
				return _transitionValidators;
			}
		}

		public float TransitionChance { get { return _transitionChance; } }

		public AnimParams AnimatorParams { get { return _animatorParams; } }

		public bool IsEnabled {
			get { return _isEnabled; }
			set { _isEnabled = value; }
		}

		public bool IsLeftOrRight { get { return _isLeftOrRight; } }

		public BodyPart Target { get { return _target; } }

		public float SideSwitchChance { get { return _sideSwitchChance; } }

		public float MinExitSpeed { get { return _minExitSpeed; } }

		public float MinTransitionSpeed { get { return _minTransitionSpeed; } }

		public Texture2D CardTexture {
			// Reads straight through to TrickItem, so it requires an item to have been chosen in
			// Start or by a stage unlock.
			get { return TrickItem.CardTexture; }
		}

		public int Points {
			get { return TrickItem.Points; }
		}

		public StageScript UnlockingStage(TrickLevel level)
		{
			// Looks up the item for this trick at the given level, then the campaign stage with
			// that item's stage number; either lookup failing yields null.
			var item = TrickConfig.Instance.Items.Find(t => t.TrickId == Id && t.Level == level);
			if (item == null)
				return null;
			return CampaignMode.StageScripts.Find(s => s.stageNumber == item.StageNumber);
		}

		public TrickItem TrickItem { get; set; }

		public virtual bool CanBeRun {
			get {
				// A trick with no TrickItem counts as owned, so only the enabled flag gates it.
				return _isEnabled && (TrickItem == null || TrickItem.IsOwned);
			}
		}

		public virtual Vector3 MoveVector { get { return Vector3.zero; } }

		public virtual string Id {
			get {
				// Cached from the GameObject name on first use; an empty name is re-read on every
				// access.
				if (string.IsNullOrEmpty(_id)) {
					_id = gameObject.name;
				}
				return _id;
			}
		}

		public int IdHash {
			get {
				if (_idHash == 0) {
					_idHash = TrickConfig.TrickIdToHash(Id);
				}
				return _idHash;
			}
		}

		public virtual TrickState CreateState()
		{
			// Only the hash is filled in; every other parameter keeps its default value.
			return CreateState(new TrickParameters { trickHash = IdHash });
		}

		public virtual List<TrickVariant> BounceVariants {
			get {
				if (_trickVariants == null) {
					_trickVariants = new List<TrickVariant>(GetComponentsInChildren<TrickVariant>());
					// Sorting by Id fixes list order, so index 0, the DefaultVariant, is the
					// variant with the lowest Id.
					_trickVariants.Sort((x, y) => x.Id.CompareTo(y.Id));
				}
				return _trickVariants;
			}
		}

		public virtual int NumberOfVariants {
			get {
				return BounceVariants.Count;
			}
		}

		public virtual TrickVariant DefaultVariant {
			get {
				// Requires at least one variant; OnPickVariant checks the count before relying on
				// this.
				return BounceVariants[0];
			}
		}
	}
}
