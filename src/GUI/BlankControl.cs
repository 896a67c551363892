/*
 * A UI Graphic that builds no mesh, because UpdateGeometry and Rebuild do nothing, while Raycast
 * defers to the base Graphic check.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.GUI
{
    public class BlankControl : Graphic
    {
        public override bool Raycast(Vector2 sp, Camera eventCamera)
        {
            return base.Raycast(sp, eventCamera);
        }

        protected override void UpdateGeometry()
        {
            //does nothing
        }

        public override void Rebuild(CanvasUpdate update)
        {
        }
    }
}
