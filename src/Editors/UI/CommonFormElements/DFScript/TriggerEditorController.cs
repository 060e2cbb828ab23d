/*
 * Edits one trigger of a DF script by building a form from two types: the trigger data type, and
 * the condition type that the script controller resolves from the trigger's conditionType string.
 * Form edits are written back into triggerData, and each change is announced through the
 * EditorEvents service. init must run first, because it sets triggerData, scriptController and
 * state, which every other method reads. The owning list is reached through
 * IActuatorListController, so removal is handed back to that list. Event editing goes to a shared
 * EventGroupListController.
 */
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.UITools;
using JALNERO.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using JALNERO.Data.DFScript;
using UnityEngine.UI;
using JALNERO.Data;
using JALNERO.Core.DFScript;
using JALNERO.Core.DFScript.Missions.Conditions;
using JALNERO.Core.DFScript.Campaigns.Conditions;

namespace JALNERO.Editors.UI.CommonFormElements.DFScript
{
    public class TriggerEditorController : BaseEditor
    {
        public Text triggerTypeName;
        public EventGroupListController eventGroupListController;
        IActuatorListController triggersList;

        public DFScriptController.TriggerData triggerData;
        public SlidingPanelController slidingPanelController;

        public void init(IActuatorListController triggersList, DFScriptController.TriggerData triggerData, DFScriptController scriptController, Core.GameState.State state)
        {
            this.triggersList = triggersList;
            this.triggerData = triggerData;
            this.scriptController = scriptController;
            this.state = state;
            // Concatenating with the empty string turns conditionType into its text, whatever its
            // declared type.
            triggerTypeName.text = "" + triggerData.conditionType;
            List<string> fieldsToHide = new List<string>();
            // For conditions that are always active at start, activeAtStart is forced to true and
            // its field is hidden, so the form cannot turn it off.
            if (scriptController.isConditionAlwaysActiveAtStart(triggerData.conditionType))
            {
                triggerData.activeAtStart = true;
                fieldsToHide.Add("activeAtStart");
            }
            fieldsToHide.AddRange(scriptController.getConditionFieldsToHide(triggerData.conditionType));
            createFields(fieldsToHide);

            // init passes false as the last argument of the script change event, where
            // formUpdateHandler passes true.
            Service<EditorEvents>.GetInstance().FireEditorTriggerDataChange(triggerData);
            Service<EditorEvents>.GetInstance().FireScriptControllerDataChange(scriptController, null, false);
        }

        public void createFields(List<string> fieldsToHide = null)
        {
            Type triggerDataType = triggerData.GetType();
            createFormForType(triggerDataType, triggerData, fieldsToHide);

            // Both forms are bound to the same triggerData object, so one editor shows the trigger
            // fields and the condition fields together.
            Type conditionType = Type.GetType(scriptController.getFullyQualifiedConditionName("" + triggerData.conditionType));
            createFormForType(conditionType, triggerData, fieldsToHide);

            updateDescription(conditionType, triggerData);
        }

        /// <summary>
        /// Reads the trigger fields first, then the condition fields (kept as they are when the
        /// condition type is unknown), and only then fires the trigger and script changes, so
        /// listeners see both halves already applied.
        /// </summary>
        public override void formUpdateHandler()
        {
            base.formUpdateHandler();

            Type triggerDataType = triggerData.GetType();
            var data = getValuesForType(triggerDataType);
            applyToGameData(data, triggerData);

            Type conditionType = Type.GetType(scriptController.getFullyQualifiedConditionName("" + triggerData.conditionType));
            if (conditionType != null)
            {
                applyToCondition(conditionType, getValuesForType(conditionType));
            }

            updateDescription(conditionType, triggerData);
            Service<EditorEvents>.GetInstance().FireEditorTriggerDataChange(triggerData);

            Service<EditorEvents>.GetInstance().FireScriptControllerDataChange(scriptController, null, true);

        }

        public void editEventsButtonClick()
        {
            // Forwards to the overload with no command to preopen.
            editEventsButtonClick(null);
        }

        public void editEventsButtonClick(DFScriptController.CommandData preopen = null)
        {
            // A full init runs only when the panel holds a different trigger; for the same trigger
            // the panel is just reopened. preopen is passed on in both cases.
            if (eventGroupListController.conditionData != triggerData)
            {
                eventGroupListController.init(triggerData, scriptController, state, preopen);
            }
            else
            {
                eventGroupListController.onlyOpen(preopen);
            }

            if (slidingPanelController != null)
            {
                slidingPanelController.slideToSubPanel();
            }
        }

        public void removeSelf()
        {
            // The list destroys this editor and removes triggerData from scriptController.triggers
            // before the change events fire.
            triggersList.removeActuator(this);
            Service<EditorEvents>.GetInstance().FireEditorTriggerDataChange(triggerData);
            Service<EditorEvents>.GetInstance().FireScriptControllerDataChange(scriptController);
        }


        /// <summary>
        /// The condition's form values are stored as parameterData. An itemGroups entry is also
        /// turned into group names, and the cast expects that entry to be a
        /// List&lt;ItemGroupData&gt;.
        /// </summary>
        void applyToCondition(Type conditionType, Dictionary<string, object> data)
        {
            triggerData.parameterData = createParameters(conditionType, data);
            if (data.ContainsKey("itemGroups"))
            {
                triggerData.itemGroups = getItemGroupNames((List<ItemGroupData>)data["itemGroups"]);
            }
        }
    }
}
