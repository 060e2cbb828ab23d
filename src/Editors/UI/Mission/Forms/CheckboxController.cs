/*
 * Labelled toggle whose changes raise the form's change event through the bool overload wired in
 * init.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Mission.Forms {
	public class CheckboxController : BaseFormElement {
		public TextMeshProUGUI label;
		public Toggle toggleField;

		delegate void valueChangedDelegate();



		public void init(string labelText) {
			// Removing before adding keeps a single registration when init runs more than once.
			toggleField.onValueChanged.RemoveListener(fireValueChangedEvent);
			toggleField.onValueChanged.AddListener(fireValueChangedEvent);

			label.text = labelText;
		}

		public virtual void setValue(string stringVersion) {
			// Only these spellings are recognised; any other string, such as "yes", leaves the
			// toggle unchanged.
			if (stringVersion == "True" || stringVersion == "true" || stringVersion == "1") {
				if (!toggleField.isOn) {
					toggleField.isOn = true;
				}
			} else if(stringVersion == "False" || stringVersion == "false" || stringVersion == "0" || stringVersion == null || stringVersion == "") {
				if (toggleField.isOn) {
					toggleField.isOn = false;
				}
			}
		}

		public bool getValue() {
			return toggleField.isOn;
		}

	}
}
