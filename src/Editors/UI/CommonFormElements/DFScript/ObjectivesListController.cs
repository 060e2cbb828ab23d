/*
 * Manages a script's objective editors, keeping one ObjectiveEditorController per ObjectiveData in
 * objectiveEditors alongside scriptController.objectives. init rebuilds all editors from the data.
 * Adding or removing an objective changes both the script list and the editor list, and the add
 * dropdown is refilled after each change. The controller can also find which objective's events
 * hold a given command and open that objective's event editor on it.
 */
using System;
using System.Collections.Generic;
using JALNERO.Core.DFScript.Missions.Conditions;
using JALNERO.Core.GameState;
using JALNERO.Data;
using JALNERO.Data.DFScript;
using JALNERO.UI;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.CommonFormElements.DFScript
{
	public class ObjectivesListController : MonoBehaviour, IActuatorListController
	{
		public ObjectiveEditorController objectiveEditorTemplate;
		public GameObject addObjectiveButtonContainer;
		public Dropdown addObjectiveDropDown;
		public List<ObjectiveEditorController> objectiveEditors;
		public DFScriptController scriptController;
		public State state;
		
		private void initAddDropDown()
		{
			addObjectiveDropDown.ClearOptions();
			List<Type> conditionsList = null;
			// scriptController must be a MissionData or a CampaignData. Otherwise conditionsList
			// stays null when the loop below runs.
			if (scriptController is MissionData)
			{
				conditionsList = DFScriptHelper.getActuatorTypesForBase(typeof(BaseMissionCondition), scriptController);
			}
			else if (scriptController is CampaignData)
			{
				conditionsList = DFScriptHelper.getActuatorTypesForBase(typeof(Core.DFScript.Campaigns.Conditions.BaseCampaignCondition), scriptController);
			}

			List<String> conditionsNames = new List<String>();

			foreach (var condition in conditionsList)
			{
				// Shown names drop the trailing "Condition", and addObjectiveButtonClick stores
				// the shown text as the new objective's conditionType.
				conditionsNames.Add(condition.Name.Substring(0, condition.Name.LastIndexOf("Condition")));
			}
			
			addObjectiveDropDown.AddOptions(conditionsNames);
			ScrollRect[] rects = gameObject.GetComponentsInChildren<ScrollRect>();
			for (int i = 0; i < rects.Length; i++)
			{
				rects[i].viewport.gameObject.SetActive(false);
				rects[i].viewport.gameObject.SetActive(true);
			}
		}

		// Use this for initialization
		void Start()
		{
			objectiveEditorTemplate.gameObject.SetActive(false);
		}

		public void init(DFScriptController scriptController, State state)
		{
			if (objectiveEditors == null)
			{
				this.objectiveEditors = new List<ObjectiveEditorController>();
			}
			this.scriptController = scriptController;
			this.state = state;
			removeAllEditors();

			for (int i = 0; i < scriptController.objectives.Count; i++)
			{
				addObjectiveEditor(scriptController.objectives[i]);
			}
			initAddDropDown();
		}

		public void addObjectiveButtonClick()
		{
			DFScriptController.ObjectiveData data = new DFScriptController.ObjectiveData();
			data.conditionType = addObjectiveDropDown.options[addObjectiveDropDown.value].text;
			
			// The objective joins the script list before its editor is built, so the change events
			// fired by the editor's init already include it.
			scriptController.objectives.Add(data);
			addObjectiveEditor(data);
		}

		private void addObjectiveEditor(DFScriptController.ObjectiveData mo)
		{
			ObjectiveEditorController c = UIController.createFromTemplate(objectiveEditorTemplate.gameObject)
				.GetComponent<ObjectiveEditorController>();
			c.init(this, mo, scriptController, state);
			objectiveEditors.Add(c);
			addObjectiveButtonContainer.transform.SetAsLastSibling();
			initAddDropDown();
		}

		public void removeActuator(BaseEditor oec)
		{
			removeEditor((ObjectiveEditorController) oec);
			// oec must be an ObjectiveEditorController, and its editor is destroyed before its
			// data leaves the script list.
			scriptController.objectives.Remove(((ObjectiveEditorController) oec).objectiveData);	
			initAddDropDown();
		}

		public void removeEditor(ObjectiveEditorController oec)
		{
			objectiveEditors.Remove(oec);
			Destroy(oec.gameObject);
		}

		public void removeAllEditors()
		{
			// The loop iterates over a copy because removeEditor removes entries from
			// objectiveEditors during the loop.
			List<ObjectiveEditorController> clone = new List<ObjectiveEditorController>(objectiveEditors);
			for (int i = 0; i < clone.Count; i++)
			{
				removeEditor(clone[i]);
			}
			initAddDropDown();
		}

		/// <summary>
		/// Returns the first objective whose events hold the command's refName, or null. A command
		/// shared by several objectives is opened under the first one.
		/// </summary>
		private ObjectiveEditorController getEditorForCommand(DFScriptController.CommandData commandData)
		{
			for (int i = 0; i < objectiveEditors.Count; i++)
			{
				if (objectiveEditors[i].objectiveData.hasCommand(commandData.refName))
				{
					return objectiveEditors[i];
				}
			}

			return null;
		}

		public bool containsCommand(DFScriptController.CommandData commandData)
		{
			if (getEditorForCommand(commandData) != null)
			{
				return true;
			}

			return false;
		}

		public void openEventEditor(DFScriptController.CommandData commandData)
		{
			ObjectiveEditorController editor = getEditorForCommand(commandData);
			if (editor != null)
			{
				editor.editEventsButtonClick(commandData);
			}
		}
	}
}
