// Stand-in for the Unity engine: the UI components the scripts call (UnityEngine.UI). Setting a
// value from code does not invoke its event; the host's UI actions (Host.Click, Slide...) do.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    /// <summary>
    /// Text here has no font or layout: preferredHeight counts only newline-separated lines, so
    /// even an empty string gives 20. Unity instead measures the laid-out text with its font
    /// settings.
    /// </summary>
    public class Text : Graphic
    {
        public string text = "";

        /// <summary>20 units a line.</summary>
        public float preferredHeight => text.Split('\n').Length * 20f;
    }

    public class Image : Graphic
    {
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

        public Sprite sprite;
        public float fillAmount = 1;
        public FillMethod fillMethod;
        public int fillOrigin;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>
        /// This stub's button reacts to any pointer button and checks only interactable. Unity
        /// ignores every button but the left one, and also skips buttons that are inactive or made
        /// non-interactable by a CanvasGroup.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable) onClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        public float minValue = 0, maxValue = 1;
        float current;
        public SliderEvent onValueChanged = new SliderEvent();

        public float value { get => current; set => current = Mathf.Clamp(value, minValue, maxValue); }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        public bool isOn;
        public ToggleEvent onValueChanged = new ToggleEvent();
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        public string text = "";
        public bool isFocused { get; internal set; }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
    }
}
