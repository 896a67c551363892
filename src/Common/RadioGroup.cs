using System;
using UnityEngine;
using Zalvevex.GUI;

namespace Zalvevex.Common
{
    /// <summary>
    /// Parent of RadioButtons, of which one is selected at a time; the first one in the hierarchy
    /// is selected at Start.
    /// </summary>
    public class RadioGroup : MonoBehaviour
    {
        public event Action<RadioButton> SelectionChanged = button => { };

        private void Start()
        {
            Select(GetComponentInChildren<RadioButton>());
        }

        public void Select(RadioButton button)
        {
            SelectionChanged(button);
        }
    }
}
