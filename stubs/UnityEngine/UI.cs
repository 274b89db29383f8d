// Stand-in for the Unity UI controls: as in Unity, each control fires its change event when its
// value changes, from code too.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        event UnityAction listeners;
        public void AddListener(UnityAction call) { listeners += call; }
        public void Invoke() { listeners?.Invoke(); }
    }

    public class UnityEvent<T0>
    {
        event UnityAction<T0> listeners;
        public void AddListener(UnityAction<T0> call) { listeners += call; }
        public void Invoke(T0 arg0) { listeners?.Invoke(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 delta;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color;
        public bool raycastTarget = true;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Outline : Behaviour
    {
        public Vector2 effectDistance;
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
        /// <summary>
        /// Fires onClick whatever the pointer button, and even when the button is disabled or not
        /// interactable; Unity's Button clicks only for the left button on an active, interactable
        /// control.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) { onClick.Invoke(); }
    }

    public class Slider : Behaviour
    {
        float current;
        public float minValue = 0;
        public float maxValue = 1;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value
        {
            get { return current; }
            set
            {
                value = Math.Clamp(value, minValue, maxValue);
                if (value == current)
                    return;
                current = value;
                onValueChanged.Invoke(current);
            }
        }
    }

    public class InputField : Behaviour
    {
        string current = string.Empty;
        public int caretPosition;
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();

        public string text
        {
            get { return current; }
            set
            {
                if (value == current)
                    return;
                current = value;
                onValueChanged.Invoke(current);
            }
        }

        public void DeactivateInputField() { onEndEdit.Invoke(current); }
    }

    public class Dropdown : Behaviour
    {
        int current;
        public List<OptionData> options = new List<OptionData>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();

        /// <summary>Clamped to the options; no event when unchanged or when there are no options.</summary>
        public int value
        {
            get { return current; }
            set
            {
                if (value == current || options.Count == 0)
                    return;
                current = Math.Clamp(value, 0, options.Count - 1);
                onValueChanged.Invoke(current);
            }
        }

        public class OptionData
        {
            public string text;
            public Sprite image;

            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(Sprite image) { this.image = image; }
        }
    }
}
