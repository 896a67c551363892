// Stand-in for UnityEngine.UI: Toggle, Slider, InputField and ScrollRect, keeping their values and
// raising their change events as the code or a click sets them.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();
        /// <summary>Null unless the scene assigns one, as in Unity (so the scene filling leaves it).</summary>
        [NonSerialized] public ToggleGroup group;
        public Graphic graphic;

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                // The mark is shown or hidden by switching graphic.enabled here. Unity fades the
                // graphic's alpha and leaves enabled as it is.
                if (graphic != null) graphic.enabled = value;
                if (value && group != null) group.NotifyToggleOn(this);
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>
        /// Any pointer button flips the toggle in this stub. Unity's Toggle reacts only to the left
        /// button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            if (isOn && group != null && !group.allowSwitchOff) return;
            isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff { get; set; }

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (var other in FindObjectsOfType<Toggle>())
                if (other != toggle && other.group == this) other.isOn = false;
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_Value;

        public SliderEvent onValueChanged = new SliderEvent();
        /// <summary>
        /// Changing minValue, maxValue or wholeNumbers leaves the stored value untouched here.
        /// Unity clamps and rounds the value again when these change.
        /// </summary>
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public bool wholeNumbers { get; set; }

        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = string.Empty;

        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public TouchScreenKeyboardType keyboardType { get; set; }
        public int characterLimit { get; set; }
        public Text textComponent { get; set; }
        public Graphic placeholder { get; set; }
        public bool isFocused { get; private set; }

        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? string.Empty;
                if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
                if (value == m_Text) return;
                m_Text = value;
                if (textComponent != null) textComponent.text = value;
                onValueChanged.Invoke(value);
            }
        }

        public void ActivateInputField() { isFocused = true; }

        public void DeactivateInputField()
        {
            if (!isFocused) return;
            isFocused = false;
            onEndEdit.Invoke(m_Text);
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] float m_VerticalNormalizedPosition = 1f;
        [SerializeField] float m_HorizontalNormalizedPosition;

        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public float scrollSensitivity { get; set; } = 1f;
        public Vector2 velocity { get; set; }

        public float verticalNormalizedPosition
        {
            get { return m_VerticalNormalizedPosition; }
            // Every set raises onValueChanged here, even with an unchanged value, and content is
            // never moved. Unity moves content to match and raises the event only when the
            // position really changes.
            set { m_VerticalNormalizedPosition = value; onValueChanged.Invoke(normalizedPosition); }
        }

        public Vector2 normalizedPosition { get { return new Vector2(m_HorizontalNormalizedPosition, m_VerticalNormalizedPosition); } }
    }
}
