using UnityEngine;
using UnityEngine.UI;
using Defective.JSON;
using DF.Data.DFScript;
using JALNERO.Editors.UI.CommonFormElements.DFScript;
using DF.Serializer;
using DF.Modding.API;
using static JALNERO.Editors.Data.EditorActuatorsHelper;
using DF.Data.GameState;
using DF.Modding.Utilities;
using Editor = JALNERO.Editors.UI.CommonFormElements.DFScript.BaseEditor;
using Is = JALNERO.Editors.UI.CommonFormElements.DFScript.IdentityEditorController;
using Property = JALNERO.Editors.UI.CommonFormElements.DFScript.PropertyEditorController;
using Consume = JALNERO.Editors.UI.CommonFormElements.DFScript.ConsumeTemplateEditorController;
using Template = JALNERO.Editors.UI.CommonFormElements.DFScript.TemplateEditorController;
using Value = JALNERO.Editors.UI.CommonFormElements.DFScript.ValueEditorController;
using Resource = JALNERO.Editors.UI.CommonFormElements.DFScript.ResourceEditorController;
using Faction = JALNERO.Editors.UI.CommonFormElements.DFScript.FactionEditorController;
using Calc = JALNERO.Editors.UI.CommonFormElements.DFScript.CalcEditorController;
using Compare = JALNERO.Editors.UI.CommonFormElements.DFScript.CompareEditorController;
using Event = JALNERO.Editors.UI.CommonFormElements.DFScript.CommandEditorController;
using Send = JALNERO.Editors.UI.CommonFormElements.DFScript.SendEditorController;
using JALNERO.Editors.UI.Campaign;
using DF;

namespace JALNERO.Editors.UI.CommonFormElements {
	/// <summary>
	/// Implemented by a list that owns CommandEditorController rows, so a row can ask to be
	/// removed.
	/// </summary>
	public interface ICommandListController
	{
		void removeCommand(CommandEditorController editor);
	}
}
