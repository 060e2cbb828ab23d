/*
 * Base for mission form widgets. Every overload raises the same parameterless onValueChanged and
 * ignores its argument, so one method can listen to the bool, int, string or Color events of
 * toggles, dropdowns and pickers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace JALNERO.Editors.UI.Mission.Forms {
	public class BaseFormElement : MonoBehaviour {
		public UnityEvent onValueChanged = new UnityEvent();


		public void fireValueChangedEvent() {
			onValueChanged.Invoke();
		}

		public void fireValueChangedEvent(bool val) {
			onValueChanged.Invoke();
		}

		public void fireValueChangedEvent(int val) {
			onValueChanged.Invoke();
		}

		public void fireValueChangedEvent(string val) {
			onValueChanged.Invoke();
		}

		public void fireValueChangedEvent(Color val) {
			onValueChanged.Invoke();
		}
	}
}
