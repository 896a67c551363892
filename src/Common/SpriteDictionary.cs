using UnityEngine;

namespace Zalvevex.Common
{
    /// <summary>
    /// Sprites named by id (button faces, reward and buff icons, chat system message icons), loaded
    /// from Resources/Sprites.
    /// </summary>
    public static class SpriteDictionary
    {
        private const string SPRITES_PATH = "Sprites/";

        public static Sprite GetById(string id)
        {
            return Resources.Load<Sprite>(SPRITES_PATH + id);
        }
    }
}
