// Stand-in for the Unity engine, written for this project: the UI components and events the scripts
// use. Nothing is drawn or laid out headless; the components hold their values, and buttons and
// dropdowns call their listeners.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { if (call != null) listeners.Add(call); }
        public void RemoveAllListeners() => listeners.Clear();
        // Listeners added or removed while invoking take effect from the next Invoke.
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { if (call != null) listeners.Add(call); }
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke(T0 arg0) { foreach (var l in listeners.ToArray()) l(arg0); }
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public float scaleFactor = 1f;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        // Held as a UnityEvent so that Instantiate leaves the copy's listeners empty, like the listeners
        // added at run time in the engine (the copy gets its own event).
        private UnityEvent clicked = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => (ButtonClickedEvent)clicked; set => clicked = value; }
    }

    public class Dropdown : Selectable
    {
        public class DropdownEvent : UnityEvent<int> { }
        private UnityEvent<int> changed = new DropdownEvent();
        public DropdownEvent onValueChanged { get => (DropdownEvent)changed; set => changed = value; }
        private int selected;

        // Setting a different value calls the onValueChanged listeners, as a choice by the player does.
        public int value
        {
            get => selected;
            set
            {
                if (value == selected) return;
                selected = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public abstract class LayoutGroup : MonoBehaviour
    {
        public RectOffset padding = new RectOffset();
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize = new Vector2(100, 100);
    }

    public static class LayoutRebuilder
    {
        // Nothing is laid out headless: sizes stay as the layout or the scripts set them.
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
