/*
 * Animates an Image's fillAmount toward each progress value reported by the BootStrapper, using a
 * 0.15 second DOTween tween with the serialized ease.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

namespace Zalvevex.GUI
{
    public class LoadingProgressBar : MonoBehaviour
    {
        [SerializeField]
        protected Ease _ease ;

        protected Image _fill;
        protected BootStrapper _bootstraper;

        private void Start()
        {
            _fill = GetComponent<Image>();
            // The BootStrapper is looked up on the hierarchy root, not on a parent.
            _bootstraper = transform.root.GetComponent<BootStrapper>();
            _bootstraper.OnProgressChanged += HandleProgressChanged;

        }

        private void HandleProgressChanged(float newProgress)
        {
            DOTween.To(() => _fill.fillAmount, (x) => _fill.fillAmount = x, newProgress, 0.15f).SetEase(_ease);
        }
    }
}
