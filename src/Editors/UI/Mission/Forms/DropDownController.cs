/*
 * Labelled dropdown that keeps, beside its visible option texts, a parallel list of the objects
 * those options stand for, so getValue<T> can return the selected object cast to T.
 */
using System.Collections.Generic;

using TMPro;
using UnityEngine;

using JALNERO.Editors.UI.CommonFormElements.Replacements;

namespace JALNERO.Editors.UI.Mission.Forms {
	public class DropDownController : BaseFormElement {
		public TextMeshProUGUI label;
		public GBDropdown dropDownField;

		public List<object> objectsFromOptions;

		public void init() {
			// Takes the first matching components found on this object or its children.
			dropDownField = gameObject.GetComponentInChildren<GBDropdown>();

			label = gameObject.GetComponentInChildren<TextMeshProUGUI>();

			objectsFromOptions = new List<object>();

			// Removing first keeps one listener across repeated init calls.
			dropDownField.onValueChanged.RemoveListener(fireValueChangedEvent);
			dropDownField.onValueChanged.AddListener(fireValueChangedEvent);

			dropDownField.options.Clear();
		}

		public void init(string labelText, List<string> options) {
			init();

			label.text = labelText;


			foreach (string o in options) {
				objectsFromOptions.Add(o);
			}

			dropDownField.AddOptions(options);
		}

		public virtual void setValue(string stringVersion) {
			// Matches on visible text. With duplicate texts the last match wins, and no match
			// leaves the selection unchanged.
			for (int i = 0; i < dropDownField.options.Count; i++) {
				if (dropDownField.options[i].text == stringVersion) {
					if (dropDownField.value != i) {
						dropDownField.value = i;
					}
				}
			}
		}

		// Get typed value of the underlying object.
		public T getValue<T>() {
			return (T)objectsFromOptions[dropDownField.value];
		}
	}
}
