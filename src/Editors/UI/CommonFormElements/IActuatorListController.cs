/*
 * Contract for a list of DFScript actuator editors: the list reports whether it holds a given
 * command, opens the event editor for a command, and removes a given editor from itself.
 */
using UnityEngine;
using UnityEngine.UI;
using Defective.JSON;
using JALNERO.Data.DFScript;
using JALNERO.Editors.UI.CommonFormElements.DFScript;
using Editor = JALNERO.Editors.UI.CommonFormElements.DFScript.BaseEditor;
using Event = JALNERO.Editors.UI.CommonFormElements.DFScript.CommandEditorController;
using JALNERO.Editors.UI.Campaign;
using JALNERO;
using JALNERO.Sys;

namespace JALNERO.Editors.UI.CommonFormElements {
	public interface IActuatorListController
	{
		bool containsCommand(DFScriptController.CommandData commandData);
		void openEventEditor(DFScriptController.CommandData commandData);
		void removeActuator(BaseEditor editor);
	}
}
