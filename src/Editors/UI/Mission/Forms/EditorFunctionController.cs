/*
 * Button row for an editor function. init shows the attribute's function name and remembers the
 * target game data, and onActivate broadcasts both through the editor event hub for a handler to
 * run.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using JALNERO.Core.Attributes;
using JALNERO.Data;

using JALNERO.Editors.Events;

namespace JALNERO.Editors.UI.Mission.Forms {
	public class EditorFunctionController : MonoBehaviour {
		public TextMeshProUGUI functionName;


		public EditorFunctionAttribute editorFunctionAttribute;

		private GameData targetObject;



		public void init(EditorFunctionAttribute attr, GameData targetObject) {
			functionName.text = attr.functionName;
			this.editorFunctionAttribute = attr;
			this.targetObject = targetObject;
		}

		public void onActivate() {
			EditorEvents.GetInstance().FireEditorFunction(editorFunctionAttribute, targetObject);
		}
	}
}
