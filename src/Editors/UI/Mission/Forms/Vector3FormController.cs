/*
 * Form element editing a Vector3 through three text inputs; an edit in any of them raises the
 * value-changed event. setValue takes the vector's text form, strips the parentheses and splits it
 * on commas into x, y and z. getValue parses the inputs back into a vector.
 */
using System;
using System.Globalization;
using TMPro;
using UnityEngine;

namespace JALNERO.Editors.UI.Mission.Forms
{
    public class Vector3FormController : BaseFormElement
    {
        public TextMeshProUGUI      formName;
        public TMP_InputField       inputX;
        public TMP_InputField       inputY;
        public TMP_InputField       inputZ;

        public void Awake()
        {
            // Removing the listener before adding it keeps each input from holding the handler
            // twice.
            inputX.onValueChanged.RemoveListener(fireValueChangedEvent);
            inputY.onValueChanged.RemoveListener(fireValueChangedEvent);
            inputZ.onValueChanged.RemoveListener(fireValueChangedEvent);
            inputX.onValueChanged.AddListener(fireValueChangedEvent);
            inputY.onValueChanged.AddListener(fireValueChangedEvent);
            inputZ.onValueChanged.AddListener(fireValueChangedEvent);
        }

        public Vector3 getValue()
        {
            // Empty inputs are filled with 0 without raising change events, so reading the value
            // does not count as an edit.
            if (inputX.text == "")
            {
                inputX.SetTextWithoutNotify("0");
            }
            if (inputY.text == "")
            {
                inputY.SetTextWithoutNotify("0");
            }
            if (inputZ.text == "")
            {
                inputZ.SetTextWithoutNotify("0");
            }

            // Text that fails to parse counts as 0; the numbers use dot decimals whatever the culture.
            if (!float.TryParse(inputX.text, NumberStyles.Float, CultureInfo.InvariantCulture, out float x))
            {
                x       = 0;
            }
            if (!float.TryParse(inputY.text, NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
            {
                y       = 0;
            }
            if (!float.TryParse(inputZ.text, NumberStyles.Float, CultureInfo.InvariantCulture, out float z))
            {
                z       = 0;
            }

            return new Vector3(x, y, z);
        }

        public void setValue(string stringVersion)
        {
            // For "(1.5, 2, -3)" this gives "1.5", " 2" and " -3". The leading spaces stay in the
            // inputs, and parsing with NumberStyles.Float accepts leading white space.
            string[]  pos  = stringVersion.Replace("(","").Replace(")","").Split(',');

            // Each input is written only when it differs, so a field that already matches raises
            // no change event.
            if (inputX.text != pos[0])
            {
                inputX.text = pos[0];
            }
            if (inputY.text != pos[1])
            {
                inputY.text = pos[1];
            }
            if (inputZ.text != pos[2])
            {
                inputZ.text = pos[2];
            }
        }
    }
}
