/*
 * Shows the event lists of one GameData, such as an objective, trigger or timer, with one
 * CommandListController per event field. Event fields are the public members marked with
 * EditorEventListAttribute, minus any the script hides for a ConditionData's condition type. init
 * destroys and rebuilds every group. onlyOpen then lets a caller expand one command's editor,
 * collapse all the others and scroll to it without a rebuild.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using JALNERO.Core.Attributes;
using JALNERO.Core.GameState;
using JALNERO.Data;
using JALNERO.Data.DFScript;
using static JALNERO.Data.MissionData;
using JALNERO.Editors.UI.UITools;
using JALNERO.UI;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.CommonFormElements.DFScript
{
	public class EventGroupListController : MonoBehaviour
	{
		public CommandListController eventGroupTemplate;
		public List<CommandListController> eventGroupList;
		public GameData conditionData;
		private DFScriptController scriptController;
		public State state;
		public Text typeLabel;
		public Text nameLabel;
		public ScrollRect scrollRect;
		public SlidingPanelController slidingPanelController;


		// Use this for initialization
		void Start ()
		{
			eventGroupTemplate.gameObject.SetActive(false);
		}

		public void init(GameData conditionData, DFScriptController scriptController, State state, DFScriptController.CommandData preOpen = null)
		{
			clearExisting();
			this.conditionData = conditionData;
			this.scriptController = scriptController;
			this.state = state;
			// Each name becomes a CommandListController whose init reads the field of the same
			// name, so the attribute must be on a public field, not a property.
			List<String> eventNames = getEventNames(conditionData);
			List<string> fieldsToHide = null;
			// For a GameData that is not a ConditionData, fieldsToHide stays null and every event
			// is shown.
			if (conditionData is DFScriptController.ConditionData)
			{
				fieldsToHide = scriptController.getConditionFieldsToHide(((DFScriptController.ConditionData) conditionData).conditionType);
			}
			for (int i = 0; i < eventNames.Count; i++)
			{
				if (fieldsToHide == null || !fieldsToHide.Contains(eventNames[i]))
				{
					CommandListController c = UIController
						                          .createFromTemplate(eventGroupTemplate.gameObject)
						                          .GetComponent<CommandListController>();
					c.init(conditionData, eventNames[i], scriptController, state, preOpen);
					eventGroupList.Add(c);   
				}
			}

			if (typeLabel != null) //This will be null for map editor campaign editor 
			{
				if (conditionData is DFScriptController.ObjectiveData)
				{
					typeLabel.text = "Objective Condition: " + ((DFScriptController.ConditionData)conditionData).conditionType;
				}
				else if (conditionData is DFScriptController.TriggerData)
				{
					typeLabel.text = "Trigger Condition: " + ((DFScriptController.ConditionData)conditionData).conditionType;
				}
				else if (conditionData is MissionTimerData)
				{
					typeLabel.text = "Timer";
				}
			}

			if (nameLabel != null)
			{
				nameLabel.text = conditionData.displayName;
			}
		}

		public void clearExisting()
		{
			for (int i = 0; i < eventGroupList.Count; i++)
			{
				Destroy(eventGroupList[i].gameObject);
			}
			eventGroupList.Clear();
		}

		public List<String> getEventNames(GameData missionActuator)
		{
			List<String> stringList = new List<String>();
			// GetMembers with no arguments returns only public members, so non-public marked
			// members are never listed.
			MemberInfo[] mia = missionActuator.GetType().GetMembers();

			for (int i = 0; i < mia.Length; i++)
			{
				foreach (var attribute in (mia[i]).GetCustomAttributes(true))
				{
					if (attribute is EditorEventListAttribute)
					{
						stringList.Add((mia[i]).Name);
					}
				}
			}

			return stringList;
		}

		public void closeButton()
		{
			slidingPanelController.slideToRootPanel();
		}

		public void onlyOpen(DFScriptController.CommandData commandData)
		{
			GameObject commandEditorObject = null;
			for (int i = 0; i < eventGroupList.Count; i++)
			{
				for (int j = 0; j < eventGroupList[i].commandEditors.Count; j++)
				{
					// Editors are matched by CommandData reference. toggleExpand(true) is used
					// both to open the match and to close the others, and each call is guarded by
					// the editor's current isOpen.
					if (commandData == eventGroupList[i].commandEditors[j].commandData)
					{
						//This is the one that we are looking for 
						if (!eventGroupList[i].commandEditors[j].isOpen())
						{
							Debug.Log("Toggling open " +  eventGroupList[i].commandEditors[j].commandData.command);
							eventGroupList[i].commandEditors[j].toggleExpand(true);
							
						} 
						
						// If the same CommandData appears under several events, the last match is
						// the one scrolled to.
						commandEditorObject = eventGroupList[i].commandEditors[j].gameObject;
					}
					else 
					{
						if (eventGroupList[i].commandEditors[j].isOpen())
						{
							Debug.Log("Toggling closed " +  eventGroupList[i].commandEditors[j].commandData.command);
							eventGroupList[i].commandEditors[j].toggleExpand(true);
						}
					}
				}
			}

			if (commandEditorObject != null)
			{
				LeanTween.delayedCall(0.1f, () => scrollTo(commandEditorObject));
			}
		}


		public void scrollTo(GameObject target)
		{
			var localPosition = scrollRect.content.localPosition;
			// The content's y becomes minus the target's y in content-local space, minus the
			// target's height. For example, a target at y = -300 with height 50 gives a content y
			// of 250.
			localPosition.y = -scrollRect.content.InverseTransformPoint(target.transform.position).y
				- ((RectTransform)target.transform).rect.height;
			scrollRect.content.localPosition = localPosition;
		}
	}
}
