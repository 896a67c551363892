/*
 * Exposes the SoundPlayer of the most recently initialized UISound through a static property, so
 * UI code can reach it without a reference; Player is null before any Init.
 */
using UnityEngine;
using Zalvevex.Common;
namespace Zalvevex
{
    public class UISound : BaseInitializable
    {
        SoundPlayer _player;
        static UISound _instance;
        public override void Init()
        {
            _player = GetComponent<SoundPlayer>();

            _instance = this;
        }

        public static SoundPlayer Player
        {
            get
            {
                if (_instance == null)
                    return null;
                return _instance._player;
            }
        }

    }
}
