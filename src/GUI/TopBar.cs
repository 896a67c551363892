using Zalvevex.Common;
using UnityEngine;

namespace Zalvevex.GUI 
{
    /*
        Panel at the top of window
    */
    public class TopBar : MonoBehaviour
    {
        void Awake() 
        {
            // Only the SubScene lookup is done here; its result is not stored.
            SubScene scene = GetComponentInParent<SubScene>();
        }
    }
}
