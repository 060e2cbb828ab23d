// Part of the engine stand-in: TextMesh Pro's UI controls (values and events only; nothing is drawn).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// Only an Image is added here, while TextMesh Pro's blocker also gets a Canvas, a
    /// GraphicRaycaster and a Button whose click hides the list; so clicking this blocker never
    /// closes an open list.
    /// </summary>
    public class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";

        public virtual string text { get { return m_text; } set { m_text = value ?? ""; } }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : Selectable
    {
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField] protected string m_Text = "";
        [SerializeField] protected LineType m_LineType = LineType.SingleLine;
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        public LineType lineType { get { return m_LineType; } set { m_LineType = value; } }

        /// <summary>Fires onValueChanged when the text changes.</summary>
        public string text { get { return m_Text; } set { set(value, true); } }

        public void SetTextWithoutNotify(string input) { set(input, false); }

        private void set(string value, bool notify)
        {
            value = value ?? "";
            if (m_Text == value) return;
            m_Text = value;
            if (notify) onValueChanged.Invoke(value);
        }
    }

    public class TMP_Dropdown : DropdownBase<TMP_Dropdown.OptionData>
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

        /// <summary>The full-screen object put under the canvas while the list is open.</summary>
        protected virtual GameObject CreateBlocker(Canvas rootCanvas)
        {
            GameObject blocker = new GameObject("Blocker");
            blocker.transform.SetParent(rootCanvas.transform, false);
            blocker.AddComponent<Image>();
            return blocker;
        }
    }
}
