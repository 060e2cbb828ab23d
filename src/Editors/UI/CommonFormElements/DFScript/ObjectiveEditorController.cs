/*
 * Edits one objective. init stores the objective and script, forces activeAtStart for conditions
 * the script reports as always active at start, and builds fields for the ObjectiveData and its
 * condition class. formUpdateHandler writes edits back. The objective and script change events
 * fire after init, after each update and on removal. The events button opens the shared
 * EventGroupListController for this objective and rebuilds it only when it currently shows another
 * GameData.
 */
using System;
using System.Collections.Generic;
using JALNERO.Core.GameState;
using JALNERO.Data;
using JALNERO.Data.DFScript;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.UITools;
using JALNERO.UI;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.CommonFormElements.DFScript
{
	public class ObjectiveEditorController : BaseEditor
	{
		public Text objectiveTypeName;
		public EventGroupListController eventGroupListController;
		private IActuatorListController objectivesList;
		public DFScriptController.ObjectiveData objectiveData;
		public SlidingPanelController slidingPanelController;


		public void init(IActuatorListController objectivesList, DFScriptController.ObjectiveData objectiveData, DFScriptController scriptController, State state)
		{
			this.objectivesList = objectivesList;
			this.objectiveData = objectiveData;
			this.scriptController = scriptController;
			this.state = state;

			List<String> fieldsToHide = new List<string>();
			//If this condition is always active at the start, we can take it off the form
			if (scriptController.isConditionAlwaysActiveAtStart(objectiveData.conditionType))
			{
				// activeAtStart is set before the form is built, so the data holds true even
				// though the field is hidden.
				objectiveData.activeAtStart = true;
				fieldsToHide.Add("activeAtStart");
			}

			fieldsToHide.AddRange(scriptController.getConditionFieldsToHide(objectiveData.conditionType));
			createFields(fieldsToHide);
			EditorEvents.GetInstance().FireEditorObjectiveDataChange(objectiveData);
			EditorEvents.GetInstance().FireScriptControllerDataChange(scriptController, null, false);
		}

		public void createFields(List<string> fieldsToHide = null)
		{
			Type conditionDataType = objectiveData.GetType();
			this.createFormForType(conditionDataType, objectiveData, fieldsToHide);
			// conditionType holds the name picked from the add dropdown, which is the class name
			// without "Condition", and the script expands it to a full type name. If Type.GetType
			// finds nothing it returns null, and formUpdateHandler then skips writing condition
			// parameters.
			Type conditionType = Type.GetType(scriptController.getFullyQualifiedConditionName(this.objectiveData.conditionType.ToString()));
			this.createFormForType(conditionType, objectiveData, fieldsToHide);
			updateDescription(conditionType, objectiveData);
		}

		/// <summary>
		/// Writes back the objective's fields, then its condition parameters (kept as they are
		/// when the condition type is unknown). The objective change event fires once the data is
		/// applied.
		/// </summary>
		public override void formUpdateHandler()
		{
			base.formUpdateHandler();
			Type conditionDataType = objectiveData.GetType();
			Dictionary<string, object> conditionDataData = getValuesForType(conditionDataType);
			applyToGameData(conditionDataData, objectiveData);
			Type conditionType = Type.GetType(scriptController.getFullyQualifiedConditionName(this.objectiveData.conditionType.ToString()));
			if (conditionType != null)
			{
				applyToCondition(conditionType, getValuesForType(conditionType));
			}
			updateDescription(conditionType, objectiveData);
			EditorEvents.GetInstance().FireEditorObjectiveDataChange(objectiveData);
			EditorEvents.GetInstance().FireScriptControllerDataChange(scriptController, null, true);
		}

		public void editEventsButtonClick()
		{
			editEventsButtonClick(null);
		}
		
		/// <summary>
		/// With preopen null and this objective already shown, onlyOpen receives null, so no editor
		/// matches and every open command editor is collapsed.
		/// </summary>
		public void editEventsButtonClick(DFScriptController.CommandData preopen = null)
		{
			// The comparison is by reference. The panel is shared, so it is rebuilt only when it
			// shows a different GameData.
			if (eventGroupListController.conditionData != objectiveData)
			{
				eventGroupListController.init(objectiveData, scriptController, state, preopen);
			}
			else
			{
				eventGroupListController.onlyOpen(preopen);
			}
			
			if (slidingPanelController != null)
				slidingPanelController.slideToSubPanel();
		}

		public void removeSelf()
		{
			// The list controller destroys this editor and removes the objective from the script
			// before the events below fire.
			objectivesList.removeActuator(this);
			EditorEvents.GetInstance().FireEditorObjectiveDataChange(objectiveData);
			EditorEvents.GetInstance().FireScriptControllerDataChange(scriptController);
		}

		private void applyToCondition(Type conditionType, Dictionary<string, object> data)
		{
			this.objectiveData.parameterData = createParameters(conditionType, data);

			// When the condition form has an itemGroups field, its groups are also stored on the
			// objective as a list of names.
			if (data.ContainsKey("itemGroups"))
			{
				objectiveData.itemGroups = this.getItemGroupNames((List<ItemGroupData>)data["itemGroups"]);    
			}
		}
	}
}
