/*
 * Base component whose subclasses must supply an Init method for callers.
 */
using UnityEngine;

namespace Zalvevex.Common
{
    public abstract class BaseInitializable : Base
    {
        public abstract void Init();
    }
}
