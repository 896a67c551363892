// Stand-in for UnityEngine.UI: the base of drawn UI elements; nothing is drawn, the state the code
// sets is kept.
namespace UnityEngine.UI
{
    public enum CanvasUpdate { Prelayout, Layout, PostLayout, PreRender, LatePreRender, MaxUpdateValue }

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : EventSystems.UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual bool raycastTarget { get; set; } = true;
        public virtual Material material { get; set; }
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }

        public virtual bool Raycast(Vector2 sp, Camera eventCamera) { return isActiveAndEnabled && raycastTarget; }
        protected virtual void UpdateGeometry() { }
        public virtual void Rebuild(CanvasUpdate update) { }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
