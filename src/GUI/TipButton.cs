/*
 * Rotates random localized loading tips in a TextMeshPro label. On enable it blanks the text and
 * waits until the scene named "CoreLayer" is loaded, then shows a tip. After that, every
 * _tipShowTime seconds it fades to a new tip.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using Zalvevex.Common;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Zalvevex.GUI
{
    public class TipButton : MonoBehaviour
    {
        private TMPro.TextMeshProUGUI _text;
        [SerializeField] protected float _tipShowTime = 5;
        /// <summary>
        /// Random.Range with int bounds excludes the upper one, so the keys run from "loading_tip0"
        /// to "loading_tip25".
        /// </summary>
        const int _tipCount = 26;
        /// <summary>
        /// -1 means no tip has been shown yet, so the first pick is never rejected.
        /// </summary>
        int _lastTip = -1;

        Tweener _changeTween;


        void OnEnable()
        {
            _text = GetComponent<TMPro.TextMeshProUGUI>();
            _text.text = string.Empty;
            StartCoroutine(TipsRoutine());
        }

        IEnumerator TipsRoutine()
        {
            yield return new WaitWhile(() => !SceneManager.GetSceneByName("CoreLayer").isLoaded);

            ChangeText();
            while (true)
            {
                yield return new WaitForSeconds(_tipShowTime);
                ShowRandomTip();
            }
        }

        public void ShowRandomTip()
        {
            // The text fades out over 0.2 s and is swapped in OnComplete, then fades back in, so
            // the change happens while it is invisible.
            DOTween.To(() => _text.alpha, x => _text.alpha = x, 0f, .2f).SetEase(Ease.OutSine).OnComplete(() => {
                ChangeText();
                DOTween.To(() => _text.alpha, x => _text.alpha = x, 1f, .2f).SetEase(Ease.OutSine);
            });
        }

        void ChangeText()
        {
            int randomTip = Random.Range(0, _tipCount);
            // A pick equal to the previous tip is rerolled by recursion, so the same tip never
            // shows twice in a row.
            if (_lastTip >= 0 && randomTip == _lastTip)
            {
                ChangeText();
                return;
            }

            _lastTip = randomTip;
            _text.text = LocalizationManager.GetLocalizedText("loading_tip" + randomTip);
        }
    }
}
