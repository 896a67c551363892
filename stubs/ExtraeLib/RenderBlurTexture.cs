// Stand-in for ExtraeLib's blur renderer: a camera component whose Render would draw a blurred
// snapshot of the screen into Texture. Nothing is drawn here, so the texture stays blank.
using UnityEngine;

namespace ExtraeLib
{
    public class RenderBlurTexture : MonoBehaviour
    {
        readonly Texture2D _texture = new Texture2D(4, 4) { name = "blur" };

        public Texture Texture { get { return _texture; } }

        public void Render() { }

        /// <summary>Drops a snapshot asked for and not yet drawn; none is ever pending here.</summary>
        public void ClearRenderRequest() { }
    }
}
