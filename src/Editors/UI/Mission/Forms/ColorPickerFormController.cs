/*
 * Form element wrapping a colour picker. Picker changes both raise the form change event and tint
 * the colorOutput preview image. The picker starts hidden and is shown or hidden on demand.
 * setValue turns a stored colour string back into the picker's current colour.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using UnityEngine.UI.Extensions.ColorPicker;

namespace JALNERO.Editors.UI.Mission.Forms {
	public class ColorPickerFormController : BaseFormElement {
		public Text formName;
		public ColorPickerControl colorPickerControl;
		public Image colorOutput;

		public void Awake() {
			colorPickerControl.onValueChanged.RemoveListener(fireValueChangedEvent);
			colorPickerControl.onValueChanged.RemoveListener(updateColor);
			colorPickerControl.onValueChanged.AddListener(fireValueChangedEvent);
			colorPickerControl.onValueChanged.AddListener(updateColor);
			colorPickerControl.gameObject.SetActive(false);
		}

		public Color getValue() {
			return colorPickerControl.CurrentColor;

		}

		public void togglePicker() {
			colorPickerControl.gameObject.SetActive(!colorPickerControl.gameObject.activeSelf);
		}

		public void hidePicker() {
			colorPickerControl.gameObject.SetActive(false);
		}

		public void updateColor(Color c) {
			colorOutput.color = c;
		}

		public void setValue(string stringVersion) {
			float r, g, b, a;
			// Expects the "RGBA(r, g, b, a)" form with at least four parts, parsed with the
			// invariant culture so the decimal separator is a dot. For example, "RGBA(1, 0.25, x,
			// 1)" splits into four parts; the unparseable part falls back to 0.5, giving (1, 0.25,
			// 0.5, 1).
			string[] parts = stringVersion.Replace("RGBA(", "").Replace(")", "").Split(',');

			if (!float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out r)) {
				r = 0.5f;
			}
			if (!float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out g)) {
				g = 0.5f;
			}
			if (!float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out b)) {
				b = 0.5f;
			}

			if (!float.TryParse(parts[3], NumberStyles.Float, CultureInfo.InvariantCulture, out a)) {
				a = 0.5f;
			}

			colorPickerControl.CurrentColor = new Color(r, g, b, a);
		}


	}
}
