/*
 * Contract through which a command editor can be removed from the list that holds it. Implementers
 * receive the CommandEditorController to drop.
 */
using UnityEngine;
using UnityEngine.UI;
using Defective.JSON;
using JALNERO.Data.DFScript;
using JALNERO.Editors.UI.CommonFormElements.DFScript;
using JALNERO.Data.GameState;
using Editor = JALNERO.Editors.UI.CommonFormElements.DFScript.BaseEditor;
using Event = JALNERO.Editors.UI.CommonFormElements.DFScript.CommandEditorController;
using JALNERO.Editors.UI.Campaign;
using JALNERO;

namespace JALNERO.Editors.UI.CommonFormElements {
	public interface ICommandListController
	{
		void removeCommand(CommandEditorController editor);
	}
}
