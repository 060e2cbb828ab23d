using System.Collections.Generic;
using TMPro;
using JALNERO.Data;
using JALNERO.Data.DFScript;
using JALNERO.Editors.Events;

#pragma warning disable 0108

namespace JALNERO.Editors.UI.Mission.Forms
{
    public class ObjectiveSelectorController : DropDownController
    {
        DFScriptController scriptController;

        void Awake()
        {
            Service<EditorEvents>.GetInstance().EditorObjectiveDataChange += changeHandler;
        }

        void OnDestroy()
        {
            Service<EditorEvents>.GetInstance().EditorObjectiveDataChange -= changeHandler;
        }

        public void init(string labelText, DFScriptController scriptController)
        {
            init();

            // Kept so populateOptions can rerun from changeHandler.
            this.scriptController = scriptController;

            label.text = labelText;

            populateOptions();
        }

        private void populateOptions()
        {
            dropDownField.options.Clear();
            objectsFromOptions.Clear();
            List<string> options = new List<string>();

            // The null entry at index 0 lets a cleared choice read back as null.
            options.Add("<none selected>");
            objectsFromOptions.Add(null);

            
            // objectsFromOptions gets exactly one entry per shown option, so skipping an objective
            // keeps the indexes aligned.
            foreach (DFScriptController.ObjectiveData dataItem in scriptController.objectives)
            {
                // The blank objective is not displayed or selectable.
                if (dataItem.displayName != "")
                {
                    options.Add(dataItem.displayName);
                    objectsFromOptions.Add(dataItem);
                }
            }

            dropDownField.AddOptions(options);
        }

        public DFScriptController.ObjectiveData getSelection()
        {
            return (DFScriptController.ObjectiveData)objectsFromOptions[dropDownField.value];
        }

        /// <summary>
        /// Receives the event from editorEvents where Objectives are changed
        /// </summary>
        public void changeHandler(object sender, JALNERO.Core.Events.Args.EditorEventArgsObjective e)
        {
            // Store the original value
            DFScriptController.ObjectiveData value = getValue<DFScriptController.ObjectiveData>();
            // Remove and re-add any changed display names
            populateOptions();
            // If the original value is still there:
            if (value != null &&
                objectsFromOptions.Contains(value))
            {
                // Restored by refName because the rebuild may shift the objective to a different
                // index.
                setValue(value.refName);
            } else
            {
                setValue("");
            }            
        }

        public override void setValue(string stringVersion)
        {
            bool found = false;
            // With several matches the last one wins; with none the field resets to index 0.
            for (int i = 0; i < objectsFromOptions.Count; i++)
            {
                DFScriptController.ObjectiveData dataItem = (DFScriptController.ObjectiveData)objectsFromOptions[i];
                if ( dataItem != null && dataItem.refName == stringVersion)
                {
                    if (dropDownField.value != i)
                    {
                        dropDownField.value = i;
                    }
                    found = true;
                }
            }
            if(!found) dropDownField.value = 0;
        }
    }
}
