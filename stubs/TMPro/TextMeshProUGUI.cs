// Replacement for TextMeshPro: text components that keep their string, color and settings; rich
// text tags stay in the string. SetText with a number fills "{0}" (or "{0:N}" with N decimals), as
// TextMeshPro does. Nothing is drawn.
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 257, Top = 258, TopRight = 260, Left = 513, Center = 514, Right = 516,
        BottomLeft = 1025, Bottom = 1026, BottomRight = 1028,
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = string.Empty;

        public virtual string text { get { return m_text; } set { m_text = value ?? string.Empty; } }
        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;

        public float alpha
        {
            get { return color.a; }
            set { var c = color; c.a = value; color = c; }
        }

        public void SetText(string value) { text = value; }

        public void SetText(string format, float arg0)
        {
            text = Regex.Replace(format, @"\{0(?::(\d))?\}", m =>
                arg0.ToString(m.Groups[1].Success ? "F" + m.Groups[1].Value : "0.##", CultureInfo.InvariantCulture));
        }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }
}
