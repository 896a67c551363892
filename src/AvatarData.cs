/*
 * Pairs a Facebook id with the avatar sprite held for it.
 */
using UnityEngine;

namespace Zalvevex
{
    public class AvatarData
    {
        public AvatarData()
        {
        }
        public string FacebookId { get; set; }
        public Sprite Avatar { get; set; }
    }
}
