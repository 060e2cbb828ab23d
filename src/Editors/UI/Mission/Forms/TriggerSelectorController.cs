/*
 * Dropdown of the script's triggers that have a display name, preceded by a none entry, with
 * objectsFromOptions parallel to the option texts and null at entry 0. On each trigger change
 * event the list is rebuilt and the previous selection is looked up again by refName. It falls
 * back to none when that trigger object is no longer listed. getSelection and setValue use the
 * same index space.
 */
using System.Collections.Generic;
using JALNERO.Core.Events.Args;
using JALNERO.Data.DFScript;
using JALNERO.Editors.Events;

namespace JALNERO.Editors.UI.Mission.Forms
{
    public class TriggerSelectorController : DropDownController
    {
        private DFScriptController scriptController;

        private void Awake()
        {
            Service<EditorEvents>.GetInstance().EditorTriggerDataChange    += changeHandler;
        }
        private void OnDestroy()
        {
            Service<EditorEvents>.GetInstance().EditorTriggerDataChange    -= changeHandler;
        }
        
        public void init(string labelText, DFScriptController scriptController)
        {
            init();
            this.scriptController       = scriptController;
            this.label.text             = labelText;

            populateOptions();
        }

        private void populateOptions()
        {
            dropDownField.options.Clear();
            objectsFromOptions.Clear();

            List<string>        optionText          = new List<string>();
            optionText.Add("<none selected>");
            objectsFromOptions.Add(null);

            foreach (DFScriptController.TriggerData c in scriptController.triggers) 
            {
                // Triggers with an empty display name are left out, so they cannot be picked, and
                // a stored refName that points at one shows as none.
                if (c.displayName != "")
                {
                    optionText.Add(c.displayName);
                    objectsFromOptions.Add(c);
                }
            }
            dropDownField.AddOptions(optionText);
        }

        public DFScriptController.TriggerData getSelection()
        {
            // Entry 0 gives null, meaning nothing is selected.
            return (DFScriptController.TriggerData) objectsFromOptions[dropDownField.value];
        }

        public void changeHandler(object sender, EditorEventArgsTrigger e)
        {
            DFScriptController.TriggerData selectedBeforeChange = getValue<DFScriptController.TriggerData>();
            populateOptions();
            // Membership is checked by object, but the trigger is picked again by refName, so if
            // two listed triggers share a refName the last of them ends up selected.
            if (selectedBeforeChange is DFScriptController.TriggerData && objectsFromOptions.Contains(selectedBeforeChange))
            {
                setValue(selectedBeforeChange.refName);
            }
            else
            {
                setValue("");
            }
        }   
        
        public override void setValue(string stringVersion)
        {
            // found records a match, so a value with no listed trigger, including "", selects
            // entry 0. When several triggers match, the last one stays selected.
            bool    found = false;
            for (int i=0; i<objectsFromOptions.Count; i++)
            {
                if (objectsFromOptions[i] is DFScriptController.TriggerData tD && tD.refName == stringVersion)
                {
                    if (dropDownField.value != i)
                    {
                        dropDownField.value = i;
                    }
                    found = true;
                }
            }

            if (!found)
            {
                dropDownField.value = 0;
            }
        }
    }
}
