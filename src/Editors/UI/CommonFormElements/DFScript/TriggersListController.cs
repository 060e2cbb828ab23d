/*
 * Keeps one TriggerEditorController for each trigger of a DFScriptController, cloning each editor
 * from a hidden template. triggerEditors is kept in step with scriptController.triggers. init
 * rebuilds every editor and fills the add dropdown with the condition types that fit a mission or
 * a campaign script. Adding a trigger appends new TriggerData to the script and builds its editor,
 * and removeActuator drops both again. Callers can also find and open the editor whose trigger
 * holds a given command.
 */
using JALNERO.Core.DFScript;
using JALNERO.Core.DFScript.Campaigns.Conditions;
using JALNERO.Core.DFScript.Missions.Conditions;
using JALNERO.Data;
using JALNERO.Data.DFScript;
using JALNERO.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static JALNERO.Data.DFScript.DFScriptController;

namespace JALNERO.Editors.UI.CommonFormElements.DFScript
{
    public class TriggersListController : MonoBehaviour, IActuatorListController
    {
        public TriggerEditorController triggerEditorTemplate;
        public GameObject addTriggerButtonContainer;

        public Dropdown addTriggerDropDown;

        public List<TriggerEditorController> triggerEditors;

        public DFScriptController scriptController;
        public Core.GameState.State state;

        // Use this for initialization
        void Start()
        {
            // The template stays inactive, so only its clones are shown.
            triggerEditorTemplate.gameObject.SetActive(false);
        }

        void initAddDropDown()
        {
            addTriggerDropDown.ClearOptions();
            List<Type> types = null;

            // The script's kind picks the base class: mission scripts list mission conditions,
            // campaign scripts list campaign conditions.
            if (scriptController is MissionData)
            {
                types = DFScriptHelper.getActuatorTypesForBase(typeof(BaseMissionCondition),scriptController);
            }
            else if (scriptController is CampaignData)
            {
                types = DFScriptHelper.getActuatorTypesForBase(typeof(BaseCampaignCondition), scriptController);
            }
            List<string> list = new List<string>();
            foreach (Type t in types)
            {
                // The text from the last "Condition" onward is cut off, so a type named
                // TimerCondition is listed as "Timer". That text later becomes conditionType,
                // which TriggerEditorController resolves back to a type.
                list.Add(t.Name.Substring(0, t.Name.LastIndexOf("Condition")));
            }

            addTriggerDropDown.AddOptions(list);
            ScrollRect[] scrollrects = gameObject.GetComponentsInChildren<ScrollRect>();
            for (int i = 0; i < scrollrects.Length; i++)
            {
                scrollrects[i].viewport.gameObject.SetActive(false);
                scrollrects[i].viewport.gameObject.SetActive(true);
            }
        }

        public void init(DFScriptController scriptController, Core.GameState.State state)
        {
            if (triggerEditors == null)
            {
                // The list is created on the first init if nothing has assigned it yet.
                triggerEditors = new List<TriggerEditorController>();
            }
            this.scriptController = scriptController;
            this.state = state;
            // Old editors are cleared before rebuilding, so calling init again does not duplicate
            // them.
            removeAllEditors();
            for (int i = 0; i < scriptController.triggers.Count; i++)
            {
                addTriggerEditor(scriptController.triggers[i]);
            }

            initAddDropDown();
            
        }

        public void addTriggerButtonClick()
        {
            TriggerData rd = new TriggerData();
            // The selected option's display text is stored as the condition type.
            rd.conditionType = addTriggerDropDown.options[addTriggerDropDown.value].text;

            // The trigger is added to the script before its editor is built, because the editor's
            // init fires change events.
            scriptController.triggers.Add(rd);
            addTriggerEditor(rd);
        }

        void addTriggerEditor(TriggerData mt)
        {
            GameObject go = UIController.createFromTemplate(triggerEditorTemplate.gameObject, true, true);
            TriggerEditorController tec = go.GetComponent<TriggerEditorController>();
            tec.init(this, mt, scriptController, state);
            triggerEditors.Add(tec);
            // Moves the add button container to the end of its parent's children, so it stays
            // after the editors.
            addTriggerButtonContainer.transform.SetAsLastSibling();
        }

        public void removeActuator(BaseEditor tec)
        {
            // The cast expects a TriggerEditorController. Its game object is destroyed, then its
            // trigger is removed from the script.
            removeEditor((TriggerEditorController)tec);
            scriptController.triggers.Remove(((TriggerEditorController)tec).triggerData);
        }

        public void removeEditor(TriggerEditorController tec)
        {
            triggerEditors.Remove(tec);
            Destroy(tec.gameObject);
        }

        public void removeAllEditors()
        {
            // Loops over a copy, because removeEditor removes items from triggerEditors during the
            // loop.
            List<TriggerEditorController> editors = new List<TriggerEditorController>(triggerEditors);
            for (int i = 0; i < editors.Count; i++)
            {
                removeEditor(editors[i]);
            }
        }

        TriggerEditorController getEditorForCommand(CommandData commandData)
        {
            for (int i = 0; i < triggerEditors.Count; i++)
            {
                // Commands are matched by refName, so the first trigger holding that name wins.
                // null means no trigger holds it.
                if (triggerEditors[i].triggerData.hasCommand(commandData.refName))
                {                   
                    return triggerEditors[i];
                }
            }
            return null;
        }

        public bool containsCommand(CommandData commandData)
        {
            if (getEditorForCommand(commandData)!= null)
            {
                return true;
            }
            return false;
        }

        public void openEventEditor(CommandData commandData)
        {
            TriggerEditorController tec = getEditorForCommand(commandData);
            if (tec != null)
            {
                // Opens the event panel with that command preopened. Nothing happens when no
                // editor matches.
                tec.editEventsButtonClick(commandData);
            }
        }
    }
}
