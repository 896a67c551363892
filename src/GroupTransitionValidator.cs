/*
 * Allows or rejects trick transitions by group: a definition passes when the group TrickGroupUtil
 * assigns it appears in the source list (for leaving) or the destination list (for entering).
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zalvevex
{
    public class GroupTransitionValidator : TransitionValidator
    {
        [SerializeField]
        protected List<TrickGroup> _validSourceGroups;
        [SerializeField]
        protected List<TrickGroup> _validDestinationGroups;

        public override bool CanTransitionFrom(TrickDefinition def)
        {
            return Validate(def, _validSourceGroups);
        }

        public override bool CanTransitionTo(TrickDefinition def)
        {
            return Validate(def, _validDestinationGroups);
        }

        /// <summary>
        /// Linear scan comparing by equality; an empty list rejects every trick.
        /// </summary>
        private bool Validate(TrickDefinition def, List<TrickGroup> groupList)
        {
            TrickGroup group = TrickGroupUtil.GetTrickGroup(def);
            for (int i = 0; i < groupList.Count; ++i)
            {
                if (groupList[i] == group)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
