// Replacement for DOTween Pro's DOTweenAnimation component: a tween set up by fields (a move,
// rotation, scale or fade of its own object), created on Awake or by CreateTween, and killed with
// the component. Callers reach the tween through .tween or DOTween.TweensById(id).
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Builds one tween from the inspector fields, on Awake unless one exists or the type is None,
    /// and kills it on destroy; this stub covers fewer animation types than DOTween Pro.
    /// </summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public enum AnimationType { None, Move, LocalMove, Rotate, LocalRotate, Scale, Fade }

        public AnimationType animationType;
        public string id = "";
        public float duration = 1f;
        public float delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType;
        public bool isFrom;
        public bool isIndependentUpdate;
        public bool autoPlay = true;
        public bool autoKill = true;
        public float endValueFloat;
        public Vector3 endValueV3;

        public Tween tween;

        void Awake()
        {
            if (tween == null && animationType != AnimationType.None) CreateTween();
        }

        void OnDestroy()
        {
            tween.Kill();
            tween = null;
        }

        /// <summary>Builds the tween from the fields (replacing one built before).</summary>
        public void CreateTween()
        {
            tween.Kill();
            tween = null;
            var tr = transform;
            Tweener t = null;
            switch (animationType)
            {
                case AnimationType.Move: t = tr.DOMove(endValueV3, duration); break;
                case AnimationType.LocalMove:
                    t = ShortcutExtensions.Vector(tr, () => tr.localPosition, v => tr.localPosition = v, endValueV3, duration);
                    break;
                case AnimationType.Rotate: t = tr.DORotate(endValueV3, duration); break;
                case AnimationType.LocalRotate: t = tr.DOLocalRotate(endValueV3, duration); break;
                case AnimationType.Scale:
                    t = ShortcutExtensions.Vector(tr, () => tr.localScale, v => tr.localScale = v, endValueV3, duration);
                    break;
                case AnimationType.Fade:
                    var group = GetComponent<CanvasGroup>();
                    var graphic = GetComponent<Graphic>();
                    // Only a CanvasGroup, then a Graphic, on this object can fade; with neither,
                    // no tween is made, unlike DOTween Pro, which also fades renderers.
                    t = group != null ? group.DOFade(endValueFloat, duration) : graphic != null ? graphic.DOFade(endValueFloat, duration) : null;
                    break;
            }
            if (t == null) return;
            if (isFrom) t.From();
            t.SetDelay(delay).SetLoops(loops, loopType).SetEase(easeType).SetAutoKill(autoKill).SetUpdate(isIndependentUpdate);
            if (!string.IsNullOrEmpty(id)) t.SetId(id);
            if (!autoPlay) t.Pause();
            tween = t;
        }
    }
}
