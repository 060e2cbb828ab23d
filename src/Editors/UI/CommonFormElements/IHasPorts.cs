/*
 * Contract for an editor element that accepts DFScript ports; both methods take a
 * DFScriptController.Input.
 */
using UnityEngine;
using Defective.JSON;
using Editor = JALNERO.Editors.UI.CommonFormElements.DFScript.BaseEditor;
using JALNERO.Data.DFScript;

namespace JALNERO.Editors.UI.CommonFormElements {
	public interface IHasPorts
	{
		void addInputPort(DFScriptController.Input input);
		void addOutputPort (DFScriptController.Input output);
	}
}
