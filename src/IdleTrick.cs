/*
 * Defines the idle trick, which builds IdleTrickState objects, reports zero bounces and uses its
 * GameObject's name as its Id.
 */
using UnityEngine;

namespace Zalvevex
{
    public class IdleTrick : TrickDefinition
    {
        public TrickDefinition firstTrick;
        public Vector3 ballPosition;

        public float goBackRadius = 0.5f;
        public float goBackDelay = 0.5f;
        public float edgeDistance = 0.2f;

        public override TrickState CreateState(TrickParameters parameters)
        {
            return new IdleTrickState(parameters, this);
        }

        public override TrickState CreateState()
        {
            // Without caller parameters, the state gets a parameter set whose only assigned field
            // is the trick hash, taken from IdHash.
            TrickParameters parameters = new TrickParameters() { trickHash = IdHash };
            return new IdleTrickState(parameters, this);
        }

        public override string Id
        {
            get
            {
                return gameObject.name;
            }
        }

        public override int BounceCount
        {
            get { return 0; }
        }
    }
}
