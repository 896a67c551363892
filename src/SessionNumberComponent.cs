/*
 * Unique meta-context component holding one integer session number.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;
using UnityEngine;

namespace Zalvevex {
    [Meta, Unique]
    public class SessionNumberComponent : IComponent {
        public int value;
    }
}
