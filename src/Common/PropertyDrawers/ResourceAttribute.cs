using System;
using UnityEngine;

namespace Zalvevex.Common.PropertyDrawers
{
    /// <summary>
    /// Marks a string field as the Resources path of an asset of the given type.
    /// </summary>
    public class ResourceAttribute : PropertyAttribute
    {
        public readonly Type type;

        public ResourceAttribute(Type type)
        {
            this.type = type;
        }
    }
}
