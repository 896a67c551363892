/*
 * Describes one variant of a trick, whose TrickDefinition is looked up on this object or its
 * ancestors. Exit time, bounce positions and movement are each taken from this variant or from the
 * trick's DefaultVariant, chosen by the OverrideConf flags. CanBeRunAt combines the enabled flag,
 * the movement length and the movement direction to decide whether the variant fits a position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace Zalvevex
{
    public class TrickVariant : MonoBehaviour
    {
        [Serializable]
        public class OverrideConf
        {
            /// <summary>
            /// FormerlySerializedAs lets data saved under the older dotted field names load into
            /// these flags.
            /// </summary>
            [FormerlySerializedAs("overrides.exitTime")]
            public bool exitTime;

            [FormerlySerializedAs("overrides.position")]
            public bool position;

            [FormerlySerializedAs("overrides.movement")]
            public bool movement;
        }

        [SerializeField]
        protected int _id;

        [SerializeField]
        protected bool _isEnabled = true;

        [SerializeField]
        protected OverrideConf _overrides;

        [SerializeField]
        protected List<Vector3> _bouncePositions;

        [Tooltip("How long should we stay in this state since the ball release?")]
        [SerializeField]
        protected float _exitTime;

        [SerializeField]
        protected Vector3 _moveDelta;

        [SerializeField]
        protected List<Color> _gizmos;

        private TrickDefinition _trick;
        /// <summary>
        /// Cached length of _moveDelta, set in Awake and read through MoveDistance.
        /// </summary>
        private float _moveDistance;


        private void Awake()
        {
            _moveDistance = _moveDelta.magnitude;
        }

        private void OnDrawGizmosSelected()
        {
            // Draws only when positions are overridden or the id is zero or negative; && binds
            // tighter than ||, so the null check on _overrides applies only to the first test.
            if (_overrides != null && _overrides.position || _id <= 0)
            {
                if (Trick != null && IsEnabled && _gizmos != null && _bouncePositions != null)
                {
                    // Both lists are indexed by bounce number up to the trick's BounceCount, so
                    // each needs at least that many entries.
                    for (int i = 0; i < Trick.BounceCount; i++)
                    {
                        Gizmos.color = _gizmos[i];
                        Gizmos.DrawWireSphere(_bouncePositions[i] + Vector3.up * 0.1f, 0.11f);
                    }
                }
            }
        }

        public int Id
        {
            get { return _id; }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
        }

        public TrickDefinition Trick
        {
            get
            {
                // Looked up once and cached; GetComponentInParent checks this object first, then
                // its ancestors.
                if (_trick == null)
                {
                    _trick = GetComponentInParent<TrickDefinition>();
                }
                return _trick;
            }
        }

        public OverrideConf Overrides
        {
            get
            {
                return _overrides;
            }
        }

        public Vector3 GetPosition(int bounceNum)
        {
            if (_overrides.position)
                return _bouncePositions[bounceNum];
            return Trick.DefaultVariant._bouncePositions[bounceNum];
        }

        public List<Vector3> BouncePositions
        {
            get { return _bouncePositions; }
        }

        public float ExitTime
        {
            get
            {
                if (_overrides.exitTime)
                    return _exitTime;
                return Trick.DefaultVariant._exitTime;
            }
        }

        public Vector3 MoveDelta(TrickSide side)
        {
            Vector3 delta = _overrides.movement ? _moveDelta : Trick.DefaultVariant._moveDelta;
            if (Trick.IsLeftOrRight)
                delta.x *= side == TrickSide.Left ? +1f : -1f;
            return delta;
        }

        public bool CanBeRunAt(Vector3 position, float allowedMoveDistance, TrickSide side)
        {
            if (!IsEnabled)
                return false;
            // A movement shorter than the allowed distance passes whatever its direction.
            if (MoveDistance < allowedMoveDistance)
                return true;

            var delta = MoveDelta(side);
            // The dot product is positive when the move points back toward the origin, e.g.
            // position (1,0,0) with delta (-0.5,0,0) gives 0.5 and passes; a zero delta gives 0
            // and fails.
            var dotProduct = Vector3.Dot(-position, delta);
            if (dotProduct > 0)
            {
                return true;
            }
            return false;
        }

        public float MoveDistance
        {
            // Without a movement override this reads the default variant's cached length, which is
            // only set once that variant's Awake has run.
            get { return _overrides.movement ? _moveDistance : Trick.DefaultVariant._moveDistance; }
        }
    }
}
