/*
 * Base for components that CardSwitchedBehaviour notifies when a card-switch animation state
 * exits.
 */
using UnityEngine;

namespace Zalvevex
{
  public abstract class TrickCardController : MonoBehaviour
  {
    public abstract void CardSwitched();
  }
}
