/*
 * Defines a stall trick, which creates StallTrickState objects, counts one bounce and exposes its
 * serialized snap delay, stall duration and body-mirroring flag.
 */
using Zalvevex.Common;
using Zalvevex.Common.PropertyDrawers;
using UnityEngine;

namespace Zalvevex
{
    public class StallTrick : TrickDefinition
    {
        [SerializeField]
        [Tooltip("Time since animation start to ball snap")]
        protected float _animationDelay;

        /// <summary>
        /// Seconds the ball stays snapped, read through Duration.
        /// </summary>
        [SerializeField]
        [Tooltip("How long the ball should be snapped?")]
        protected float _stallTime;

        [Tooltip("False - Left feet is no the left side of the screen; true - otherwise")]
        [SerializeField]
        [Toggle("_isLeftOrRight")]
        protected bool _isBodyMirrored = true;

        /// <summary>
        /// EntryTime and AnimationDelay return the same serialized delay, so either can be used to
        /// read it.
        /// </summary>
        public float EntryTime
        {
            get { return _animationDelay; }
        }

        public override TrickState CreateState(TrickParameters parameters)
        {
            return new StallTrickState(parameters, this);
        }

        public override int BounceCount
        {
            get { return 1; }
        }

        public float Duration
        {
            get
            {
                return _stallTime;
            }
        }

        public float AnimationDelay
        {
            get
            {
                return _animationDelay;
            }
        }

        public bool IsBodyMirrored
        {
            get
            {
                return _isBodyMirrored;
            }
        }
    }
}
