/*
 * Deactivates its GameObject on enable whenever QualityManager reports the configured minimum
 * quality level as unavailable.
 */
using UnityEngine;

namespace Zalvevex
{
    public class DisableBelowQuality : MonoBehaviour
    {
        public QualityManager.QualityLevel minLevel;

        public void OnEnable()
        {
            gameObject.SetActive(QualityManager.HasLevel(minLevel));
        }
    }
}
