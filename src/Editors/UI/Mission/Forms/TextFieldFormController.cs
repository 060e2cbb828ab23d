/*
 * Form element wrapping one text input: every edit raises the value-changed event, and getValue
 * reads the input's current text.
 */
using TMPro;

namespace JALNERO.Editors.UI.Mission.Forms
{
    public class TextFieldFormController : BaseFormElement
    {
        public  TextMeshProUGUI             formName;
        public  TMP_InputField              textField;

        public void Awake()
        {
            textField.onValueChanged.RemoveListener(fireValueChangedEvent);
            textField.onValueChanged.AddListener(fireValueChangedEvent);
        }

        public string getValue()
        {
            return textField.text;
        }

        public void setValue(string stringVersion)
        {
            // Writing only when the text differs avoids raising a change notification when it
            // already matches.
            if (textField.text != stringVersion)
            {
                textField.text = stringVersion;
            }
        }
    }
}
