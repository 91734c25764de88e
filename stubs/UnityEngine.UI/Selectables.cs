// Stand-in for Unity's UnityEngine.UI (uGUI) controls (Selectable, Button, Slider, InputField, ScrollRect): plain state and their events, no drawing.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        /// <summary>
        /// Only normalColor here; Unity's ColorBlock also holds highlighted, pressed, selected and
        /// disabled colors, a color multiplier and a fade duration.
        /// </summary>
        public Color normalColor { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; } = new ColorBlock { normalColor = Color.white };

        // Interactable unless switched off here or by a CanvasGroup above it, as in Unity.
        public bool IsInteractable()
        {
            if (!interactable)
            {
                return false;
            }
            for (Transform node = transform; node != null; node = node.parent)
            {
                foreach (CanvasGroup group in node.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.interactable)
                    {
                        return false;
                    }
                    if (group.enabled && group.ignoreParentGroups)
                    {
                        return true;
                    }
                }
            }
            return true;
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        // Host-facing: a click that only acts on an active, enabled and interactable button.
        public bool Press()
        {
            if (!IsActive() || !IsInteractable())
            {
                return false;
            }
            onClick.Invoke();
            return true;
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float _value;

        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float value
        {
            get => _value;
            set => Set(value);
        }

        private void Set(float input)
        {
            // Unity's Slider also rounds to whole numbers when wholeNumbers is set; this stub has
            // no such option.
            float clamped = Mathf.Clamp(input, minValue, maxValue);
            if (_value == clamped)
            {
                return;
            }
            _value = clamped;
            onValueChanged.Invoke(clamped);
        }
    }

    public class InputField : Selectable
    {
        private string _text = "";

        public string text
        {
            get => _text;
            // Only stores the text; Unity's InputField also has onValueChanged, which setting text
            // raises.
            set => _text = value ?? "";
        }
    }

    public class ScrollRect : UIBehaviour
    {
        private Vector2 _normalizedPosition;

        public RectTransform content { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public bool inertia { get; set; } = true;
        public Vector2 velocity { get; set; }

        // Kept as set (by the code, or by the host for a scroll); no content is moved.
        public float horizontalNormalizedPosition
        {
            get => _normalizedPosition.x;
            set => _normalizedPosition = new Vector2(value, _normalizedPosition.y);
        }

        public float verticalNormalizedPosition
        {
            get => _normalizedPosition.y;
            set => _normalizedPosition = new Vector2(_normalizedPosition.x, value);
        }
    }
}
