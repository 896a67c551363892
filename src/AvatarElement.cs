using UnityEngine;

namespace Zalvevex
{
    /// <summary>
    /// One mesh of the avatar with the textures it is drawn with, for the slot it fills. Outfit
    /// pieces add these to the AvatarRenderer, which merges them by slot.
    /// </summary>
    public class AvatarElement
    {
        public Mesh mesh;
        public AvatarMeshSlot slot;
        public Texture2D mainTexture;
        public Texture2D rampTexture;
        public Texture2D rimTexture;
    }
}
