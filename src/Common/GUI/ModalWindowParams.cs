/*
 * Holds the settings for one modal window: header, body text, icon and its scale, screen anchor,
 * pause flag, whether it can be closed, and a close action. Default gives a filled-in starting
 * set. Each Set method writes one field and returns the same instance, so calls can be chained.
 * TextAlign is not stored; it is worked out from Position each time it is read.
 */
namespace Zalvevex.Common.GUI
{
    using System;
    using UnityEngine;

    [Serializable]
    public class ModalWindowParams
    {
        public const string ATTENTION_HEADER_CODE = "attention_header";

        public string Content { get; set; }

        public string Header { get; set; }

        public Sprite IconImage { get; set; }

        public float ImageScale { get; set; }

        public Action OnClosed { get; set; }

        public TextAnchor Position { get; set; }

        public bool Pause { get; set; }

        public bool CloseEnable { get; set; }

        /// <summary>
        /// Turns the window anchor into the TextMeshPro alignment for the same corner or edge, so
        /// UpperLeft gives TopLeft. MiddleCenter has no case of its own and falls to the default,
        /// Center, as does any other unlisted value.
        /// </summary>
        public TMPro.TextAlignmentOptions TextAlign
        {
            get
            {
                switch (this.Position)
                {
                    case TextAnchor.UpperLeft:
                        return TMPro.TextAlignmentOptions.TopLeft;
                    case TextAnchor.UpperCenter:
                        return TMPro.TextAlignmentOptions.Top;
                    case TextAnchor.UpperRight:
                        return TMPro.TextAlignmentOptions.TopRight;
                    case TextAnchor.MiddleLeft:
                        return TMPro.TextAlignmentOptions.Left;
                    case TextAnchor.MiddleRight:
                        return TMPro.TextAlignmentOptions.Right;
                    case TextAnchor.LowerLeft:
                        return TMPro.TextAlignmentOptions.BottomLeft;
                    case TextAnchor.LowerCenter:
                        return TMPro.TextAlignmentOptions.Bottom;
                    case TextAnchor.LowerRight:
                        return TMPro.TextAlignmentOptions.BottomRight;
                    default:
                        return TMPro.TextAlignmentOptions.Center;
                }
            }
        }

        /// <summary>
        /// Each read builds a new instance and looks up the localized header again, so changes made
        /// to one copy never reach the next read. It is centered, pauses, has scale 1 and can be
        /// closed.
        /// </summary>
        public static ModalWindowParams Default
        {
            get
            {
                return new ModalWindowParams
                {
                    Header = LocalizationManager.GetLocalizedText(ATTENTION_HEADER_CODE),
                    Position = ModalWindowPosition.Middle,
                    Pause = true,
                    ImageScale = 1.0f,
                    CloseEnable = true
                };
            }
        }

        /// <summary>
        /// Returns this rather than a copy, so Default.SetContent(text).SetCloseEnable(false)
        /// changes a single object.
        /// </summary>
        public ModalWindowParams SetContent(string content)
        {
            this.Content = content;
            return this;
        }

        public ModalWindowParams SetHeader(string header)
        {
            this.Header = header;
            return this;
        }

        public ModalWindowParams SetIcon(Sprite icon)
        {
            this.IconImage= icon;
            return this;
        }

        public ModalWindowParams SetScale(float scale)
        {
            this.ImageScale = scale;
            return this;
        }

        public ModalWindowParams SetCloseEnable(bool enable)
        {
            this.CloseEnable = enable;
            return this;
        }
    }
}
