/*
 * An empty MonoBehaviour with no fields and no behavior.
 */
using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex.GUI
{
    public class BalanceIndicator : MonoBehaviour
    {
        
    }
}
