/*
 * Labelled connection port on a node. init shows the label, reuses its text as the port name and
 * records the owning node's reference name; getPortTransform exposes the point image's
 * RectTransform.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

namespace JALNERO.Editors.UI.Mission.Forms {
	public class BasePortController : BaseFormElement {
		public TextMeshProUGUI label;
		public Image point;


		public string portName;
		public string nodeRefName;


		public void init(string labelText, string refName) {
			label.text = labelText;

			portName = labelText;
			nodeRefName = refName;
		}

		public RectTransform getPortTransform() {
			return point.transform as RectTransform;
		}
	}
}
