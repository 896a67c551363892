using UnityEngine;

namespace Zalvevex.Common.PropertyDrawers
{
    /// <summary>
    /// Shows the field in the inspector only while the named bool field is set.
    /// </summary>
    public class ToggleAttribute : PropertyAttribute
    {
        public readonly string boolField;

        public ToggleAttribute(string boolField)
        {
            this.boolField = boolField;
        }
    }
}
