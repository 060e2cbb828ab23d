// Part of the engine stand-in: UnityEngine.UI and UnityEngine.EventSystems (values and events only; nothing is drawn).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
    }

    public class BaseEventData
    {
        /// <summary>
        /// The argument is dropped here, whereas Unity's BaseEventData keeps the event system it is
        /// given.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public InputButton button;
        public GameObject pointerDrag;
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface IDropHandler : IEventSystemHandler
    {
        void OnDrop(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
    }

    /// <summary>
    /// Unlike Unity's Button, this one does not handle pointer clicks. So onClick runs only when
    /// invoked directly, and it skips the active and interactable check that Unity's click handling
    /// makes before invoking it.
    /// </summary>
    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        /// <summary>Fires onValueChanged when the value changes.</summary>
        public bool isOn { get { return m_IsOn; } set { set(value, true); } }

        public void SetIsOnWithoutNotify(bool value) { set(value, false); }

        private void set(bool value, bool notify)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (notify) onValueChanged.Invoke(value);
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField] private string m_Text = "";
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        /// <summary>
        /// Nothing here ever raises onEndEdit. Unity's InputField raises it when editing ends, so
        /// code that depends on it has to invoke it itself.
        /// </summary>
        public SubmitEvent onEndEdit = new SubmitEvent();

        /// <summary>Fires onValueChanged when the text changes.</summary>
        public string text { get { return m_Text; } set { set(value, true); } }

        public void SetTextWithoutNotify(string value) { set(value, false); }

        private void set(string value, bool notify)
        {
            value = value ?? "";
            if (m_Text == value) return;
            m_Text = value;
            if (notify) onValueChanged.Invoke(value);
        }
    }

    /// <summary>What Dropdown and TMP_Dropdown share: options and a value clamped to them.</summary>
    public abstract class DropdownBase<TOption> : Selectable
    {
        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] private List<TOption> m_Options = new List<TOption>();
        [SerializeField] private int m_Value;
        public DropdownEvent onValueChanged = new DropdownEvent();

        public List<TOption> options { get { return m_Options; } set { m_Options = value; } }

        /// <summary>Clamped to the options; ignored while there are none. Fires onValueChanged when it changes.</summary>
        public int value { get { return m_Value; } set { set(value, true); } }

        public void SetValueWithoutNotify(int input) { set(input, false); }

        private void set(int input, bool notify)
        {
            if (m_Options.Count == 0) return;
            input = Math.Clamp(input, 0, m_Options.Count - 1);
            if (m_Value == input) return;
            m_Value = input;
            if (notify) onValueChanged.Invoke(input);
        }

        public void AddOptions(List<TOption> options) { m_Options.AddRange(options); }

        public void AddOptions(List<string> options) { m_Options.AddRange(options.Select(option)); }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
        }

        protected abstract TOption option(string text);
    }

    public class Dropdown : DropdownBase<Dropdown.OptionData>
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public Sprite image;

            public OptionData() { }

            public OptionData(string text) { this.text = text; }
        }

        protected override OptionData option(string text) { return new OptionData(text); }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public RectTransform viewport;
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();

        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
