/*
 * Names three anchors down the middle column; ModalWindowParams.Default uses Middle, which
 * TextAlign renders as centered text.
 */
namespace Zalvevex.Common.GUI
{
    using UnityEngine;

    public static class ModalWindowPosition
    {
        public static TextAnchor Middle { get { return TextAnchor.MiddleCenter; } }
        public static TextAnchor Top { get { return TextAnchor.UpperCenter; } }
        public static TextAnchor Bottom { get { return TextAnchor.LowerCenter; } }
    }
}
