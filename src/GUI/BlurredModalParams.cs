/*
 * Modal window parameters with an extra blur flag. Default copies header, position and pause from
 * the base default and turns on closing and blur.
 */
using Zalvevex.Common.GUI;

namespace Zalvevex.GUI
{
    public class BlurredModalParams : ModalWindowParams
    {
        public static BlurredModalParams Default = new BlurredModalParams()
        {
            Header = ModalWindowParams.Default.Header,
            Position = ModalWindowParams.Default.Position,
            Pause = ModalWindowParams.Default.Pause,
            CloseEnable = true,
            IsBlurred = true
        };

        public bool IsBlurred { get; set; }
    }
}
