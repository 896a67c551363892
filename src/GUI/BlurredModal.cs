using Zalvevex.Common;
using Zalvevex.Common.GUI;

/// <summary>
/// Divides current modal window into two parts: top bar and content
/// Top bar is static and may contain buttons, for example BACK
/// Content shows current window
/// Uses with Blurred Panel
/// </summary>
namespace Zalvevex.GUI
{
    public class BlurredModal : ModalWindow
    {
        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// Blur stays on unless the params are BlurredModalParams with IsBlurred false, so plain
        /// ModalWindowParams always show a blurred panel.
        /// </summary>
        public override void Show(ModalWindowParams settings, string layout = "default", params ButtonSetUp[] buttons)
        {
            BlurredModalParams settingsParams = settings as BlurredModalParams;
            (Panel as BlurredPanel).BlurEnabled = settingsParams == null || settingsParams.IsBlurred;

            base.Show( settings, layout, buttons);
        }

    }
}
