/*
 * Plays this object's SoundPlayer each time FocusManager reports a higher frenzy level, only in
 * endless mode; the handler is added in Start and removed in OnDestroy.
 */
using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex
{
    public class FrenzySound : MonoBehaviour
    {
        SoundPlayer _soundPlayer;
        private void Start()
        {
            _soundPlayer = GetComponent<SoundPlayer>();
            FocusManager.FrenzyLevelIncreased.Add(PlayHit);
        }
        protected void PlayHit()
        {
            if (GameModeManager.CurrentMode is EndlessMode)
                _soundPlayer.Play(true);

        }

        private void OnDestroy()
        {
            FocusManager.FrenzyLevelIncreased.Remove(PlayHit);
        }
    }
}
